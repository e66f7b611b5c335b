-- Sustituto del Web API: entidad Empleado (api/Empleado/Empleado_pUP), empleados de la colonia del administrador (@Id_Usuario).
-- @Esquema
-- Archivo: el gafete con el QR "EMPLEADO|<id>" (GF); Foto: la foto que dio FotoFileUpload; Id_Residencia 0: de la colonia
CREATE TABLE Empleado (Id_Empleado INTEGER PRIMARY KEY, Id_Colonia INTEGER, Nombre TEXT, Ap_Paterno TEXT, Ap_Materno TEXT,
    Puesto TEXT, Id_Residencia INTEGER, Telefono_Celular TEXT, Archivo TEXT, Foto TEXT);

-- @L
SELECT e.Id_Empleado, e.Nombre, e.Ap_Paterno, e.Ap_Materno, e.Puesto, e.Id_Residencia, r.Nom_Residencia AS cbResidenciaadd,
    e.Telefono_Celular, e.Archivo, e.Foto
FROM Empleado e LEFT JOIN Residencia r ON r.Id_Residencia = e.Id_Residencia
WHERE e.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY e.Nombre, e.Id_Empleado;

-- @LP
SELECT e.Id_Empleado, e.Nombre, e.Ap_Paterno, e.Ap_Materno, e.Puesto, e.Id_Residencia, r.Nom_Residencia AS cbResidenciaadd,
    e.Telefono_Celular, e.Archivo, e.Foto
FROM Empleado e LEFT JOIN Residencia r ON r.Id_Residencia = e.Id_Residencia
WHERE e.Id_Empleado = @Id_Empleado AND e.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario);

-- @I
INSERT INTO Empleado (Id_Colonia, Nombre, Ap_Paterno, Ap_Materno, Puesto, Id_Residencia, Telefono_Celular, Foto)
SELECT Id_Colonia, @Nombre, @Ap_Paterno, @Ap_Materno, @Puesto, @Id_Residencia, @Telefono_Celular, @Foto FROM Usuario WHERE uId_Usuario = @Id_Usuario;
SELECT 'No existe el usuario de la sesión' AS ERROR WHERE changes() = 0;
SELECT last_insert_rowid() AS Id_Empleado;

-- @GF
UPDATE Empleado SET Archivo = @Archivo WHERE Id_Empleado = @Id_Empleado;

-- @U
UPDATE Empleado SET Nombre = @Nombre, Ap_Paterno = @Ap_Paterno, Ap_Materno = @Ap_Materno, Puesto = @Puesto,
    Id_Residencia = @Id_Residencia, Telefono_Celular = @Telefono_Celular, Foto = @Foto
WHERE Id_Empleado = @Id_Empleado_mod AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario);

-- @D
DELETE FROM Empleado WHERE Id_Empleado = @Id_Empleado AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario);

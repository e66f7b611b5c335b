-- Sustituto del Web API: entidad Acceso (api/Acceso/Acceso_pUP) y las tablas base de usuarios, colonias y residencias.
-- @Esquema
CREATE TABLE Colonia (Id_Colonia INTEGER PRIMARY KEY, Nom_Colonia TEXT, Id_TipoColonia INTEGER, Archivo TEXT, Foto TEXT);
CREATE TABLE Residencia (Id_Residencia INTEGER PRIMARY KEY, Id_Colonia INTEGER, Nom_Residencia TEXT, Calle TEXT,
    No_Externo INTEGER, No_Dpto INTEGER, No_Piso INTEGER, eMail TEXT,
    Login_Maestro TEXT, Clave_Maestro TEXT, Bit_Activo INTEGER DEFAULT 1, Bit_CambioClave INTEGER DEFAULT 0);
CREATE TABLE Usuario (uId_Usuario INTEGER PRIMARY KEY, Login_Usuario TEXT UNIQUE, Clave_Usuario TEXT,
    Bit_Admin_Gral INTEGER DEFAULT 0, Bit_Admin_Col INTEGER DEFAULT 0, Bit_Residente INTEGER DEFAULT 0, Bit_Caseta INTEGER DEFAULT 0,
    Bit_Activo INTEGER DEFAULT 1, Bit_Autorizado INTEGER DEFAULT 1, Bit_Rechazado INTEGER DEFAULT 0,
    Nombre TEXT, Ap_Paterno TEXT, Ap_Materno TEXT, eMail TEXT, Telefono_Fijo TEXT, Telefono_Celular TEXT,
    Id_Cnsc_Puesto INTEGER, Id_Colonia INTEGER, Id_Residencia INTEGER, Bit_Renta INTEGER DEFAULT 0, Bit_Datos INTEGER DEFAULT 0,
    Codigo_Verificacion TEXT, Bit_Correo_Verificado INTEGER DEFAULT 0);
-- Archivos de cada usuario: Tipo A (documentos), F (fotos), G (gafete)
CREATE TABLE Usuario_Archivo (Id_Usuario INTEGER, Tipo TEXT, Ruta_Archivo TEXT);
CREATE TABLE Sesion (Id_Num_cnxSesion INTEGER PRIMARY KEY, Id_Usuario INTEGER, Fec_Inicio TEXT, Fec_Fin TEXT);
-- El administrador general con el que se entra la primera vez: admin / admin123 (clave cifrada con CCryptorEngine)
INSERT INTO Usuario (Login_Usuario, Clave_Usuario, Bit_Admin_Gral, Nombre, Ap_Paterno, Ap_Materno, eMail)
    VALUES ('admin', '/OGwKcYqAL1ryb0YVZ/00w==', 1, 'Administrador', 'General', '', 'admin@localhost');

-- @V
SELECT uId_Usuario AS Id_Usuario, Login_Usuario AS Usuario, Clave_Usuario AS Clave, Bit_Admin_Gral, Bit_Admin_Col, Bit_Residente,
    Bit_Caseta, Bit_Activo, Bit_Autorizado, Bit_Rechazado, 0 AS Bit_Usuario_Maestro, '' AS Mensaje
FROM Usuario WHERE Login_Usuario = @Login_Usuario AND Clave_Usuario = @Clave_Usuario
UNION ALL
SELECT 0, Login_Maestro, '', 0, 0, 0, 0, Bit_Activo, 0, 0, 1, '' FROM Residencia WHERE Login_Maestro = @Login_Usuario
UNION ALL
SELECT 0, @Login_Usuario, '', 0, 0, 0, 0, 0, 0, 0, 0, 'El usuario y/o la clave son incorrectos'
WHERE NOT EXISTS (SELECT 1 FROM Usuario WHERE Login_Usuario = @Login_Usuario AND Clave_Usuario = @Clave_Usuario)
  AND NOT EXISTS (SELECT 1 FROM Residencia WHERE Login_Maestro = @Login_Usuario);

-- @VM
SELECT 1 AS Existe, Bit_Activo, Bit_CambioClave, Login_Maestro AS Usuario, Clave_Maestro AS Clave,
    Id_Residencia AS Codigo_Residencia, 1 AS Bit_Usuario_Maestro, '' AS Mensaje
FROM Residencia WHERE Login_Maestro = @Login_Usuario AND Clave_Maestro = @Clave_Usuario
UNION ALL
SELECT 0, 0, 0, @Login_Usuario, '', 0, 1, ''
WHERE NOT EXISTS (SELECT 1 FROM Residencia WHERE Login_Maestro = @Login_Usuario AND Clave_Maestro = @Clave_Usuario);

-- @DU
INSERT INTO Sesion (Id_Usuario, Fec_Inicio) VALUES (@Id_Usuario, datetime('now', 'localtime'));
SELECT u.uId_Usuario AS Id_Usuario, u.Login_Usuario AS Usuario, u.Clave_Usuario AS Clave, last_insert_rowid() AS Id_Num_cnxSesion,
    u.Bit_Admin_Gral, u.Bit_Admin_Col, u.Bit_Residente, u.Bit_Caseta, u.Bit_Activo, u.Bit_Autorizado, u.Bit_Rechazado, 1 AS Existe,
    '' AS Mensaje, u.Id_Residencia AS Codigo_Residencia, c.Nom_Colonia, c.Id_TipoColonia, u.Nombre
FROM Usuario u LEFT JOIN Colonia c ON c.Id_Colonia = u.Id_Colonia WHERE u.uId_Usuario = @Id_Usuario;

-- @S
UPDATE Sesion SET Fec_Fin = datetime('now', 'localtime') WHERE Id_Num_cnxSesion = @Sesion AND Id_Usuario = @Id_Usuario;

-- @CC
UPDATE Usuario SET Clave_Usuario = @Clave_Nueva WHERE uId_Usuario = @Id_Usuario;

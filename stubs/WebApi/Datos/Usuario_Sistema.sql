-- Sustituto del Web API: entidad Usuario_Sistema (api/Usuario_Sistema/Usuario_Sistema_pUP), los usuarios que entran por Acceso
-- (tablas Usuario y Usuario_Archivo de Acceso.sql). Las listas dan: Table los usuarios, Table1 documentos (A), Table2 fotos (F),
-- Table3 gafetes (G). Texto_Acceso + la clave descifrada es el código de Acceso/Acceso_Vigilante: "USUARIO|<id>|<login>|<clave>".
-- @Esquema
-- Cada usuario con el nombre de su puesto y de su colonia, y su texto de acceso (sin la clave)
CREATE VIEW Usuario_Datos AS
SELECT u.*, COALESCE(p.DescCombo, '') AS Nom_Puesto, COALESCE(c.Nom_Colonia, '') AS Nom_Colonia,
    'USUARIO|' || u.uId_Usuario || '|' || u.Login_Usuario || '|' AS Texto_Acceso
FROM Usuario u LEFT JOIN Catalogo p ON p.Catalogo = 'Puesto' AND p.IdCombo = u.Id_Cnsc_Puesto LEFT JOIN Colonia c ON c.Id_Colonia = u.Id_Colonia;

-- @L
SELECT * FROM Usuario_Datos ORDER BY uId_Usuario;
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'A';
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'F';
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'G';

-- @LC
SELECT * FROM Usuario_Datos WHERE Bit_Caseta = 1 ORDER BY uId_Usuario;
SELECT a.Id_Usuario, a.Ruta_Archivo FROM Usuario_Archivo a JOIN Usuario u ON u.uId_Usuario = a.Id_Usuario AND u.Bit_Caseta = 1 WHERE a.Tipo = 'A';
SELECT a.Id_Usuario, a.Ruta_Archivo FROM Usuario_Archivo a JOIN Usuario u ON u.uId_Usuario = a.Id_Usuario AND u.Bit_Caseta = 1 WHERE a.Tipo = 'F';
SELECT a.Id_Usuario, a.Ruta_Archivo FROM Usuario_Archivo a JOIN Usuario u ON u.uId_Usuario = a.Id_Usuario AND u.Bit_Caseta = 1 WHERE a.Tipo = 'G';

-- @LP
SELECT * FROM Usuario_Datos WHERE uId_Usuario = @uId_Usuario;
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'A' AND Id_Usuario = @uId_Usuario;
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'F' AND Id_Usuario = @uId_Usuario;
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'G' AND Id_Usuario = @uId_Usuario;

-- @LPC
SELECT * FROM Usuario_Datos WHERE uId_Usuario = @uId_Usuario AND Bit_Caseta = 1;
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'A' AND Id_Usuario = @uId_Usuario;
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'F' AND Id_Usuario = @uId_Usuario;
SELECT Id_Usuario, Ruta_Archivo FROM Usuario_Archivo WHERE Tipo = 'G' AND Id_Usuario = @uId_Usuario;

-- @I
-- Archivos_IMG: "|nombre|nombre" (documentos)
SELECT 'El usuario ' || @Login_Usuario || ' ya existe' AS ERROR FROM Usuario WHERE Login_Usuario = @Login_Usuario;
INSERT INTO Usuario (Login_Usuario, Clave_Usuario, Bit_Admin_Gral, Bit_Admin_Col, Bit_Residente, Bit_Caseta, Nombre, Ap_Paterno, Ap_Materno,
    eMail, Telefono_Fijo, Telefono_Celular, Id_Cnsc_Puesto, Id_Colonia)
VALUES (@Login_Usuario, @Clave_Usuario, @Bit_Admin_Gral, @Bit_Admin_Col, @Bit_Residente, @Bit_Caseta, @Nombre, @Ap_Paterno, @Ap_Materno,
    @eMail, @Telefono_Fijo, @Telefono_Celular, NULLIF(@Id_Cnsc_Puesto, 0), NULLIF(@Id_Colonia, 0));
WITH RECURSIVE p(n, r) AS (SELECT '', substr(@Archivos_IMG, 2) || '|' UNION ALL SELECT substr(r, 1, instr(r, '|') - 1), substr(r, instr(r, '|') + 1) FROM p WHERE r <> '')
INSERT INTO Usuario_Archivo SELECT (SELECT uId_Usuario FROM Usuario WHERE Login_Usuario = @Login_Usuario), 'A', n FROM p WHERE n <> '';
SELECT uId_Usuario AS Id_Usuario FROM Usuario WHERE Login_Usuario = @Login_Usuario;

-- @U
SELECT 'El usuario ' || @Login_Usuario || ' ya existe' AS ERROR FROM Usuario WHERE Login_Usuario = @Login_Usuario AND uId_Usuario <> @uId_Usuario;
UPDATE Usuario SET Login_Usuario = @Login_Usuario, Clave_Usuario = @Clave_Usuario, Bit_Admin_Gral = @Bit_Admin_Gral, Bit_Admin_Col = @Bit_Admin_Col,
    Bit_Residente = @Bit_Residente, Bit_Caseta = @Bit_Caseta, Nombre = @Nombre, Ap_Paterno = @Ap_Paterno, Ap_Materno = @Ap_Materno, eMail = @eMail,
    Telefono_Fijo = @Telefono_Fijo, Telefono_Celular = @Telefono_Celular, Id_Cnsc_Puesto = NULLIF(@Id_Cnsc_Puesto, 0), Id_Colonia = NULLIF(@Id_Colonia, 0)
WHERE uId_Usuario = @uId_Usuario;
-- Sólo los documentos "User" que Actualizar manda; el del 1er ingreso (Residente_…) se queda
DELETE FROM Usuario_Archivo WHERE Id_Usuario = @uId_Usuario AND Tipo = 'A' AND instr(Ruta_Archivo, 'User') > 0;
WITH RECURSIVE p(n, r) AS (SELECT '', substr(@Archivos_IMG, 2) || '|' UNION ALL SELECT substr(r, 1, instr(r, '|') - 1), substr(r, instr(r, '|') + 1) FROM p WHERE r <> '')
INSERT INTO Usuario_Archivo SELECT @uId_Usuario, 'A', n FROM p WHERE n <> '';

-- @D
DELETE FROM Usuario_Archivo WHERE Id_Usuario = @uId_Usuario;
DELETE FROM Usuario WHERE uId_Usuario = @uId_Usuario;

-- @GF
-- El gafete (un archivo) reemplaza al anterior
DELETE FROM Usuario_Archivo WHERE Id_Usuario = @uId_Usuario AND Tipo = 'G';
INSERT INTO Usuario_Archivo VALUES (@uId_Usuario, 'G', @Archivos_IMG);

-- @FF
-- Fotos: "|nombre|nombre"; reemplazan a las anteriores
DELETE FROM Usuario_Archivo WHERE Id_Usuario = @uId_Usuario AND Tipo = 'F';
WITH RECURSIVE p(n, r) AS (SELECT '', substr(@Archivos_IMG, 2) || '|' UNION ALL SELECT substr(r, 1, instr(r, '|') - 1), substr(r, instr(r, '|') + 1) FROM p WHERE r <> '')
INSERT INTO Usuario_Archivo SELECT @uId_Usuario, 'F', n FROM p WHERE n <> '';

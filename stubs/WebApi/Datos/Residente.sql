-- Sustituto del Web API: entidad Residente (api/Residente/Residente_pUP), 1er ingreso del usuario maestro de una residencia.
-- @I1
-- El residente queda en la residencia del usuario maestro (oEntrada: @Usuario, @Clave), pendiente de autorizar;
-- se gasta el 1er ingreso del maestro y se regresa el código para verificar el correo.
SELECT 'El usuario maestro no puede registrar residentes' AS ERROR
WHERE NOT EXISTS (SELECT 1 FROM Residencia WHERE Login_Maestro = @Usuario AND Clave_Maestro = @Clave AND Bit_CambioClave = 0);
SELECT 'El usuario ' || @Login_Usuario || ' ya existe' AS ERROR
WHERE EXISTS (SELECT 1 FROM Usuario WHERE Login_Usuario = @Login_Usuario);
INSERT INTO Usuario (Login_Usuario, Clave_Usuario, Bit_Residente, Bit_Activo, Bit_Autorizado, Nombre, Ap_Paterno, Ap_Materno, eMail,
    Telefono_Fijo, Telefono_Celular, Id_Colonia, Id_Residencia, Bit_Renta, Bit_Datos, Codigo_Verificacion)
SELECT @Login_Usuario, @Clave_Usuario, 1, 1, 0, @Nombre, @Ap_Paterno, @Ap_Materno, @eMail, @Telefono_Fijo, @Telefono_Celular,
    Id_Colonia, Id_Residencia, @Bit_Renta, @Bit_Datos, lower(hex(randomblob(16)))
FROM Residencia WHERE Login_Maestro = @Usuario;
INSERT INTO Usuario_Archivo (Id_Usuario, Tipo, Ruta_Archivo)
SELECT last_insert_rowid(), 'A', @Archivos_IMG_add WHERE ifnull(@Archivos_IMG_add, '') <> '';
UPDATE Residencia SET Bit_CambioClave = 1 WHERE Login_Maestro = @Usuario;
SELECT Codigo_Verificacion FROM Usuario WHERE Login_Usuario = @Login_Usuario;

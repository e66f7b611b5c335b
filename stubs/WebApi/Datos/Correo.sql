-- Sustituto del Web API: entidad Correo (api/Correo/Correo_pUP), datos para los correos y verificación de correo.
-- @R
SELECT Nom_Residencia AS Residencia, eMail FROM Residencia WHERE Id_Residencia = @Id_Residencia;

-- @VC
UPDATE Usuario SET Bit_Correo_Verificado = 1 WHERE Codigo_Verificacion = @Codigo_Verificacion AND @Codigo_Verificacion <> '';
SELECT uId_Usuario FROM Usuario WHERE Codigo_Verificacion = @Codigo_Verificacion AND @Codigo_Verificacion <> '';

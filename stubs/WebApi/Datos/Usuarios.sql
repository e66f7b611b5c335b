-- Sustituto del Web API: entidad Usuarios (api/Usuarios/Usuarios_pUP), las cuentas por correo electrónico (AccountController).
-- @Esquema
CREATE TABLE Usuarios (Id INTEGER PRIMARY KEY, CorreoElectronico TEXT, Password TEXT, Rol_Id INTEGER, Activo INTEGER,
    Fecha TEXT, Nombres TEXT, Telefono TEXT, Token TEXT);

-- @L
SELECT Id, CorreoElectronico, Password, Rol_Id, Activo, Fecha, Nombres, Telefono, Token FROM Usuarios WHERE CorreoElectronico = @CorreoElectronico;

-- @T
SELECT Id, CorreoElectronico, Password, Rol_Id, Activo, Fecha, Nombres, Telefono, Token FROM Usuarios WHERE Token = @Token AND @Token <> '';

-- @I
INSERT INTO Usuarios (CorreoElectronico, Password, Rol_Id, Activo, Fecha, Nombres, Telefono, Token)
    VALUES (@CorreoElectronico, @Password, @Rol_Id, @Activo, @Fecha, @Nombres, @Telefono, @Token);

-- @U
UPDATE Usuarios SET Password = @Password, Rol_Id = @Rol_Id, Activo = @Activo, Fecha = @Fecha, Nombres = @Nombres,
    Telefono = @Telefono, Token = @Token WHERE CorreoElectronico = @CorreoElectronico;

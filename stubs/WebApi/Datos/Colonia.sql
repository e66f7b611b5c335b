-- Sustituto del Web API: entidad Colonia (api/Colonia/Colonia_pUP), las colonias (tabla Colonia en Acceso.sql) y el directorio de residentes.
-- @L
SELECT c.Id_Colonia, c.Nom_Colonia, c.Id_TipoColonia, t.DescCombo AS Desc_TipoColonia, c.Archivo, c.Foto
FROM Colonia c LEFT JOIN Catalogo t ON t.Catalogo = 'Tipo_Colonia' AND t.IdCombo = c.Id_TipoColonia ORDER BY c.Nom_Colonia;

-- @LP
SELECT c.Id_Colonia, c.Nom_Colonia, c.Id_TipoColonia, t.DescCombo AS Desc_TipoColonia, c.Archivo, c.Foto
FROM Colonia c LEFT JOIN Catalogo t ON t.Catalogo = 'Tipo_Colonia' AND t.IdCombo = c.Id_TipoColonia WHERE c.Id_Colonia = @Id_Colonia;

-- @I
INSERT INTO Colonia (Nom_Colonia, Id_TipoColonia, Archivo, Foto) VALUES (@Nom_Colonia, @Id_TipoColonia, @Archivo, @Foto);

-- @U
UPDATE Colonia SET Nom_Colonia = @Nom_Colonia, Id_TipoColonia = @Id_TipoColonia, Archivo = @Archivo, Foto = @Foto WHERE Id_Colonia = @Id_Colonia;

-- @D
DELETE FROM Colonia WHERE Id_Colonia = @Id_Colonia;

-- @DIR
-- Los residentes de las residencias de la colonia del usuario
SELECT TRIM(COALESCE(u.Nombre, '') || ' ' || COALESCE(u.Ap_Paterno, '') || ' ' || COALESCE(u.Ap_Materno, '')) AS Nombre,
    COALESCE(r.Calle, '') AS Calle, r.No_Externo, r.No_Dpto, r.No_Piso, u.Telefono_Celular
FROM Usuario u JOIN Residencia r ON r.Id_Residencia = u.Id_Residencia
WHERE u.Bit_Residente = 1 AND r.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario);

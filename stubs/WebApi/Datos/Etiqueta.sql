-- Sustituto del Web API: entidad Etiqueta (api/Etiqueta/Etiqueta_pUP), etiquetas por categoría (catálogo 'Categoria' de Combo.sql).
-- @Esquema
-- Archivo: el que dio FileUpload (Etiqueta_<hora><ext>)
CREATE TABLE Etiqueta (Id_Etiqueta INTEGER PRIMARY KEY, Nom_Etiqueta TEXT, Id_Categoria INTEGER, Archivo TEXT);

-- @L
SELECT e.Id_Etiqueta, e.Nom_Etiqueta, e.Id_Categoria, c.DescCombo AS cbCategoriaadd, e.Archivo
FROM Etiqueta e LEFT JOIN Catalogo c ON c.Catalogo = 'Categoria' AND c.IdCombo = e.Id_Categoria ORDER BY e.Nom_Etiqueta, e.Id_Etiqueta;

-- @LP
SELECT e.Id_Etiqueta, e.Nom_Etiqueta, e.Id_Categoria, c.DescCombo AS cbCategoriaadd, e.Archivo
FROM Etiqueta e LEFT JOIN Catalogo c ON c.Catalogo = 'Categoria' AND c.IdCombo = e.Id_Categoria WHERE e.Id_Etiqueta = @Id_Etiqueta;

-- @I
INSERT INTO Etiqueta (Nom_Etiqueta, Id_Categoria, Archivo) VALUES (@Nom_Etiqueta, @Id_Categoria, @Archivo);

-- @U
UPDATE Etiqueta SET Nom_Etiqueta = @Nom_Etiqueta, Id_Categoria = @Id_Categoria, Archivo = @Archivo WHERE Id_Etiqueta = @Id_Etiqueta;

-- @D
DELETE FROM Etiqueta WHERE Id_Etiqueta = @Id_Etiqueta;

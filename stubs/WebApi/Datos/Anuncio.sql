-- Sustituto del Web API: entidad Anuncio (api/Anuncio/Anuncio_pUP), anuncios del marketplace de la colonia y quién los ha visto.
-- @Esquema
-- Los anuncios no los escribe ninguna pantalla. Id_Categoria: catálogo mp_Categoria
CREATE TABLE Anuncio (Id_Anuncio INTEGER PRIMARY KEY, Id_Colonia INTEGER, Id_Usuario INTEGER, Id_Categoria INTEGER,
    Titulo TEXT, Descripcion TEXT, Precio REAL, Telefono TEXT, Fec_Anuncio TEXT);
CREATE TABLE Anuncio_Visto (Id_Anuncio INTEGER, Id_Usuario INTEGER, PRIMARY KEY (Id_Anuncio, Id_Usuario));

-- @LP
SELECT a.Id_Anuncio, a.Titulo, a.Descripcion, COALESCE(t.DescCombo, '') AS Categoria, printf('%.2f', a.Precio) AS Precio, a.Telefono
FROM Anuncio a LEFT JOIN Catalogo t ON t.Catalogo = 'mp_Categoria' AND t.IdCombo = a.Id_Categoria
WHERE a.Id_Anuncio = @Id_Anuncio AND a.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario);

-- @MV
SELECT 'No existe el anuncio' AS ERROR WHERE NOT EXISTS (SELECT 1 FROM Anuncio
    WHERE Id_Anuncio = @Id_Anuncio AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario));
INSERT OR IGNORE INTO Anuncio_Visto (Id_Anuncio, Id_Usuario) VALUES (@Id_Anuncio, @Id_Usuario);

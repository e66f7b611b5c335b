-- Sustituto del Web API: entidad Aviso (api/Aviso/Aviso_pUP), avisos de la colonia y quién los ha visto.
-- @Esquema
-- Los avisos no los escribe ninguna pantalla. Tipo: C del complejo, R para los residentes
CREATE TABLE Aviso (Id_Aviso INTEGER PRIMARY KEY, Id_Colonia INTEGER, Tipo TEXT, Titulo TEXT, Descripcion TEXT, Fec_Aviso TEXT);
CREATE TABLE Aviso_Visto (Id_Aviso INTEGER, Id_Usuario INTEGER, PRIMARY KEY (Id_Aviso, Id_Usuario));

-- @LP
SELECT a.Id_Aviso, a.Titulo, a.Descripcion, a.Fec_Aviso FROM Aviso a
WHERE a.Id_Aviso = @Id_Aviso AND a.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario);

-- @MV
SELECT 'No existe el aviso' AS ERROR WHERE NOT EXISTS (SELECT 1 FROM Aviso
    WHERE Id_Aviso = @Id_Aviso AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario));
INSERT OR IGNORE INTO Aviso_Visto (Id_Aviso, Id_Usuario) VALUES (@Id_Aviso, @Id_Usuario);

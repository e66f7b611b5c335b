-- Sustituto del Web API: entidad Cita (api/Cita/Cita_pUP), visitas con sus visitantes, arribos y salidas.
-- @Esquema
-- Estatus: Captura (encabezado en captura, aún no es visita), En proceso (vigente), Concluida, Cancelada
CREATE TABLE Cita (Id_Cita INTEGER PRIMARY KEY, Id_Usuario INTEGER, Id_Residencia INTEGER, Id_Colonia INTEGER,
    Nom_Persona TEXT, Id_TipoCita INTEGER, Fec_Cita TEXT, Hora_Cita TEXT, Desc_Motivo TEXT, Estatus TEXT, Archivo TEXT);
CREATE TABLE Cita_Visitante (Id_Cita INTEGER, Nom_Persona TEXT, Celular TEXT, eMail TEXT);
-- Arribos y salidas que registra la caseta
CREATE TABLE Cita_Arribo (Id_Cita INTEGER, Nom_Persona TEXT, Fec_Arribo TEXT, Fec_Salida TEXT);

-- @BIT
-- Bitácora de visitas de la colonia del usuario entre fechas (1900-01-01: sin límite) y por tipo (-1: todos)
SELECT c.Id_Cita, COALESCE(a.Nom_Persona, c.Nom_Persona) AS Nom_Persona, t.DescCombo AS Desc_TipoCita, c.Fec_Cita,
    r.Nom_Residencia AS Residencia, a.Fec_Arribo, a.Fec_Salida
FROM Cita c
    LEFT JOIN Cita_Arribo a ON a.Id_Cita = c.Id_Cita
    LEFT JOIN Catalogo t ON t.Catalogo = 'Tipo_Cita' AND t.IdCombo = c.Id_TipoCita
    LEFT JOIN Residencia r ON r.Id_Residencia = c.Id_Residencia
WHERE c.Estatus <> 'Captura' AND c.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario)
    AND (@Fec_Ini <= '1900-01-01' OR c.Fec_Cita >= @Fec_Ini) AND (@Fec_Fin <= '1900-01-01' OR c.Fec_Cita <= @Fec_Fin)
    AND (COALESCE(@Id_TipoCita, '-1') IN ('-1', '') OR c.Id_TipoCita = @Id_TipoCita)
ORDER BY c.Fec_Cita, c.Id_Cita;

-- @I
-- Visita de una persona del usuario, de su residencia y colonia, ya vigente
SELECT 'La fecha de la cita no es válida' AS ERROR WHERE date(@Fec_Cita) IS NULL;
INSERT INTO Cita (Id_Usuario, Id_Residencia, Id_Colonia, Nom_Persona, Id_TipoCita, Fec_Cita, Hora_Cita, Desc_Motivo, Estatus)
SELECT uId_Usuario, Id_Residencia, Id_Colonia, @Nom_Persona, @Id_TipoCita, date(@Fec_Cita), @Hora_Cita, @Desc_Motivo, 'En proceso'
FROM Usuario WHERE uId_Usuario = @Id_Usuario;
SELECT last_insert_rowid() AS Id_Cita WHERE changes() = 1;

-- @FA
-- El nombre del archivo con el QR de la visita (queda en Archivo_Imagen)
UPDATE Cita SET Archivo = @Archivo WHERE Id_Cita = @Id_Cita AND Id_Usuario = @Id_Usuario;

-- @L
-- Las visitas y cuántas siguen en proceso: como en Consulta @CNT, el administrador de la colonia y la caseta ven toda la colonia;
-- el residente, las suyas
SELECT c.Id_Cita, c.Nom_Persona, t.DescCombo AS Desc_TipoCita, c.Fec_Cita, c.Hora_Cita, c.Desc_Motivo, c.Estatus, c.Archivo
FROM Cita c JOIN Usuario u ON u.uId_Usuario = @Id_Usuario LEFT JOIN Catalogo t ON t.Catalogo = 'Tipo_Cita' AND t.IdCombo = c.Id_TipoCita
WHERE (c.Id_Usuario = u.uId_Usuario OR u.Bit_Admin_Col + u.Bit_Caseta > 0 AND c.Id_Colonia = u.Id_Colonia) AND c.Estatus <> 'Captura' ORDER BY c.Id_Cita DESC;
SELECT COUNT(*) AS Total_Enproceso FROM Cita c JOIN Usuario u ON u.uId_Usuario = @Id_Usuario
WHERE (c.Id_Usuario = u.uId_Usuario OR u.Bit_Admin_Col + u.Bit_Caseta > 0 AND c.Id_Colonia = u.Id_Colonia) AND c.Estatus = 'En proceso';

-- @ENC
-- El encabezado en captura del usuario; se abre uno si no hay
INSERT INTO Cita (Id_Usuario, Id_Residencia, Id_Colonia, Estatus)
SELECT uId_Usuario, Id_Residencia, Id_Colonia, 'Captura' FROM Usuario
WHERE uId_Usuario = @Id_Usuario AND NOT EXISTS (SELECT 1 FROM Cita WHERE Id_Usuario = @Id_Usuario AND Estatus = 'Captura');
SELECT c.Id_Cita, t.DescCombo AS Desc_TipoCita, c.Fec_Cita, c.Hora_Cita, c.Desc_Motivo
FROM Cita c LEFT JOIN Catalogo t ON t.Catalogo = 'Tipo_Cita' AND t.IdCombo = c.Id_TipoCita
WHERE c.Id_Usuario = @Id_Usuario AND c.Estatus = 'Captura';

-- @LV
SELECT v.Id_Cita, v.Nom_Persona, v.Celular, v.eMail FROM Cita_Visitante v JOIN Cita c ON c.Id_Cita = v.Id_Cita
WHERE v.Id_Cita = @Id_Cita AND c.Id_Usuario = @Id_Usuario;

-- @AV
INSERT INTO Cita_Visitante (Id_Cita, Nom_Persona, Celular, eMail)
SELECT Id_Cita, @Nom_Persona, @Celular, @eMail FROM Cita WHERE Id_Cita = @Id_Cita AND Id_Usuario = @Id_Usuario AND Estatus = 'Captura';

-- @QV
DELETE FROM Cita_Visitante WHERE Id_Cita = @Id_Cita AND Nom_Persona = @Nom_Persona
    AND Id_Cita IN (SELECT Id_Cita FROM Cita WHERE Id_Usuario = @Id_Usuario AND Estatus = 'Captura');

-- @GC
-- Desc_TipoCita trae el Id del tipo (el valor del combo)
SELECT 'La fecha de la cita no es válida' AS ERROR WHERE date(@Fec_Cita) IS NULL;
UPDATE Cita SET Id_TipoCita = @Desc_TipoCita, Fec_Cita = date(@Fec_Cita), Hora_Cita = @Hora_Cita, Desc_Motivo = @Desc_Motivo
WHERE Id_Cita = @Id_Cita AND Id_Usuario = @Id_Usuario AND Estatus = 'Captura';

-- @FIN
-- La captura pasa a visita en proceso, a nombre de sus visitantes
UPDATE Cita SET Estatus = 'En proceso',
    Nom_Persona = (SELECT group_concat(Nom_Persona, ', ') FROM Cita_Visitante WHERE Id_Cita = @Id_Cita)
WHERE Id_Cita = @Id_Cita AND Id_Usuario = @Id_Usuario AND Estatus = 'Captura';
SELECT 'No existe la captura' AS ERROR WHERE changes() = 0;
SELECT @Id_Cita AS Id_Cita;

-- @CAN
DELETE FROM Cita_Visitante WHERE Id_Cita IN (SELECT Id_Cita FROM Cita WHERE Id_Cita = @Id_Cita AND Id_Usuario = @Id_Usuario AND Estatus = 'Captura');
DELETE FROM Cita WHERE Id_Cita = @Id_Cita AND Id_Usuario = @Id_Usuario AND Estatus = 'Captura';

-- @CC
UPDATE Cita SET Estatus = 'Cancelada' WHERE Id_Cita = @Id_Cita AND Id_Usuario = @Id_Usuario AND Estatus = 'En proceso';
SELECT 'No existe la cita en proceso' AS ERROR WHERE changes() = 0;

-- @AS
-- Arribos y salidas de una visita de la colonia del usuario
SELECT a.Id_Cita, a.Nom_Persona, a.Fec_Arribo, a.Fec_Salida FROM Cita_Arribo a JOIN Cita c ON c.Id_Cita = a.Id_Cita
WHERE a.Id_Cita = @Id_Cita AND c.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario)
ORDER BY a.Fec_Arribo;

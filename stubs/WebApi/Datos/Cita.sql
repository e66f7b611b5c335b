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
    AND (@Fec_Ini = '1900-01-01' OR c.Fec_Cita >= @Fec_Ini) AND (@Fec_Fin = '1900-01-01' OR c.Fec_Cita <= @Fec_Fin)
    AND (COALESCE(@Id_TipoCita, '-1') IN ('-1', '') OR c.Id_TipoCita = @Id_TipoCita)
ORDER BY c.Fec_Cita, c.Id_Cita;

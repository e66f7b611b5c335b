-- Sustituto del Web API: entidad Cita (api/Cita/Cita_pUP), visitas con sus visitantes, arribos y salidas.
-- @Esquema
-- Estatus: Captura (encabezado en captura, aún no es visita), En proceso (vigente), Concluida, Cancelada
CREATE TABLE Cita (Id_Cita INTEGER PRIMARY KEY, Id_Usuario INTEGER, Id_Residencia INTEGER, Id_Colonia INTEGER,
    Nom_Persona TEXT, Id_TipoCita INTEGER, Fec_Cita TEXT, Hora_Cita TEXT, Desc_Motivo TEXT, Estatus TEXT, Archivo TEXT);
CREATE TABLE Cita_Visitante (Id_Cita INTEGER, Nom_Persona TEXT, Celular TEXT, eMail TEXT);
-- Arribos y salidas que registra la caseta
CREATE TABLE Cita_Arribo (Id_Cita INTEGER, Nom_Persona TEXT, Fec_Arribo TEXT, Fec_Salida TEXT);

-- Sustituto del Web API: entidad Abono (api/Abono/Abono_pUP), cargos de cada residencia y sus abonos.
-- @Esquema
-- Los cargos no los escribe ninguna pantalla: viven en los datos del Web API
CREATE TABLE Cargo (Id_Cnsc_Cargo INTEGER PRIMARY KEY, Id_Residencia INTEGER, Id_Tipo_Cargo INTEGER, Imp_Cargo REAL, Fec_Cargo TEXT);
-- Estatus del abono: 1 capturado por autorizar, 2 pendiente por transferencia, 3 autorizado, 4 rechazado.
-- El saldo de un cargo es su importe menos sus abonos autorizados.
CREATE TABLE Abono (Id_Abono INTEGER PRIMARY KEY, Id_Cnsc_Cargo INTEGER, Id_Residencia INTEGER, Id_Tipo_Pago INTEGER,
    Imp_Abono REAL, Fec_Abono TEXT, Estatus TEXT, Archivo TEXT);

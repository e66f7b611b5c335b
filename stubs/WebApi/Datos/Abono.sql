-- Sustituto del Web API: entidad Abono (api/Abono/Abono_pUP), cargos de cada residencia y sus abonos.
-- @Esquema
-- Los cargos no los escribe ninguna pantalla: viven en los datos del Web API
CREATE TABLE Cargo (Id_Cnsc_Cargo INTEGER PRIMARY KEY, Id_Residencia INTEGER, Id_Tipo_Cargo INTEGER, Imp_Cargo REAL, Fec_Cargo TEXT);
-- Estatus del abono: 1 capturado por autorizar, 2 pendiente por transferencia, 3 autorizado, 4 rechazado.
-- El saldo de un cargo es su importe menos sus abonos autorizados.
CREATE TABLE Abono (Id_Abono INTEGER PRIMARY KEY, Id_Cnsc_Cargo INTEGER, Id_Residencia INTEGER, Id_Tipo_Pago INTEGER,
    Imp_Abono REAL, Fec_Abono TEXT, Estatus TEXT, Archivo TEXT);
-- Cada cargo con lo abonado (autorizado), su saldo y la fecha de su último abono autorizado
CREATE VIEW Cargo_Saldo AS
SELECT c.Id_Cnsc_Cargo, c.Id_Residencia, r.Id_Colonia, r.Nom_Residencia AS cbResidenciaadd, c.Id_Tipo_Cargo, t.DescCombo AS cbTipo_Cargoadd, c.Fec_Cargo,
    c.Imp_Cargo, TOTAL(a.Imp_Abono) AS Imp_Abono, ROUND(c.Imp_Cargo - TOTAL(a.Imp_Abono), 2) AS Imp_Saldo, MAX(a.Fec_Abono) AS Fec_Abono,
    CASE WHEN COUNT(a.Id_Abono) = 0 THEN 'Pendiente' WHEN c.Imp_Cargo > TOTAL(a.Imp_Abono) THEN 'Parcial' ELSE 'Pagado' END AS Estatus,
    CASE WHEN COUNT(a.Id_Abono) = 0 THEN 'No' ELSE 'Sí' END AS Con_Abonos
FROM Cargo c JOIN Residencia r ON r.Id_Residencia = c.Id_Residencia
    LEFT JOIN Catalogo t ON t.Catalogo = 'Tipo_Cargo' AND t.IdCombo = c.Id_Tipo_Cargo
    LEFT JOIN Abono a ON a.Id_Cnsc_Cargo = c.Id_Cnsc_Cargo AND a.Estatus = '3'
GROUP BY c.Id_Cnsc_Cargo;
-- Cada abono con su residencia, su tipo de pago y los datos de su cargo
CREATE VIEW Abono_Cargo AS
SELECT a.Id_Abono, a.Id_Cnsc_Cargo, a.Id_Residencia, r.Id_Colonia, r.Nom_Residencia AS cbResidenciaadd, s.cbTipo_Cargoadd,
    a.Id_Tipo_Pago, p.DescCombo AS cbTipo_Pagoadd, s.Imp_Cargo, a.Imp_Abono, s.Imp_Saldo, a.Fec_Abono, a.Estatus, a.Archivo
FROM Abono a JOIN Residencia r ON r.Id_Residencia = a.Id_Residencia
    LEFT JOIN Cargo_Saldo s ON s.Id_Cnsc_Cargo = a.Id_Cnsc_Cargo
    LEFT JOIN Catalogo p ON p.Catalogo = 'Tipo_Pago' AND p.IdCombo = a.Id_Tipo_Pago;

-- Todas las listas: sólo las residencias de la colonia del usuario (administrador de la colonia)
-- @L
SELECT * FROM Abono_Cargo WHERE Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY Id_Abono;
-- @LP
SELECT * FROM Abono_Cargo WHERE Id_Abono = @Id_Abono;
-- @LAC
SELECT * FROM Abono_Cargo WHERE Estatus = '1' AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY Id_Abono;
-- @LPP
SELECT * FROM Abono_Cargo WHERE Estatus = '2' AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY Id_Abono;
-- @LPA
-- Pendientes por autorizar: los capturados y los pendientes por transferencia
SELECT * FROM Abono_Cargo WHERE Estatus IN ('1', '2') AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY Id_Abono;
-- @LAU
SELECT * FROM Abono_Cargo WHERE Estatus = '3' AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY Id_Abono;
-- @LCS
SELECT * FROM Cargo_Saldo WHERE Imp_Saldo > 0 AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY Id_Cnsc_Cargo;
-- @DC
SELECT * FROM Cargo_Saldo WHERE Id_Cnsc_Cargo = @Id_Cnsc_Cargo;
-- @LCA
-- Los abonos de un cargo (0: de todos los cargos de la colonia)
SELECT * FROM Abono_Cargo WHERE (Id_Cnsc_Cargo = @Id_Cnsc_Cargo OR @Id_Cnsc_Cargo = 0)
    AND Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY Id_Cnsc_Cargo, Id_Abono;
-- @DCA
SELECT * FROM Abono_Cargo WHERE Id_Abono = @Id_Abono;

-- @I
-- Estatus '1': capturado por autorizar; si no, el abono del administrador queda autorizado. Sin fecha: ahora.
INSERT INTO Abono (Id_Cnsc_Cargo, Id_Residencia, Id_Tipo_Pago, Imp_Abono, Fec_Abono, Estatus, Archivo)
VALUES (@Id_Cnsc_Cargo, @Id_Residencia, @Id_Tipo_Pago, @Imp_Abono,
    CASE WHEN COALESCE(@Fec_Abono, '') < '1900' THEN datetime('now', 'localtime') ELSE datetime(@Fec_Abono) END,
    CASE WHEN @Estatus = '1' THEN '1' ELSE '3' END, @Archivo);
-- @U
-- Sin fecha, o con el mismo día que la forma cargó: queda la fecha guardada.
UPDATE Abono SET Id_Cnsc_Cargo = @Id_Cnsc_Cargo, Id_Residencia = @Id_Residencia, Id_Tipo_Pago = @Id_Tipo_Pago, Imp_Abono = @Imp_Abono,
    Fec_Abono = CASE WHEN COALESCE(@Fec_Abono, '') < '1900' OR date(@Fec_Abono) = date(Fec_Abono) THEN Fec_Abono ELSE datetime(@Fec_Abono) END, Archivo = COALESCE(@Archivo, Archivo)
WHERE Id_Abono = @Id_Abono;
-- @D
DELETE FROM Abono WHERE Id_Abono = @Id_Abono;
-- @ACA
UPDATE Abono SET Estatus = '3' WHERE Id_Abono = @Id_Abono AND Estatus IN ('1', '2');
SELECT 'El abono no está pendiente por autorizar' AS ERROR WHERE changes() = 0;
-- @RCA
UPDATE Abono SET Estatus = '4' WHERE Id_Abono = @Id_Abono AND Estatus IN ('1', '2');
SELECT 'El abono no está pendiente por autorizar' AS ERROR WHERE changes() = 0;

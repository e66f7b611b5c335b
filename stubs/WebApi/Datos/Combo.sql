-- Sustituto del Web API: entidad Combo (api/Combo/Combo_pUP), los catálogos de los combos (IdCombo, DescCombo).
-- @Esquema
CREATE TABLE Catalogo (Catalogo TEXT, IdCombo INTEGER, DescCombo TEXT);
INSERT INTO Catalogo VALUES
    ('Tipo_Colonia', 1, 'Casas'), ('Tipo_Colonia', 2, 'Departamentos'),
    ('Puesto', 1, 'Administrador'), ('Puesto', 2, 'Vigilante'), ('Puesto', 3, 'Jardinero'), ('Puesto', 4, 'Limpieza'),
    ('Tipo_Cargo', 1, 'Mantenimiento'), ('Tipo_Cargo', 2, 'Cuota extraordinaria'), ('Tipo_Cargo', 3, 'Multa'),
    ('Tipo_Pago', 1, 'Efectivo'), ('Tipo_Pago', 2, 'Transferencia'), ('Tipo_Pago', 3, 'Depósito'),
    ('Tipo_Cita', 1, 'Visita'), ('Tipo_Cita', 2, 'Servicio'), ('Tipo_Cita', 3, 'Entrega'),
    ('mp_Categoria', 1, 'Venta'), ('mp_Categoria', 2, 'Renta'), ('mp_Categoria', 3, 'Servicios'),
    ('Categoria', 1, 'Vehículo'), ('Categoria', 2, 'Mascota'), ('Categoria', 3, 'Bicicleta'),
    ('Mes', 1, 'Enero'), ('Mes', 2, 'Febrero'), ('Mes', 3, 'Marzo'), ('Mes', 4, 'Abril'), ('Mes', 5, 'Mayo'), ('Mes', 6, 'Junio'),
    ('Mes', 7, 'Julio'), ('Mes', 8, 'Agosto'), ('Mes', 9, 'Septiembre'), ('Mes', 10, 'Octubre'), ('Mes', 11, 'Noviembre'), ('Mes', 12, 'Diciembre');

-- @Tipo_Colonia
SELECT IdCombo, DescCombo FROM Catalogo WHERE Catalogo = 'Tipo_Colonia' ORDER BY IdCombo;
-- @Puesto
SELECT IdCombo, DescCombo FROM Catalogo WHERE Catalogo = 'Puesto' ORDER BY IdCombo;
-- @Tipo_Cargo
SELECT IdCombo, DescCombo FROM Catalogo WHERE Catalogo = 'Tipo_Cargo' ORDER BY IdCombo;
-- @Tipo_Pago
SELECT IdCombo, DescCombo FROM Catalogo WHERE Catalogo = 'Tipo_Pago' ORDER BY IdCombo;
-- @Tipo_Cita
SELECT IdCombo, DescCombo FROM Catalogo WHERE Catalogo = 'Tipo_Cita' ORDER BY IdCombo;
-- @mp_Categoria
SELECT IdCombo, DescCombo FROM Catalogo WHERE Catalogo = 'mp_Categoria' ORDER BY IdCombo;
-- @Categoria
SELECT IdCombo, DescCombo FROM Catalogo WHERE Catalogo = 'Categoria' ORDER BY IdCombo;
-- @Mes
SELECT IdCombo, DescCombo FROM Catalogo WHERE Catalogo = 'Mes' ORDER BY IdCombo;
-- @Anio
WITH RECURSIVE a(x) AS (SELECT CAST(strftime('%Y', 'now') AS INTEGER) - 2 UNION ALL SELECT x + 1 FROM a WHERE x < CAST(strftime('%Y', 'now') AS INTEGER) + 1)
SELECT x AS IdCombo, CAST(x AS TEXT) AS DescCombo FROM a;
-- @Colonia
SELECT Id_Colonia AS IdCombo, Nom_Colonia AS DescCombo FROM Colonia ORDER BY Nom_Colonia;
-- @Residencia
SELECT r.Id_Residencia AS IdCombo, r.Nom_Residencia AS DescCombo FROM Residencia r
WHERE r.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario) ORDER BY r.Nom_Residencia;

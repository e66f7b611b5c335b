-- Sustituto del Web API: entidad Consulta (api/Consulta/Consulta_pUP), reportes del mes y listas de la colonia del usuario.
-- @Esquema
-- Los gastos no los escribe ninguna pantalla: viven en los datos del Web API
CREATE TABLE Gasto (Id_Gasto INTEGER PRIMARY KEY, Id_Colonia INTEGER, Concepto TEXT, Fec_Gasto TEXT, Imp_Gasto REAL);

-- @ECC
-- Cargos del mes por tipo, con sus abonos autorizados y su saldo (vista Cargo_Saldo de Abono.sql)
SELECT COALESCE(cbTipo_Cargoadd, '') AS Tipo_Cargo, printf('%.2f', SUM(Imp_Cargo)) AS Imp_Cargo,
    printf('%.2f', SUM(Imp_Abono)) AS Imp_Abono, printf('%.2f', SUM(Imp_Saldo)) AS Imp_Saldo
FROM Cargo_Saldo
WHERE Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario)
    AND substr(Fec_Cargo, 1, 7) = printf('%04d-%02d', @Anio, @Mes)
GROUP BY Id_Tipo_Cargo ORDER BY Id_Tipo_Cargo;

-- @ECR
-- Lo mismo por residencia (el residente ve sólo la suya)
SELECT r.Nom_Residencia AS Residencia, printf('%.2f', TOTAL(c.Imp_Cargo)) AS Imp_Cargo,
    printf('%.2f', TOTAL(c.Imp_Abono)) AS Imp_Abono, printf('%.2f', TOTAL(c.Imp_Saldo)) AS Imp_Saldo
FROM Residencia r JOIN Usuario u ON u.uId_Usuario = @Id_Usuario
    LEFT JOIN Cargo_Saldo c ON c.Id_Residencia = r.Id_Residencia AND substr(c.Fec_Cargo, 1, 7) = printf('%04d-%02d', @Anio, @Mes)
WHERE r.Id_Colonia = u.Id_Colonia AND (u.Bit_Admin_Col = 1 OR r.Id_Residencia = u.Id_Residencia)
GROUP BY r.Id_Residencia ORDER BY r.Nom_Residencia;

-- @ING
-- Abonos autorizados del mes
SELECT r.Nom_Residencia AS Residencia, COALESCE(t.DescCombo, '') AS Tipo_Pago, a.Fec_Abono, printf('%.2f', a.Imp_Abono) AS Imp_Abono
FROM Abono a JOIN Residencia r ON r.Id_Residencia = a.Id_Residencia
    LEFT JOIN Catalogo t ON t.Catalogo = 'Tipo_Pago' AND t.IdCombo = a.Id_Tipo_Pago
WHERE a.Estatus = '3' AND r.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario)
    AND substr(a.Fec_Abono, 1, 7) = printf('%04d-%02d', @Anio, @Mes)
ORDER BY a.Fec_Abono, a.Id_Abono;

-- @GAS
SELECT Concepto, Fec_Gasto, printf('%.2f', Imp_Gasto) AS Imp_Gasto FROM Gasto
WHERE Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario)
    AND substr(Fec_Gasto, 1, 7) = printf('%04d-%02d', @Anio, @Mes)
ORDER BY Fec_Gasto, Id_Gasto;

-- @CC
-- Avisos del complejo y si el usuario ya los vio
SELECT a.Id_Aviso, a.Titulo, a.Fec_Aviso, EXISTS (SELECT 1 FROM Aviso_Visto v WHERE v.Id_Aviso = a.Id_Aviso AND v.Id_Usuario = @Id_Usuario) AS Bit_Visto
FROM Aviso a WHERE a.Tipo = 'C' AND a.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario)
ORDER BY a.Fec_Aviso DESC, a.Id_Aviso DESC;

-- @CR
-- Avisos para los residentes
SELECT a.Id_Aviso, a.Titulo, a.Fec_Aviso, EXISTS (SELECT 1 FROM Aviso_Visto v WHERE v.Id_Aviso = a.Id_Aviso AND v.Id_Usuario = @Id_Usuario) AS Bit_Visto
FROM Aviso a WHERE a.Tipo = 'R' AND a.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario)
ORDER BY a.Fec_Aviso DESC, a.Id_Aviso DESC;

-- @MP
-- Anuncios de la colonia; el filtro busca en título, descripción y categoría
SELECT a.Id_Anuncio, a.Titulo, COALESCE(t.DescCombo, '') AS Categoria, printf('%.2f', a.Precio) AS Precio,
    EXISTS (SELECT 1 FROM Anuncio_Visto v WHERE v.Id_Anuncio = a.Id_Anuncio AND v.Id_Usuario = @Id_Usuario) AS Bit_Visto
FROM Anuncio a LEFT JOIN Catalogo t ON t.Catalogo = 'mp_Categoria' AND t.IdCombo = a.Id_Categoria
WHERE a.Id_Colonia = (SELECT Id_Colonia FROM Usuario WHERE uId_Usuario = @Id_Usuario)
    AND (a.Titulo || ' ' || COALESCE(a.Descripcion, '') || ' ' || COALESCE(t.DescCombo, '')) LIKE '%' || @Filtro || '%'
ORDER BY a.Fec_Anuncio DESC, a.Id_Anuncio DESC;

-- @CNT
-- Para la página de inicio: avisos y anuncios no vistos, cargos con saldo, visitas en proceso
-- (el administrador de la colonia y la caseta cuentan toda la colonia; el residente, su residencia)
SELECT
    (SELECT COUNT(*) FROM Aviso a WHERE a.Id_Colonia = u.Id_Colonia
        AND NOT EXISTS (SELECT 1 FROM Aviso_Visto v WHERE v.Id_Aviso = a.Id_Aviso AND v.Id_Usuario = u.uId_Usuario)) AS Avisos_No_Vistos,
    (SELECT COUNT(*) FROM Anuncio a WHERE a.Id_Colonia = u.Id_Colonia
        AND NOT EXISTS (SELECT 1 FROM Anuncio_Visto v WHERE v.Id_Anuncio = a.Id_Anuncio AND v.Id_Usuario = u.uId_Usuario)) AS Anuncios_No_Vistos,
    (SELECT COUNT(*) FROM Cargo_Saldo c WHERE c.Id_Colonia = u.Id_Colonia
        AND (u.Bit_Admin_Col + u.Bit_Caseta > 0 OR c.Id_Residencia = u.Id_Residencia) AND c.Imp_Saldo > 0) AS Pagos_Pendientes,
    (SELECT COUNT(*) FROM Cita c WHERE c.Estatus = 'En proceso' AND c.Id_Colonia = u.Id_Colonia
        AND (u.Bit_Admin_Col + u.Bit_Caseta > 0 OR c.Id_Residencia = u.Id_Residencia)) AS Visitas_En_Proceso
FROM Usuario u WHERE u.uId_Usuario = @Id_Usuario;

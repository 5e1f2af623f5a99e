-- Brings the database to this version of the program (ClassActualizarBDVersion runs it at start).
-- Each table is created only when it is missing, so running the script again changes nothing.
-- Batches are separated by lines holding only GO.

-- ===== General: configuration, errors, attempts, send log =====
IF OBJECT_ID('configuracion') IS NULL CREATE TABLE configuracion (id int identity(1,1) primary key, cantIntentos int, multipedido int)
GO
IF OBJECT_ID('Error') IS NULL CREATE TABLE Error (id int identity(1,1) primary key, numeroOrdenPedido bigint, descripcion varchar(max), fechaHora datetime, numeroTabla varchar(50), codigoAutorizacion varchar(50))
GO
IF OBJECT_ID('CantIntentos') IS NULL CREATE TABLE CantIntentos (numeroOrdenPedido bigint, cant int, tabla int)
GO
IF OBJECT_ID('CantIntentosMultipedido') IS NULL CREATE TABLE CantIntentosMultipedido (codigoautorizacion varchar(50), cant int)
GO
IF OBJECT_ID('ws_config') IS NULL CREATE TABLE ws_config (id int identity(1,1) primary key, aplicacion varchar(20), version varchar(10), licencia varchar(100), usuario varchar(100), password varchar(100), nit_empresa varchar(20), cantIntentos int, tiempo_auto bit, tiempo_envio decimal(18,0), simulacion bit, fecha varchar(30), region varchar(10), empresa varchar(10))
GO
-- BD.GuardarLogPrev and BDTrans.GuardarLog write different columns of it.
IF OBJECT_ID('ws_log') IS NULL CREATE TABLE ws_log (id int identity(1,1) primary key, fecha varchar(30), respuesta varchar(max), detalle varchar(max), proceso int, tipo_log varchar(20), xml_enviado varchar(max), xml_recibido varchar(max), sql varchar(max), id_proceso int, llave varchar(100), cod_error varchar(50), fch bigint)
GO

-- ===== previsora =====
-- Manifests to send to Previsora; pitt stays 0 until the service answers one.
IF OBJECT_ID('prev_manifiesto') IS NULL CREATE TABLE prev_manifiesto (numero bigint, compania varchar(10), placa varchar(10), mod varchar(1), fecha datetime, pitt bigint default 0, mensaje varchar(max), cant_int int default 0, estado int, version varchar(10))
GO

-- ===== trans =====

-- ===== sicom =====

-- ===== alarmas =====

-- ===== repdoc =====

-- ===== satrack =====
-- Manifests are written in dbmov and read through a view in dbCalvidor. This section goes last:
-- it leaves the connection in dbCalvidor.
IF OBJECT_ID('dbmov.dbo.Trn_TraManifiesto') IS NULL CREATE TABLE dbmov.dbo.Trn_TraManifiesto (pla_num bigint, pla_cia varchar(10), pla_veh varchar(10), pla_fec datetime, PLA_NRA int default 0, pla_err varchar(max), pla_int int default 0)
GO
USE dbCalvidor
GO
IF OBJECT_ID('dbo.Trn_TraManifiesto') IS NULL EXEC ('CREATE VIEW dbo.Trn_TraManifiesto AS SELECT pla_num Manifiesto, pla_cia idCia, pla_veh idVehiculo, pla_fec fecha, PLA_NRA nra, pla_int cantIntentos FROM dbmov.dbo.Trn_TraManifiesto')
GO

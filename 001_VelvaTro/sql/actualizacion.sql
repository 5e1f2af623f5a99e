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
-- config_email holds one row: mail account, run hour (the time of fecha_ejecucion), last run.
IF OBJECT_ID('config_email') IS NULL CREATE TABLE config_email (remitente varchar(200), nombre_remitente varchar(200), servidor varchar(200), usuario varchar(200), pass varchar(200), puerto int, ssl bit, fecha_ejecucion datetime, fecha_ult_ejecucion datetime, enviar_al_ejecutarse bit)
GO
IF OBJECT_ID('alarma') IS NULL CREATE TABLE alarma (id int identity(1,1) primary key, nombre varchar(200), dias_aviso int, sql varchar(max), dias_rep int, cant_rep int, asunto varchar(200), encab varchar(max), pie varchar(max), columna_fecha int, inactivo bit, sqlProp varchar(max))
GO
IF OBJECT_ID('destinatario_alarma') IS NULL CREATE TABLE destinatario_alarma (id int identity(1,1) primary key, id_alarma int, nombre varchar(200), email varchar(200), inactivo bit)
GO
IF OBJECT_ID('log_alarma') IS NULL CREATE TABLE log_alarma (id int identity(1,1) primary key, id_alarma int, id_dest int, fecha datetime, cant_rep int, enviado bit, error varchar(max), inactivo bit, cant_intentos int)
GO
IF OBJECT_ID('log_alarma_prop') IS NULL CREATE TABLE log_alarma_prop (id int identity(1,1) primary key, id_alarma int, id_prop varchar(50), nombre_prop varchar(200), email_prop varchar(200), fecha datetime, cant_rep int, enviado bit, error varchar(max), inactivo bit, cant_intentos int)
GO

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

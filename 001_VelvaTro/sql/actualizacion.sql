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
IF OBJECT_ID('Pedido') IS NULL CREATE TABLE Pedido (numeroOrdenPedido bigint, codigoAutorizacionOP varchar(50), numeroAutorizacionOP varchar(50), codigoAgente int)
GO
IF OBJECT_ID('Usuario') IS NULL CREATE TABLE Usuario (usuario varchar(50), passwordSicom varchar(100))
GO
IF OBJECT_ID('MotivoRechazo') IS NULL CREATE TABLE MotivoRechazo (codigo int, descripcion varchar(200))
GO
IF OBJECT_ID('PedidoAceptado') IS NULL CREATE TABLE PedidoAceptado (numeroOrdenPedido bigint, numeroAutorizacionOP varchar(50), estadoOrdenPedido varchar(20), multipedido int, codigoPlantaDespacho varchar(50), tipoTransporte varchar(50), placaTransporte varchar(20), placaRemolque varchar(20))
GO
IF OBJECT_ID('PedidoRechazado') IS NULL CREATE TABLE PedidoRechazado (numeroOrdenPedido bigint, numeroAutorizacionOP varchar(50), estadoOrdenPedido varchar(20), multipedido int, codigoMotivoRechazo int)
GO
IF OBJECT_ID('PedidoAnulado') IS NULL CREATE TABLE PedidoAnulado (numeroOrdenPedido bigint, numeroAutorizacionOP varchar(50), estadoOrdenPedido varchar(20), multipedido int)
GO
IF OBJECT_ID('PedidoDespachado') IS NULL CREATE TABLE PedidoDespachado (numeroOrdenPedido bigint, numeroAutorizacionOP varchar(50), estadoOrdenPedido varchar(20), multipedido int, tipoTransporte varchar(50), placaTransporte varchar(20), placaRemolque varchar(20), tipoTemperatura varchar(20), escalaTemperatura varchar(20), temperatura varchar(20), guiaUnicaTransporte varchar(50), vigenciaGuiaUnicaTransporte varchar(30), numeroFactura varchar(50))
GO
IF OBJECT_ID('PedidoCerrado') IS NULL CREATE TABLE PedidoCerrado (numeroOrdenPedido bigint, numeroAutorizacionOP varchar(50), estadoOrdenPedido varchar(20))
GO
IF OBJECT_ID('PedidoMultiple') IS NULL CREATE TABLE PedidoMultiple (id int identity(1,1) primary key, codigoautorizacion varchar(50), cantOP int, cantIntentos int, aceptado int, despachado int, anulado int, rechazado int, proceso int, estado varchar(20), fecha varchar(20), detalle varchar(max))
GO
IF OBJECT_ID('Producto') IS NULL CREATE TABLE Producto (numeroOrdenPedido bigint, codigoProducto varchar(50), volumenSugerido float)
GO
IF OBJECT_ID('ProductoAceptado') IS NULL CREATE TABLE ProductoAceptado (numeroOrdenPedido bigint, codigoProducto varchar(50), volumen float, estadoProducto varchar(20))
GO
IF OBJECT_ID('ProductoDespachado') IS NULL CREATE TABLE ProductoDespachado (numeroOrdenPedido bigint, codigoProducto varchar(50), volumen float, API float, estadoProducto varchar(20))
GO
IF OBJECT_ID('ProductoAceptadoMulti') IS NULL CREATE TABLE ProductoAceptadoMulti (codigoAutorizacion varchar(50), codigoProducto varchar(50), volumen float)
GO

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

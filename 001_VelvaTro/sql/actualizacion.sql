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
-- Envíos de documentos; filtros: id;codigo;compañía;número inicial;número final;fecha inicial;fecha final (nómina: el periodo).
IF OBJECT_ID('rep_log_rep') IS NULL CREATE TABLE rep_log_rep (id int identity(1,1) primary key, id_cliente varchar(50), email_cliente varchar(500), nombre_cliente varchar(200), fecha smalldatetime, enviado bit, error varchar(max), cant_intentos int, filtros varchar(500), fecha_completa varchar(30), cant_rep int, inactivo bit, formato varchar(200), codigo_egr varchar(20), documento int)
GO
-- Tipos de documento (documento 1) y de comprobante (documento 0). Columnas de selectCliente: documento, nombre, correo;
-- en las consultas @tipodoc, @cia, @ini, @fin, @fechaini, @fechafin, @egr (y @periodo, @mes en nómina) se reemplazan por la selección.
IF OBJECT_ID('rep_tiposdoc') IS NULL CREATE TABLE rep_tiposdoc (id int identity(1,1) primary key, codigo varchar(20), nombre varchar(100), sp_formato varchar(100), parametros varchar(500), parametrosGen varchar(500), formulas varchar(500), asuntoCorreo varchar(200), cuerpoCorreo varchar(max), selectCliente varchar(max), selectMin varchar(max), selectMax varchar(max), nombreFormatoCR varchar(200), documento bit)
GO
IF OBJECT_ID('rep_tiposdoc_egr') IS NULL CREATE TABLE rep_tiposdoc_egr (id int identity(1,1) primary key, codigo varchar(20), nombre varchar(100), sp_formato varchar(100), parametros varchar(500), parametrosGen varchar(500), formulas varchar(500), asuntoCorreo varchar(200), cuerpoCorreo varchar(max), selectCliente varchar(max), selectMin varchar(max), selectMax varchar(max), nombreFormatoCR varchar(200))
GO
IF OBJECT_ID('rep_tiposdoc_nom') IS NULL CREATE TABLE rep_tiposdoc_nom (id int identity(1,1) primary key, codigo varchar(20), nombre varchar(100), sp_formato varchar(100), parametros varchar(500), parametrosGen varchar(500), formulas varchar(500), asuntoCorreo varchar(200), cuerpoCorreo varchar(max), selectCliente varchar(max), selectMin varchar(max), selectMax varchar(max), nombreFormatoCR varchar(200))
GO
IF OBJECT_ID('tiposcom') IS NULL CREATE TABLE tiposcom (idCom varchar(20), tipoCom varchar(100), esEgreso bit, inactivo bit)
GO
IF OBJECT_ID('companias') IS NULL CREATE TABLE companias (idCia varchar(20), compania varchar(100))
GO
IF OBJECT_ID('TiposDocCons') IS NULL CREATE TABLE TiposDocCons (idDoc varchar(20), idCia varchar(20), formato varchar(20), resolucion varchar(100), FechaRes datetime, RangoNum varchar(100), Prefijo varchar(20))
GO
IF OBJECT_ID('sys_fmtdoc') IS NULL CREATE TABLE sys_fmtdoc (IdForma int, idDoc varchar(20), Descripcion varchar(100), Formato varchar(200))
GO
IF OBJECT_ID('sys_tiposDoc') IS NULL CREATE TABLE sys_tiposDoc (idDoc varchar(20), tipodoc varchar(100))
GO
IF OBJECT_ID('adm_registro') IS NULL CREATE TABLE adm_registro (NitEmpresa varchar(20), DvNit varchar(2), RazonSocial varchar(200), Direccion varchar(200), telefono varchar(50), fax varchar(50), idlocal varchar(20), regimen varchar(100))
GO
IF OBJECT_ID('localidades') IS NULL CREATE TABLE localidades (idlocal varchar(20), localidad varchar(100))
GO

-- ===== satrack =====
-- Manifests are written in dbmov and read through a view in dbCalvidor. This section goes last:
-- it leaves the connection in dbCalvidor.
IF OBJECT_ID('dbmov.dbo.Trn_TraManifiesto') IS NULL CREATE TABLE dbmov.dbo.Trn_TraManifiesto (pla_num bigint, pla_cia varchar(10), pla_veh varchar(10), pla_fec datetime, PLA_NRA int default 0, pla_err varchar(max), pla_int int default 0)
GO
USE dbCalvidor
GO
IF OBJECT_ID('dbo.Trn_TraManifiesto') IS NULL EXEC ('CREATE VIEW dbo.Trn_TraManifiesto AS SELECT pla_num Manifiesto, pla_cia idCia, pla_veh idVehiculo, pla_fec fecha, PLA_NRA nra, pla_int cantIntentos FROM dbmov.dbo.Trn_TraManifiesto')
GO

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
-- One table per RNDC record kind, read and written by AgenteTrans' senders (estadoReg 0 waiting, 1 sent,
-- -1 failed). Besides terceros, the columns carry the names of the RNDC variables they are sent as.
IF OBJECT_ID('terceros') IS NULL CREATE TABLE terceros (terid int identity(1,1) primary key, terTipoid varchar(5), terIdentificacion varchar(20), terNombre varchar(150), terPrimerApellido varchar(50), terSegundoApellido varchar(50), terTelefono varchar(50), terdireccion varchar(150), terCiudadCodigo varchar(20), terSede varchar(20), terSedeNombre varchar(150), terLicencia varchar(30), tercategorialicencia varchar(10), terVencimientoLicencia datetime, datos varchar(max), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('vehiculos') IS NULL CREATE TABLE vehiculos (id int identity(1,1) primary key, NUMPLACA varchar(100), CODCONFIGURACIONUNIDADCARGA varchar(100), CODMARCAVEHICULOCARGA varchar(100), CODLINEAVEHICULOCARGA varchar(100), ANOFABRICACIONVEHICULOCARGA varchar(100), CODTIPOCOMBUSTIBLE varchar(100), PESOVEHICULOVACIO varchar(100), CODCOLORVEHICULOCARGA varchar(100), CODTIPOCARROCERIA varchar(100), CODTIPOIDPROPIETARIO varchar(100), NUMIDPROPIETARIO varchar(100), CODTIPOIDTENEDOR varchar(100), NUMIDTENEDOR varchar(100), NUMSEGUROSOAT varchar(100), FECHAVENCIMIENTOSOAT datetime, NUMNITASEGURADORASOAT varchar(100), datos varchar(max), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('infoCarga') IS NULL CREATE TABLE infoCarga (id int identity(1,1) primary key, CONSECUTIVOINFORMACIONCARGA varchar(100), CODOPERACIONTRANSPORTE varchar(100), CODNATURALEZACARGA varchar(100), CANTIDADINFORMACIONCARGA varchar(100), UNIDADMEDIDACAPACIDAD varchar(100), CODTIPOEMPAQUE varchar(100), DESCRIPCIONCORTAPRODUCTO varchar(100), MERCANCIAINFORMACIONCARGA varchar(100), CODTIPOIDREMITENTE varchar(100), NUMIDREMITENTE varchar(100), CODSEDEREMITENTE varchar(100), CODTIPOIDDESTINATARIO varchar(100), NUMIDDESTINATARIO varchar(100), CODSEDEDESTINATARIO varchar(100), PACTOTIEMPOCARGUE varchar(100), HORASPACTOCARGA varchar(100), MINUTOSPACTOCARGA varchar(100), PACTOTIEMPODESCARGUE varchar(100), HORASPACTODESCARGUE varchar(100), MINUTOSPACTODESCARGUE varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('infoViaje') IS NULL CREATE TABLE infoViaje (id int identity(1,1) primary key, CONSECUTIVOINFORMACIONVIAJE varchar(100), CODIDCONDUCTOR varchar(100), NUMIDCONDUCTOR varchar(100), NUMPLACA varchar(100), NUMPLACAREMOLQUE varchar(100), CODMUNICIPIOORIGENINFOVIAJE varchar(100), CODMUNICIPIODESTINOINFOVIAJE varchar(100), VALORFLETEPACTADOVIAJE varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('remesas') IS NULL CREATE TABLE remesas (id int identity(1,1) primary key, CONSECUTIVOREMESA varchar(100), CONSECUTIVOINFORMACIONCARGA varchar(100), CODOPERACIONTRANSPORTE varchar(100), CODNATURALEZACARGA varchar(100), CANTIDADCARGADA varchar(100), UNIDADMEDIDACAPACIDAD varchar(100), CODTIPOEMPAQUE varchar(100), DESCRIPCIONCORTAPRODUCTO varchar(100), MERCANCIAREMESA varchar(100), CODTIPOIDREMITENTE varchar(100), NUMIDREMITENTE varchar(100), CODSEDEREMITENTE varchar(100), CODTIPOIDDESTINATARIO varchar(100), NUMIDDESTINATARIO varchar(100), CODSEDEDESTINATARIO varchar(100), CODTIPOIDPROPIETARIO varchar(100), NUMIDPROPIETARIO varchar(100), CODSEDEPROPIETARIO varchar(100), FECHACITAPACTADACARGUE datetime, HORACITAPACTADACARGUE varchar(100), FECHACITAPACTADADESCARGUE datetime, HORACITAPACTADADESCARGUEREMESA varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('manifiestos') IS NULL CREATE TABLE manifiestos (id int identity(1,1) primary key, NUMMANIFIESTOCARGA varchar(100), CONSECUTIVOINFORMACIONVIAJE varchar(100), CODOPERACIONTRANSPORTE varchar(100), FECHAEXPEDICIONMANIFIESTO datetime, CODMUNICIPIOORIGENMANIFIESTO varchar(100), CODMUNICIPIODESTINOMANIFIESTO varchar(100), CODIDTITULARMANIFIESTO varchar(100), NUMIDTITULARMANIFIESTO varchar(100), NUMPLACA varchar(100), NUMPLACAREMOLQUE varchar(100), CODIDCONDUCTOR varchar(100), NUMIDCONDUCTOR varchar(100), VALORFLETEPACTADOVIAJE varchar(100), RETENCIONFUENTEMANIFIESTO varchar(100), RETENCIONICAMANIFIESTOCARGA varchar(100), VALORANTICIPOMANIFIESTO varchar(100), CODMUNICIPIOPAGOSALDO varchar(100), FECHAPAGOSALDOMANIFIESTO datetime, CODRESPONSABLEPAGOCARGUE varchar(100), CODRESPONSABLEPAGODESCARGUE varchar(100), OBSERVACIONES varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('cumplirRemesa') IS NULL CREATE TABLE cumplirRemesa (id int identity(1,1) primary key, CONSECUTIVOREMESA varchar(100), NUMMANIFIESTOCARGA varchar(100), TIPOCUMPLIDOREMESA varchar(100), MOTIVOSUSPENSIONREMESA varchar(100), CANTIDADCARGADA varchar(100), CANTIDADENTREGADA varchar(100), UNIDADMEDIDACAPACIDAD varchar(100), FECHALLEGADACARGUE datetime, HORALLEGADACARGUEREMESA varchar(100), FECHAENTRADACARGUE datetime, HORAENTRADACARGUEREMESA varchar(100), FECHASALIDACARGUE datetime, HORASALIDACARGUEREMESA varchar(100), FECHALLEGADADESCARGUE datetime, HORALLEGADADESCARGUECUMPLIDO varchar(100), FECHAENTRADADESCARGUE datetime, HORAENTRADADESCARGUECUMPLIDO varchar(100), FECHASALIDADESCARGUE datetime, HORASALIDADESCARGUECUMPLIDO varchar(100), OBSERVACIONES varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('cumplirManifiesto') IS NULL CREATE TABLE cumplirManifiesto (id int identity(1,1) primary key, NUMMANIFIESTOCARGA varchar(100), TIPOCUMPLIDOMANIFIESTO varchar(100), MOTIVOSUSPENSIONMANIFIESTO varchar(100), FECHAENTREGADOCUMENTOS datetime, VALORADICIONALHORASCARGUE varchar(100), VALORADICIONALHORASDESCARGUE varchar(100), VALORADICIONALFLETE varchar(100), MOTIVOVALORADICIONAL varchar(100), VALORDESCUENTOFLETE varchar(100), MOTIVOVALORDESCUENTOMANIFIESTO varchar(100), VALORSOBREANTICIPO varchar(100), OBSERVACIONES varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('anularInfoCarga') IS NULL CREATE TABLE anularInfoCarga (id int identity(1,1) primary key, CONSECUTIVOINFORMACIONCARGA varchar(100), MOTIVOANULACIONINFOCARGA varchar(100), OBSERVACIONES varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('anularInfoViaje') IS NULL CREATE TABLE anularInfoViaje (id int identity(1,1) primary key, CONSECUTIVOINFORMACIONVIAJE varchar(100), MOTIVOANULACIONINFOVIAJE varchar(100), OBSERVACIONES varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('anularRemesa') IS NULL CREATE TABLE anularRemesa (id int identity(1,1) primary key, CONSECUTIVOREMESA varchar(100), MOTIVOREVERSAREMESA varchar(100), MOTIVOANULACIONREMESA varchar(100), OBSERVACIONES varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO
IF OBJECT_ID('anularManifiesto') IS NULL CREATE TABLE anularManifiesto (id int identity(1,1) primary key, NUMMANIFIESTOCARGA varchar(100), MOTIVOANULACIONMANIFIESTO varchar(100), OBSERVACIONES varchar(100), ingresoId varchar(50), msgError varchar(max), codError varchar(50), cantIntentos int, estadoReg int)
GO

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

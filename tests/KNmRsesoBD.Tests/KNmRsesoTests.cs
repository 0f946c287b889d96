/*
 * Runs each KNmRsesoBD client call against an in-process KNmRsesoService host and checks both the
 * client's result and the line the service logged. KNmRsesoService.Start clears the static call
 * log and reseeds EMPLEADOS with Fila1 and Fila2, so every test begins from the same two rows even
 * after an earlier one added or removed rows. ReiniciarServidor replaces the host to drop the
 * server-side session, which the reconnection tests rely on.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KNmRsesoBD.Tests
{
    /// <summary>
    /// Each test starts the stand-in application server in-process and plays the COM client:
    /// Set_Appserver, then ProgramLogin, then the job under test.
    /// </summary>
    public class KNmRsesoTests : IDisposable
    {
        private const string Direccion = "net.tcp://localhost:8741/KNmRseso";
        private const string Fila1 = "1;ANA PEREZ;GERENTE";
        private const string Fila2 = "2;LUIS GOMEZ;ANALISTA";

        private ServiceHost host;
        private readonly KNmRseso kactus = new KNmRseso();
        private object dataOut;
        private string error;

        public KNmRsesoTests()
        {
            host = KNmRsesoService.Start(Direccion);
            // The host is opened first, and these two arguments name the same endpoint as
            // Direccion.
            kactus.Set_Appserver("localhost:8741", "KNmRseso");
        }

        public void Dispose()
        {
            kactus.Dispose();
            host.Close();
        }

        private void Login()
        {
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        }

        private static bool Llego(string linea)
        {
            lock (KNmRsesoService.Llamadas)
            {
                // Logged lines begin with "[user|company] ", so matching by suffix ignores that
                // prefix unless the expected text includes it, as the "[ana|]" checks do. The lock
                // matches the service's own, which guards the log while service calls add to it.
                return KNmRsesoService.Llamadas.Any(l => l.EndsWith(linea));
            }
        }

        private string Registros()
        {
            int recs;
            object parametros = DBNull.Value, owner = null;
            return (string)kactus.AS_GetRecords("EMPLEADOS", -1, out recs, 0, null, ref parametros, ref owner);
        }

        private void ReiniciarServidor()
        {
            // Start also clears the call log and reseeds the rows, and the new host holds no
            // session for the client's current channel.
            host.Close();
            host = KNmRsesoService.Start(Direccion);
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuarioOError()
        {
            Login();
            Assert.Equal("ana", ((object[])dataOut)[0]);

            Assert.Equal(1, kactus.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("Usuario o clave no ingresados", error);
        }

        [Fact]
        public void AS_GetRecords_DevuelveFilasYEnviaVaciosPorNulos()
        {
            Login();
            int recs;
            object parametros = new object[] { "1" }, owner = null;
            object filas = kactus.AS_GetRecords("EMPLEADOS", 1, out recs, 0, "ACTIVOS", ref parametros, ref owner);

            Assert.Equal(Fila1, filas);
            Assert.Equal(1, recs);
            // The server received ["1"] and left Params unchanged, yet the client's parametros is
            // expected back as an empty string.
            Assert.Equal("", parametros);
            // OwnerData is logged before AS_GetRecords replaces it with CommandText, so the log
            // still shows null.
            Assert.True(Llego("AS_GetRecords(\"EMPLEADOS\", 1, 0, \"ACTIVOS\", [\"1\"], null)"));

            Assert.Equal(Fila1 + "\n" + Fila2, Registros());
            // Registros passes a null CommandText and DBNull.Value as Params, and they are
            // expected to arrive as "" and as a one-element array holding "".
            Assert.True(Llego("AS_GetRecords(\"EMPLEADOS\", -1, 0, \"\", [\"\"], null)"));
        }

        [Fact]
        public void AS_ApplyUpdates_DevuelveDBNullYAgregaFilas()
        {
            Login();
            int errores;
            object owner = null;

            // The service returns null here, and the client is expected to hand back DBNull.Value.
            // The delta becomes a third row because AS_ApplyUpdates splits it on newlines and
            // appends the pieces.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("EMPLEADOS", "3;EVA RUIZ;CONTADORA", 0, out errores, ref owner));
            Assert.Equal(0, errores);
            Assert.Equal(Fila1 + "\n" + Fila2 + "\n3;EVA RUIZ;CONTADORA", Registros());
        }

        [Fact]
        public void AS_DataRequest_EnviaArregloODBNullComoVacio()
        {
            Login();
            Assert.Equal(Fila2, kactus.AS_DataRequest("EMPLEADOS", new object[] { "LUIS" }));
            Assert.True(Llego("AS_DataRequest(\"EMPLEADOS\", [\"LUIS\"])"));

            kactus.AS_DataRequest("EMPLEADOS", DBNull.Value);
            // Data[0] is "" here, which every row contains, so both rows come back; only the
            // logged argument is checked.
            Assert.True(Llego("AS_DataRequest(\"EMPLEADOS\", [\"\"])"));
        }

        [Fact]
        public void AS_GetProviderNames_DevuelveNombres()
        {
            Login();
            Assert.Equal("EMPLEADOS", kactus.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_DevuelveOwnerData()
        {
            Login();
            object owner = null;
            // AS_GetParams returns the row count, 2, and sets OwnerData to the provider name.
            Assert.Equal(2, kactus.AS_GetParams("EMPLEADOS", ref owner));
            Assert.Equal("EMPLEADOS", owner);
        }

        [Fact]
        public void AS_RowRequest_DevuelveFila()
        {
            Login();
            object owner = null;
            // Row is a zero-based index, so 1 picks the second row.
            Assert.Equal(Fila2, kactus.AS_RowRequest("EMPLEADOS", 1, 0, ref owner));
        }

        [Fact]
        public void AS_Execute_BorraFilasYDevuelveOwnerData()
        {
            Login();
            object parametros = "", owner = null;
            kactus.AS_Execute("EMPLEADOS", Fila1, ref parametros, ref owner);

            // AS_Execute removes the rows equal to CommandText and returns how many it removed,
            // here 1, through OwnerData.
            Assert.Equal(1, owner);
            Assert.Equal(Fila2, Registros());
        }

        [Fact]
        public void Generic_DevuelveDatosYEnviaDBNullComoVacio()
        {
            Login();
            Assert.Equal(2, kactus.Generic(new object[] { "a", "b" }, out dataOut));
            // The service echoes the array reversed and returns its length.
            Assert.Equal(new object[] { "b", "a" }, dataOut);

            kactus.Generic(DBNull.Value, out dataOut);
            Assert.True(Llego("Generic([\"\"])"));
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveFechaDelServidor()
        {
            Login();
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_LleganAlServidor()
        {
            Login();
            kactus.ActualizarSalidas("NOM001");
            kactus.AsignaEmpresa(new object[] { "EMP01" });

            // The company stays empty even on the AsignaEmpresa line, because the service logs
            // each call before storing the company; "ana" comes from Login.
            Assert.True(Llego("[ana|] ActualizarSalidas(\"NOM001\")"));
            Assert.True(Llego("[ana|] AsignaEmpresa([\"EMP01\"])"));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveRutas()
        {
            Login();
            kactus.BuscarPathProgramaArreglo(new object[] { "NOMINA", "CONTAB" }, "/s", "A", "ana", out dataOut);
            // Each program name gets ".exe " and the parameter string appended.
            Assert.Equal(new object[] { "NOMINA.exe /s", "CONTAB.exe /s" }, dataOut);
        }

        [Fact]
        public void GenerarRMT_DevuelveResultado()
        {
            Login();
            Assert.Equal(3, kactus.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveDatosOError()
        {
            Login();
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);

            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("La sentencia SQL está vacía", error);
        }

        [Fact]
        public void ErrorDelServidor_LlegaComoCOMExceptionConSuTexto()
        {
            Login();
            object owner = null;
            // An unknown provider makes the service throw a FaultException, and the client must
            // raise it as a COMException with the same text.
            var e = Assert.Throws<COMException>(() => kactus.AS_GetParams("NOMINAS", ref owner));
            Assert.Equal("El proveedor NOMINAS no existe", e.Message);
        }

        [Fact]
        public void ProgramLogin_SinArreglo_LanzaCOMException()
        {
            // No Login runs first, and a bare string in place of an object array must raise
            // COMException.
            Assert.Throws<COMException>(() => kactus.ProgramLogin("ana", out dataOut, out error));
        }

        [Fact]
        public void Reconexion_RehaceCanalYRepiteLogin()
        {
            Login();
            // After each restart the old session is gone. The expected "[ana|]" prefix shows the
            // client logged in again as ana before repeating the call.
            ReiniciarServidor();
            Assert.Equal(Fila1 + "\n" + Fila2, Registros());
            Assert.True(Llego("[ana|] AS_GetRecords(\"EMPLEADOS\", -1, 0, \"\", [\"\"], null)"));

            ReiniciarServidor();
            int errores;
            object owner = null;
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("EMPLEADOS", "3;EVA RUIZ;CONTADORA", 0, out errores, ref owner));
            Assert.True(Llego("[ana|] AS_ApplyUpdates(\"EMPLEADOS\", \"3;EVA RUIZ;CONTADORA\", 0, null)"));

            ReiniciarServidor();
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.True(Llego("[ana|] EjecutarSQL([\"SELECT 1\"])"));

            // The most recent credentials are now ana with an empty password, so after the next
            // restart the repeated login fails and its refusal text becomes the exception message.
            kactus.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error);
            ReiniciarServidor();
            var e = Assert.Throws<COMException>(() => Registros());
            Assert.Equal("Usuario o clave no ingresados", e.Message);
        }

        [Fact]
        public void SinReintento_LanzaMensajeDeInactividad()
        {
            Login();
            ReiniciarServidor();
            // Unlike the calls in Reconexion_RehaceCanalYRepiteLogin, BuscarFechaServidor is
            // expected not to log in again after the session is lost, and instead to report
            // inactivity.
            var e = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Login();
            kactus.Dispose();
            // After Dispose, the next call is expected to raise COMException.
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        }
    }
}

using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KnmParswBD;
using Xunit;

namespace KnmParswBD.Tests
{
    // Each test hosts the stand-in application server in this process, on a free loopback port,
    // and goes through KnmParsw as the COM client does.
    public class KnmParswTests : IDisposable
    {
        readonly int port;
        ServiceHost host;
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets its own
        /// library and its own host.
        /// </summary>
        readonly KnmParsw library = new KnmParsw();

        public KnmParswTests()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped at once
            // so the host can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.KnmParswWCF.Open(port);
        }

        public void Dispose()
        {
            // Abort does not wait for open sessions, and it also returns when a test has already
            // closed the host.
            host.Abort();
        }

        IKnmParsw Connect()
        {
            IKnmParsw client = library;
            client.Set_Appserver("localhost:" + port, "KnmParswWCF");
            return client;
        }

        IKnmParsw LoggedIn()
        {
            var client = Connect();
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out _, out _));
            return client;
        }

        void RestartHost()
        {
            host.Close();
            host = AppServer.KnmParswWCF.Open(port);
        }

        [Fact]
        public void ProgramLogin_AnswersTheUser_AndRefusesAnEmptyOne()
        {
            var client = Connect();

            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out var refused, out var error));
            Assert.Empty((object[])refused);
            Assert.Contains("user is missing", error);

            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out var answer, out error));
            Assert.Equal(new object[] { "ana" }, (object[])answer);
        }
    
        [Fact]
        public void CallBeforeLogin_AnswersTheStandInsFault()
        {
            var client = Connect();
            // A fault raised by the server reaches the COM caller as a COMException that carries
            // the fault's message.
            var ex = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.Contains("has not logged in", ex.Message);
        }

        [Fact]
        public void ApplyUpdates_ThenGetRecords_GivesThePacketBack()
        {
            LoggedIn();
            Midas.IAppServer appServer = library;
            object ownerData = null;
            var packet = Encoding.UTF8.GetBytes("<DATAPACKET/>");

            // The server answers null, and the caller receives DBNull.Value.
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("Empleados", packet, -1, out var errors, ref ownerData));
            Assert.Equal(0, errors);

            object parameters = DBNull.Value;
            Assert.Equal(packet, appServer.AS_GetRecords("Empleados", -1, out var records, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, records);
            // The caller passed DBNull here and gets back an empty string.
            Assert.Equal("", parameters);

            var ex = Assert.Throws<COMException>(() => appServer.AS_GetRecords("Nadie", -1, out records, 0, "", ref parameters, ref ownerData));
            Assert.Contains("Nadie", ex.Message);

            Assert.Contains("Empleados", ((string)appServer.AS_GetProviderNames()).Split(','));
            Assert.Equal(packet, appServer.AS_RowRequest("Empleados", "", 0, ref ownerData));
        }

        [Fact]
        public void Execute_ThenGetParams_GivesTheParamsBack_AndAnEmptyCommandIsRefused()
        {
            LoggedIn();
            Midas.IAppServer appServer = library;
            object ownerData = null;
            object parameters = "fecha=2026-12-13";

            appServer.AS_Execute("Nomina", "UPDATE", ref parameters, ref ownerData);
            Assert.Equal("fecha=2026-12-13", appServer.AS_GetParams("Nomina", ref ownerData));

            var ex = Assert.Throws<COMException>(() => appServer.AS_Execute("Nomina", "", ref parameters, ref ownerData));
            Assert.Contains("command text is empty", ex.Message);
        }

        [Fact]
        public void DataRequest_JoinsTheItems_MapsDBNull_AndRefusesANonArray()
        {
            LoggedIn();
            Midas.IAppServer appServer = library;

            Assert.Equal("a,1", appServer.AS_DataRequest("Empleados", new object[] { "a", 1 }));
            // DBNull reaches the server as one empty item, as the Generic test shows, so joining
            // it gives "".
            Assert.Equal("", appServer.AS_DataRequest("Empleados", DBNull.Value));
            Assert.Throws<COMException>(() => appServer.AS_DataRequest("Empleados", "a"));
        }

        [Fact]
        public void AsignaEmpresa_ThenGeneric_PutsTheCompanyFirst()
        {
            var client = LoggedIn();
            client.AsignaEmpresa(new object[] { "E01" });

            Assert.Equal(2, client.Generic(new object[] { "x", "y" }, out var output));
            Assert.Equal(new object[] { "E01", "x", "y" }, (object[])output);

            // DBNull becomes the one-item array {""}, so the count is 1 and the output is {"E01",
            // ""}.
            Assert.Equal(1, client.Generic(DBNull.Value, out output));
            Assert.Equal(new object[] { "E01", "" }, (object[])output);

            // Any value other than an array or DBNull is refused.
            Assert.Throws<COMException>(() => client.Generic("x", out output));
        }

        [Fact]
        public void ServerCalls_AnswerOnceLoggedIn()
        {
            var client = LoggedIn();

            // Server and test share one machine, so a minute either way is enough.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            client.ActualizarSalidas("NM001");
            client.BuscarPathProgramaArreglo(new object[] { "A", "B" }, "", "U", "ana", out var paths);
            Assert.Equal(new object[] { "A.exe", "B.exe" }, (object[])paths);
            Assert.Equal(3, client.GenerarRMT(new object[] { "1", "2", "3" }));
        }

        [Fact]
        public void EjecutarSQL_AnswersTheText_AndRefusesAnEmptyOne()
        {
            var client = LoggedIn();

            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out var output, out var error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])output);

            Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out output, out error));
            Assert.Contains("SQL text is empty", error);
        }

        [Fact]
        public void LostConnection_IsRetriedWithTheLoginReplayed()
        {
            var client = LoggedIn();
            Midas.IAppServer appServer = library;
            object ownerData = null;
            appServer.AS_ApplyUpdates("Cargos", new byte[] { 7 }, -1, out _, ref ownerData);

            // The new session has no login, so this call only succeeds if the library reconnects
            // and replays ProgramLogin before retrying.
            RestartHost();
            object parameters = DBNull.Value;
            Assert.Equal(new byte[] { 7 }, appServer.AS_GetRecords("Cargos", -1, out var records, 0, null, ref parameters, ref ownerData));

            RestartHost();
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 2" }, out var output, out _));
            Assert.Equal(new object[] { "SELECT 2" }, (object[])output);
        }

        [Fact]
        public void LostConnection_NotRetried_IsReportedToTheCaller()
        {
            var client = LoggedIn();
            host.Close();
            var ex = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            // Matches the start of the library's own message for the lost connection.
            Assert.Contains("El tiempo de inactividad", ex.Message);

            host = AppServer.KnmParswWCF.Open(port);
            client = LoggedIn();
            host.Close();
            // With the server gone, ProgramLogin still returns 0 and reports the failure through
            // the error text instead of throwing.
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out _, out var error));
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void Dispose_Returns_AfterUseAndAfterTheServerHasGone()
        {
            LoggedIn();
            // Dispose must return both with a live server and after the server has closed.
            library.Dispose();

            LoggedIn();
            host.Close();
            library.Dispose();
        }
    }
}

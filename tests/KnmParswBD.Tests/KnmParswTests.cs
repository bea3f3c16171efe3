using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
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
        readonly KnmParsw library = new KnmParsw();

        public KnmParswTests()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.KnmParswWCF.Open(port);
        }

        public void Dispose()
        {
            host.Abort();
        }

        IKnmParsw Connect()
        {
            IKnmParsw client = library;
            client.Set_Appserver("localhost:" + port, "KnmParswWCF");
            return client;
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
    }
}

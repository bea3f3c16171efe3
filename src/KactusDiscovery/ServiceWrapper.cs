using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the service serviceName on the application server
    /// appServer (host:port). NetTcpBinding gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string appServer, string serviceName)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(), new EndpointAddress("net.tcp://" + appServer + "/" + serviceName));
            Channel = factory.CreateChannel();
        }
    }
}

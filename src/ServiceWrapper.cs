using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the session channel to the application server: valueA is its host:port and valueB
    /// the service's path. The contract requires a session, so the binding is net.tcp.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}

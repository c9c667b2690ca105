using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the sessionful channel of contract T to the application server listening at
    /// net.tcp://{host}:{port}/KNmLiUPCWCF.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + host + ":" + port + "/KNmLiUPCWCF");
            KnownTypes.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }
}

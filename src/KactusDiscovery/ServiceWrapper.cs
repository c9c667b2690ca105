using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the sessionful channel of contract T to the application server listening at
    /// net.tcp://{valueA}:{valueB}/KNmLiUPCWCF, valueA being its host name and valueB its port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + ":" + valueB + "/KNmLiUPCWCF");
            KnownTypes.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }
}

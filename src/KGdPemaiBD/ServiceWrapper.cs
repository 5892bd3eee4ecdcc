using System.ServiceModel;

namespace KactusDiscovery
{
    // Crea el canal WCF hacia el servidor de aplicaciones: valueA es host:puerto, valueB el nombre del servicio.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}

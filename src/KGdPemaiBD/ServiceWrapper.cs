using System.ServiceModel;

namespace KactusDiscovery
{
    // Crea el canal WCF hacia el servidor de aplicaciones: pStServidor es host:puerto, pStServicio el nombre del servicio.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStServidor, string pStServicio)
        {
            // The client and the host must use the same binding settings, here NetTcpBinding
            // without security, or calls fail.
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + pStServidor + "/" + pStServicio));
            // The factory is not kept, and the channel opens on its first call.
            Channel = factory.CreateChannel();
        }
    }
}

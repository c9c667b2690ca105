// Stand-in for the application server, which can't be had here: hosts BridgeService so that the
// bridge's calls reach a real WCF endpoint. Not the real server.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using ComBridge.ServiceReference;
using KactusDiscovery;

namespace AppServer
{
    public static class Program
    {
        /// <summary>Opens the service on loopback, at net.tcp://127.0.0.1:{port}/KNmLiUPCWCF, with the given behaviors on its endpoint.</summary>
        public static ServiceHost Open(int port, params IEndpointBehavior[] behaviors)
        {
            ServiceHost host = new ServiceHost(typeof(BridgeService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IBridgeServiceContract), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/KNmLiUPCWCF");
            KnownTypes.Apply(endpoint);
            foreach (IEndpointBehavior behavior in behaviors)
                endpoint.EndpointBehaviors.Add(behavior);
            host.Open();
            return host;
        }

        /// <summary>Usage: AppServer.exe PORT. Runs until standard input ends.</summary>
        public static void Main(string[] args)
        {
            ServiceHost host = Open(int.Parse(args[0]));
            Console.WriteLine("AppServer stand-in listening on port " + args[0]);
            while (Console.ReadLine() != null)
            {
            }
            host.Abort();
        }
    }
}

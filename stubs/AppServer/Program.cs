// Stand-in for the application server, which can't be had here: hosts BridgeService so that the
// bridge's calls reach a real WCF endpoint. Not the real server.
using System;
using System.ServiceModel;
using ComBridge.ServiceReference;
using KactusDiscovery;

namespace AppServer
{
    public static class Program
    {
        /// <summary>Opens the service on loopback, at net.tcp://127.0.0.1:{port}/KNmLiUPCWCF.</summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(BridgeService));
            KnownTypes.Apply(host.AddServiceEndpoint(typeof(IBridgeServiceContract), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/KNmLiUPCWCF"));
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

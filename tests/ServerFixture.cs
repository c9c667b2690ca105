using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using Xunit;

namespace ComBridge.Tests
{
    /// <summary>The stand-in server, hosted in-process on a free loopback port.</summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// Fixed for the fixture's life; Restart reuses it.
        /// </summary>
        public readonly int Port;
        /// <summary>
        /// Replaced by Restart, and public so tests can abort it to drop connections.
        /// </summary>
        public ServiceHost Host;

        public ServerFixture() : this(new IEndpointBehavior[0])
        {
        }

        internal ServerFixture(params IEndpointBehavior[] behaviors)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Host = AppServer.Program.Open(Port, behaviors);
        }

        public void Restart()
        {
            Host.Abort();
            // The construction-time behaviors are not passed on, so a restarted host replies
            // without delay.
            Host = AppServer.Program.Open(Port);
        }

        public void Dispose()
        {
            Host.Abort();
        }

        /// <summary>Connects a new bridge as the COM client does and logs in.</summary>
        public AppServerComBridge Login(string password, out int result, out object data, out string error)
        {
            AppServerComBridge bridge = new AppServerComBridge();
            bridge.Set_Appserver("localhost", Port.ToString());
            // The user is always ana; only the password varies, and the result is left to the
            // caller.
            result = bridge.ProgramLogin(new object[] { "ana", password }, out data, out error);
            return bridge;
        }

        public AppServerComBridge Login()
        {
            int result;
            object data;
            string error;
            AppServerComBridge bridge = Login("secreto", out result, out data, out error);
            // Fails here if the login did not succeed, before the test calls any job.
            Assert.Equal(0, result);
            return bridge;
        }
    }

    /// <summary>Holds back each reply of the server for a second, after the server has run the call.</summary>
    public class HoldReplies : IEndpointBehavior, IDispatchMessageInspector
    {
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // The null correlation state is what BeforeSendReply receives, and it is not used.
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            // Runs on the server after the operation has completed, so the call's effects are in
            // place even if the client has already timed out.
            Thread.Sleep(1000);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Registered on the dispatch side only; the client-side and binding methods do
            // nothing.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}

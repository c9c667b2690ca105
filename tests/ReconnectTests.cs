using System.Runtime.InteropServices;
using Xunit;

namespace ComBridge.Tests
{
    /// <summary>Each test stops or restarts the host, so these have a host of their own.</summary>
    public class ReconnectTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;
        private object owner;

        public ReconnectTests(ServerFixture server)
        {
            this.server = server;
            // xUnit runs this constructor before each test.
            server.Restart();
        }

        [Fact]
        public void ReconnectsAndLogsInAgain()
        {
            AppServerComBridge bridge = server.Login();
            int count;
            bridge.AS_ApplyUpdates("reconnect", "r", 0, out count, ref owner);
            server.Restart();
            object parameters = new object[0];
            Assert.Equal("r", bridge.AS_GetRecords("reconnect", -1, out count, 0, "", ref parameters, ref owner));
            object data;
            bridge.Generic(new object[0], out data);
            // The new session has user ana but no company, so the login was made again while
            // AsignaEmpresa was not.
            Assert.Equal(new object[] { "ana", "" }, data);
        }

        [Fact]
        public void FailedReplayedLoginIsComError()
        {
            int result;
            object data;
            string error;
            AppServerComBridge bridge = server.Login("", out result, out data, out error);
            Assert.Equal(1, result);
            server.Restart();
            object parameters = new object[0];
            int count;
            // After the restart, the failed login made again is expected to surface as a
            // COMException with the same text as the original login error.
            Assert.Equal(error, Assert.Throws<COMException>(() => bridge.AS_GetRecords("replayed", -1, out count, 0, "", ref parameters, ref owner)).Message);
        }

        /// <summary>A logged-in bridge whose server has since stopped.</summary>
        private AppServerComBridge Dropped()
        {
            // Each call restarts first, so each bridge logs in to a live host before it is
            // aborted.
            server.Restart();
            AppServerComBridge bridge = server.Login();
            server.Host.Abort();
            return bridge;
        }

        [Fact]
        public void DroppedConnectionWithoutRetry()
        {
            object parameters = new object[0];
            object data;
            string error;
            Assert.Throws<COMException>(() => Dropped().AS_Execute("dropped", "", ref parameters, ref owner));
            Assert.Throws<COMException>(() => Dropped().Generic(new object[0], out data));
            // A new login on the dropped connection is expected to return 0 yet leave a non-empty
            // error text.
            Assert.Equal(0, Dropped().ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            Assert.NotEmpty(error);
        }
    }
}

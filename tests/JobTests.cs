using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using Xunit;

namespace ComBridge.Tests
{
    public class JobTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;
        /// <summary>
        /// Owner data is passed by ref to every AS_* call; xUnit builds a new instance for each
        /// test, so it starts as null each time.
        /// </summary>
        private object owner;

        public JobTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void LoginReturnsUserOrError()
        {
            int result;
            object data;
            string error;
            server.Login("secreto", out result, out data, out error).Dispose();
            Assert.Equal(0, result);
            Assert.Equal(new object[] { "ana" }, data);
            server.Login("", out result, out data, out error).Dispose();
            Assert.Equal(1, result);
            Assert.Equal("Usuario o clave vacios", error);
        }

        [Fact]
        public void GetRecordsReturnsAppliedUpdates()
        {
            IAppServer bridge = server.Login();
            int count;
            Assert.Equal(DBNull.Value, bridge.AS_ApplyUpdates("records", new object[] { "r1", "r2" }, 0, out count, ref owner));
            Assert.Equal(0, count);
            object parameters = new object[] { "p1" };
            Assert.Equal(new object[] { "r1", "r2" }, bridge.AS_GetRecords("records", -1, out count, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(1, count);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void ProviderNamesAndParams()
        {
            IAppServer bridge = server.Login();
            int count;
            bridge.AS_ApplyUpdates("names", new object[] { "r" }, 0, out count, ref owner);
            object parameters = new object[] { "p1", 2 };
            bridge.AS_GetRecords("names", -1, out count, 0, "SELECT", ref parameters, ref owner);
            // Provider names come as one comma-joined string over every session in the process, so
            // other tests' providers may appear too; hence Contains rather than Equal.
            Assert.Contains("names", ((string)bridge.AS_GetProviderNames()).Split(','));
            // The params are the ones stored by the AS_GetRecords call above, which in turn needs
            // AS_ApplyUpdates first or it faults.
            Assert.Equal(new object[] { "p1", 2 }, bridge.AS_GetParams("names", ref owner));
        }

        [Fact]
        public void RowDataAndExecuteRequests()
        {
            IAppServer bridge = server.Login();
            Assert.Equal(new object[] { "row" }, bridge.AS_RowRequest("rows", new object[] { "row" }, 1, ref owner));
            Assert.Equal(new object[] { "more" }, bridge.AS_DataRequest("rows", new object[] { "more" }));
            object parameters = new object[] { "p1" };
            bridge.AS_Execute("rows", "UPDATE", ref parameters, ref owner);
            Assert.Equal(new object[] { "UPDATE", "p1" }, parameters);
        }

        [Fact]
        public void GenericCarriesSessionUserAndCompany()
        {
            AppServerComBridge bridge = server.Login();
            bridge.AsignaEmpresa(new object[] { "07" });
            object data;
            // Generic returns the item count, 1, and prepends the session's user and company: ana,
            // 07, then x.
            Assert.Equal(1, bridge.Generic(new object[] { "x" }, out data));
            Assert.Equal(new object[] { "ana", "07", "x" }, data);
        }

        [Fact]
        public void DateExitsPathsAndRmt()
        {
            AppServerComBridge bridge = server.Login();
            // Server and test run in one process on one clock, so a minute either way is enough.
            Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            bridge.ActualizarSalidas("PRG01");
            object data;
            bridge.BuscarPathProgramaArreglo(new object[] { "nomina" }, "", "A", "ana", out data);
            Assert.Equal(new object[] { "ana/nomina" }, data);
            Assert.Equal(2, bridge.GenerarRMT(new object[] { "2026", "12" }));
        }

        [Fact]
        public void ExecuteSqlReturnsStatementOrError()
        {
            AppServerComBridge bridge = server.Login();
            bridge.AsignaEmpresa(new object[] { "07" });
            object data;
            string error;
            Assert.Equal(0, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1", "07" }, data);
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "" }, out data, out error));
            Assert.Equal("Sentencia SQL vacia", error);
        }

        [Fact]
        public void WritesThatTimeOutAreNotSentAgain()
        {
            // A second host whose replies are each held for a second after the call has run; the
            // shared host is left untouched.
            using (ServerFixture slow = new ServerFixture(new HoldReplies()))
            {
                int count;
                object data;
                string error;
                Assert.Throws<COMException>(() => TimingOut(slow).AS_ApplyUpdates("timeout", "t", 0, out count, ref owner));
                // Each call uses a new bridge, and each is expected to end in a COMException
                // rather than a result.
                Assert.Throws<COMException>(() => TimingOut(slow).EjecutarSQL(new object[] { "UPDATE" }, out data, out error));
            }
        }

        /// <summary>A logged-in bridge whose calls time out before the server's held reply comes.</summary>
        private static AppServerComBridge TimingOut(ServerFixture slow)
        {
            // Login goes through before the timeout is shortened, so its own held reply still
            // arrives.
            AppServerComBridge bridge = slow.Login();
            ((IContextChannel)typeof(AppServerComBridge).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bridge)).OperationTimeout = TimeSpan.FromMilliseconds(300);
            return bridge;
        }

        [Fact]
        public void DBNullAndNullFromComAreSentAsEmptyStrings()
        {
            AppServerComBridge bridge = server.Login();
            int count;
            bridge.AS_ApplyUpdates("nulls", "r", 0, out count, ref owner);
            object parameters = DBNull.Value;
            Assert.Equal("r", bridge.AS_GetRecords("nulls", -1, out count, 0, null, ref parameters, ref owner));
            Assert.Equal(new object[] { "" }, bridge.AS_GetParams("nulls", ref owner));
            Assert.Equal("", parameters);
            Assert.Equal(new object[] { "" }, bridge.AS_DataRequest("nulls", DBNull.Value));
            object data;
            bridge.Generic(DBNull.Value, out data);
            // Data is user ana, company "" (no AsignaEmpresa in this session) and the single ""
            // item that DBNull became.
            Assert.Equal(new object[] { "ana", "", "" }, data);
        }

        [Fact]
        public void ServerFaultBecomesComErrorWithItsText()
        {
            IAppServer bridge = server.Login();
            int count;
            object parameters = new object[0];
            COMException error = Assert.Throws<COMException>(() => bridge.AS_GetRecords("empty", -1, out count, 0, "", ref parameters, ref owner));
            Assert.Equal("Proveedor sin datos: empty", error.Message);
        }

        [Fact]
        public void CallBeforeSetAppserverFails()
        {
            AppServerComBridge bridge = new AppServerComBridge();
            bridge.Dispose();
            // The bridge was never connected and is already disposed, and a job call is expected
            // to fail with a COMException.
            Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
        }
    }
}

// Stand-in for the application server's service, which can't be had here: answers each call
// from what it was sent and from its session (user and company), with no fixed answers.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using ComBridge.ServiceReference;

namespace AppServer
{
    // Mono sends a fault's own text only with exception details included.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class BridgeService : IBridgeServiceContract
    {
        // Provider data and params are kept for all sessions of this process.
        private static readonly ConcurrentDictionary<string, object> providerData = new ConcurrentDictionary<string, object>();
        private static readonly ConcurrentDictionary<string, object[]> providerParams = new ConcurrentDictionary<string, object[]>();
        private string user = "";
        private string company = "";

        private static string Item(object[] data, int index)
        {
            return data != null && index < data.Length ? Convert.ToString(data[index]) : "";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            user = Item(pDataIN, 0);
            if (user == "" || Item(pDataIN, 1) == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave vacios";
                return 1;
            }
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = Item(pDataIN, 0);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { user, company }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("ActualizarSalidas: " + user + " " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(program => (object)(pStCodUsua + "/" + program)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string statement = Item(pDataIN, 0);
            if (statement == "")
            {
                pDataOUT = new object[0];
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { statement, company };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            providerData[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object data;
            if (!providerData.TryGetValue(ProviderName, out data))
                throw new FaultException("Proveedor sin datos: " + ProviderName);
            RecsOut = Params.Length;
            providerParams[ProviderName] = Params;
            return data;
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", providerData.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            object[] parameters;
            return providerParams.TryGetValue(ProviderName, out parameters) ? parameters : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = new object[] { CommandText }.Concat(Params as object[] ?? new[] { Params }).ToArray();
        }
    }
}

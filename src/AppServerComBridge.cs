/*
 * Exposes a session-based WCF service to COM clients. Each public method turns COM variants
 * (DBNull, single values, object arrays) into the contract's typed arguments, forwards the call
 * over the channel held in com, and turns WCF exceptions into COMException. Set_Appserver must run
 * first: it creates the channel and records host and port. ProgramLogin records its input so
 * InicializaServer can abort the channel, build a new one and log in again. Some methods answer a
 * CommunicationException with that reconnect and one retry, while the rest report it as a COM
 * error. Dispose closes the channel, or aborts it if it is faulted.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using Midas;
using ComBridge.ServiceReference;
using System.ServiceModel;

namespace ComBridge
{
    /// <summary>
    /// The fixed Guid and ProgId are how COM clients find this class, and AutoDual builds a class
    /// interface from its public members, so adding, removing or reordering public members changes
    /// what those clients see.
    /// </summary>
    [ComVisible(true)]
    [Guid("FAE36465-F0EF-422A-9F10-380ACD2F3ABE")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmLiUPCBD.KNmLiUPC")]
    public class AppServerComBridge : IAppServerComBridge, IDisposable, IAppServer
    {
        /// <summary>
        /// The single channel every call goes through. A reconnect replaces it rather than
        /// repairing it, and Dispose and InicializaServer cast it to IClientChannel to read its
        /// state or abort it.
        /// </summary>
        IBridgeServiceContract com = null;
        /// <summary>
        /// Fixed user-facing text asking the user to log in again. It is appended to the exception
        /// type name when a call times out or, in some methods, loses its connection.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input given to ProgramLogin, kept so InicializaServer can replay the login on a new
        /// channel.
        /// </summary>
        object g_data_in = null;
        /// <summary>
        /// These two receive the outputs of the replayed login. Only g_Txterror is read, as the
        /// text of the COM error when that login returns 1.
        /// </summary>
        object g_data_out = null;
        string g_Txterror = null;
        /// <summary>
        /// These are kept from Set_Appserver so a reconnect rebuilds the channel with the same host
        /// and port.
        /// </summary>
        private string g_host;
        private string g_port;
        #region IAppServer Members


        /// <summary>
        /// A CommunicationException leads to one reconnect and retry. That retry runs inside the
        /// catch block, so its own failure is not caught by the sibling handlers and reaches the
        /// caller as the raw exception type.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {

                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is handed to COM as DBNull.Value, so the caller gets a database
                // null instead of an empty reference.
                return (obj == null ? DBNull.Value : obj);
            }
            catch (FaultException fex)
            {
                // Service faults pass their message through as is, without the type-name prefix
                // the other branches add.
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (obj == null ? DBNull.Value : obj);
            }
            catch (TimeoutException tex)
            {
                // For example, a timeout yields "System.TimeoutException" followed directly by
                // Message, with no separator between them.
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalises COM variants before the call, so a null CommandText becomes an empty string
        /// and Params reaches the service as an object[]. Unlike the other forwards, this one also
        /// retries after a TimeoutException.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            // DBNull is first turned into "" so it gets wrapped below. For example, DBNull gives
            // {""}, the value 5 gives {5}, and an existing object[] is sent as is.
            if (Params is DBNull)
                Params = "";
            object[] lParams;
            if (Params is object[])
                lParams = (object[])Params;
            else
            {
                lParams = new object[1];
                lParams[0] = Params;
            }
            try
            {

                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                // Params is reset to an empty string on return, so anything the service wrote back
                // into lParams is not passed to the COM caller.
                Params = "";
                return obj;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException)
            {
                // A timeout is handled like a lost connection here: reconnect, log in again and
                // retry once.
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object[]. The cast comes before the try, so any other value
        /// raises InvalidCastException directly instead of a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] olDataIn;
            if (!(Data is DBNull))
                olDataIn = (object[])Data;
            else
            {
                // A DBNull input is sent as a one-element array holding an empty string.
                olDataIn = new object[1];
                olDataIn[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, olDataIn);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, olDataIn);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {

                return com.AS_GetProviderNames();
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row is forwarded unchanged, without the DBNull or array handling that AS_DataRequest
        /// applies.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A lost connection is not retried here, unlike the read calls; it is reported as a
        /// COMException carrying the WCF message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {

                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion
        #region IAppServerComBridge Members

        /// <summary>
        /// Logs in on the current channel and records the input for InicializaServer. Connection
        /// loss and timeouts are not thrown; they come back as a 0 result with the error text in
        /// p_txtError. This lets InicializaServer call this method without re-entering the
        /// reconnect path.
        /// </summary>
        public  int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so a later reconnect replays
                // it even if this attempt fails.
                g_data_in = p_data_in;
                object[] l_data_in = (object[])p_data_in;
                object[] l_data_out;
                int l_intReturn = com.ProgramLogin(l_data_in, out l_data_out, out p_txtError);
                p_data_out = l_data_out;
                return l_intReturn;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // The int 0 is boxed into p_data_out, so in this case the caller gets a number
                // instead of an array.
                p_data_out = 0;
                p_txtError = cex.Message;
                return 0;
            }
            catch (TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Unlike most members, this branch does not prefix the exception type name.
                throw new COMException(ex.Message);
            }

        }

        /// <summary>
        /// DBNull input is sent as {""}, and any other value must be an object[]. That cast is made
        /// before the try, so a wrong type escapes as InvalidCastException.
        /// </summary>
        public  int Generic(object pDataIN, out object pDataOUT)
        {
            object[] lDataIN;
            if (pDataIN is DBNull)
            {
                lDataIN = new object[1];
                lDataIN[0] = "";
            }
            else
                lDataIN = (object[])pDataIN;
            try
            {
                object[] lDataOUT;
                int l_intReturn = com.Generic(lDataIN, out lDataOUT);
                pDataOUT = lDataOUT;
                return l_intReturn;
            }
            catch (FaultException fex)
            {

                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // A lost connection is not retried here. It is reported with the session-timeout
                // text, the same way as a timeout.
                throw new COMException(cex.GetType().FullName + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// The next five members share one pattern: forward once with no reconnect, and report
        /// transport errors as the type name, two spaces, then Message.
        /// </summary>
        public  DateTime BuscarFechaServidor()
        {

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fex)
            {

                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public  void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fex)
            {

                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public  void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument surfaces as a COMException
                // naming InvalidCastException.
                object[] lArrPrograma = (object[])pArrPrograma;
                object[] lDataOUT;
                com.BuscarPathProgramaArreglo(lArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lDataOUT);
                pDataOUT = lDataOUT;
            }
            catch (FaultException fex)
            {

                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public  int GenerarRMT(object pDataIN)
        {
            try
            {
                // pDataIN must be an object[]. DBNull is not converted as it is in Generic, so it
                // fails the cast inside the try and becomes a COMException.
                object[] lDataIN = (object[])pDataIN;
                return com.GenerarRMT(lDataIN);
            }
            catch (FaultException fex)
            {

                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public  void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] lDataIN = (object[])pDataIN;
                com.AsignaEmpresa(lDataIN);
            }
            catch (FaultException fex)
            {

                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after a lost connection, with the same error mapping as the other forwards.
        /// </summary>
        public  int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] lDataIN = (object[])pDataIN;
                object[] lDataOUT;
                int returnInt = com.EjecutarSQL(lDataIN, out lDataOUT, out pStError);
                pDataOUT = lDataOUT;
                return returnInt;
            }
            catch (FaultException fex)
            {

                throw new COMException(fex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // pDataIN is cast again because lDataIN from the try block is out of scope in the
                // catch.
                object[] lDataIN = (object[])pDataIN;
                object[] lDataOUT;
                int returnInt = com.EjecutarSQL(lDataIN, out lDataOUT, out pStError);
                pDataOUT = lDataOUT;
                return returnInt;
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// This must be called before any other member, because every call goes through com, which
        /// stays null until then. The host and port are kept so InicializaServer can rebuild the
        /// channel the same way.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            this.g_host = host;
            this.g_port = port;
            com = new ServiceWrapper<IBridgeServiceContract>(host, port).Channel;
        }
        #region Methods
        /// <summary>
        /// Aborts the old channel, rebuilds it from the values last passed to Set_Appserver, then
        /// replays the last ProgramLogin input so the new session is authenticated again. A login
        /// result of 1 is raised as a COM error carrying the server's error text, so the caller never
        /// retries on a session that failed to log in.
        /// </summary>
        private void InicializaServer()
        {
            ((IClientChannel)com).Abort();
            Set_Appserver(this.g_host, this.g_port);
            // ProgramLogin reports a lost connection as 0 rather than throwing. If the replay
            // cannot reach the server, control returns here normally, and the caller's retry then
            // fails on its own.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);

        }

        #endregion
        #region Events
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        #endregion
        #region Members IDisposable
        /// <summary>
        /// Closes the channel gracefully when it can. Close on a faulted WCF channel throws, so a
        /// faulted one is aborted instead. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((ICommunicationObject)com).Close();
                }
            }
        }
        #endregion
    }
}

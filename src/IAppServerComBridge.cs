/*
 * Declares the COM-visible contract, under a fixed GUID, for the bridge's session and helper
 * calls. AppServerComBridge implements it, and Set_Appserver must be called first because every
 * other member uses the channel it creates.
 */
using System.Runtime.InteropServices;
using System;


namespace ComBridge
{
    [ComVisible(true)]
    [Guid("F22BE3D5-7741-4D27-8EAE-86C214ECF7B5")]
    public interface IAppServerComBridge
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}

// Plays the COM client's part: creates the bridge, connects, logs in, then calls each job once.
// Usage: Example.exe HOST PORT USER PASSWORD
using System;
using ComBridge;
using Midas;

public static class Program
{
    public static int Main(string[] args)
    {
        AppServerComBridge bridge = new AppServerComBridge();
        bridge.Set_Appserver(args[0], args[1]);
        object data;
        string error;
        // ProgramLogin reports failure by returning 1 and putting its text in error, so the
        // example exits with code 1 without calling any job.
        if (bridge.ProgramLogin(new object[] { args[2], args[3] }, out data, out error) == 1)
        {
            Console.WriteLine(error);
            return 1;
        }
        Console.WriteLine("ProgramLogin: " + Show(data));
        bridge.AsignaEmpresa(new object[] { "01" });
        Console.WriteLine("AsignaEmpresa: 01");
        Console.WriteLine("Generic: " + bridge.Generic(new object[] { "a", 1 }, out data) + " " + Show(data));
        Console.WriteLine("BuscarFechaServidor: " + bridge.BuscarFechaServidor());
        bridge.ActualizarSalidas("PRG01");
        Console.WriteLine("ActualizarSalidas: PRG01");
        bridge.BuscarPathProgramaArreglo(new object[] { "nomina", "personal" }, "", "A", args[2], out data);
        Console.WriteLine("BuscarPathProgramaArreglo: " + Show(data));
        Console.WriteLine("GenerarRMT: " + bridge.GenerarRMT(new object[] { "2026", "12" }));
        Console.WriteLine("EjecutarSQL: " + bridge.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error) + " " + Show(data));

        // The AS_* members are called through IAppServer, as the COM client sees them.
        IAppServer server = bridge;
        object owner = null;
        object parameters = new object[] { "p1" };
        int count;
        Console.WriteLine("AS_ApplyUpdates: " + Show(server.AS_ApplyUpdates("clients", new object[] { "row1", "row2" }, 0, out count, ref owner)) + " errors " + count);
        Console.WriteLine("AS_GetRecords: " + Show(server.AS_GetRecords("clients", -1, out count, 0, "SELECT * FROM clients", ref parameters, ref owner)) + " records " + count);
        Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
        Console.WriteLine("AS_GetParams: " + Show(server.AS_GetParams("clients", ref owner)));
        Console.WriteLine("AS_RowRequest: " + Show(server.AS_RowRequest("clients", new object[] { "row1" }, 1, ref owner)));
        Console.WriteLine("AS_DataRequest: " + Show(server.AS_DataRequest("clients", new object[] { "more" })));
        // AS_GetRecords took parameters by ref and may have replaced it, so AS_Execute gets a
        // fresh array.
        parameters = new object[] { "p1" };
        server.AS_Execute("clients", "UPDATE clients", ref parameters, ref owner);
        Console.WriteLine("AS_Execute: " + Show(parameters));
        bridge.Dispose();
        return 0;
    }

    private static string Show(object value)
    {
        object[] items = value as object[];
        // Only one level is flattened, so a nested array prints as its type name.
        return items == null ? Convert.ToString(value) : "[" + string.Join(", ", items) + "]";
    }
}

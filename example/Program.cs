// Hace la parte del cliente Delphi: crea KGdPemai, inicia sesion y llama cada operacion una vez.
using System;
using System.Text;
using KGdPemaiBD;

public static class Program
{
    /// <summary>
    /// Data packets are UTF-8 byte arrays with one record per line and tab-separated fields. This
    /// flattens one for printing, so the bytes of 1, tab, Ana, newline, 2, tab, Luis print as "1 |
    /// Ana; 2 | Luis". Any other value goes through Convert.ToString, which turns null into an
    /// empty string.
    /// </summary>
    private static string Texto(object pValor)
    {
        return (pValor is byte[]) ? Encoding.UTF8.GetString((byte[])pValor).Replace("\t", " | ").Replace("\n", "; ") : Convert.ToString(pValor);
    }

    public static int Main(string[] args)
    {
        KGdPemai servidor = new KGdPemai();
        // Needs four arguments: the server as host:port, the service name, then the user and
        // password for the login. The user is also passed as the user code to
        // BuscarPathProgramaArreglo.
        servidor.Set_Appserver(args[0], args[1]);
        object datos;
        string error;
        // A nonzero code means the login failed and error holds the reason. Every call below needs
        // this login.
        if (servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) != 0)
        {
            Console.WriteLine("ProgramLogin: " + error);
            return 1;
        }
        Console.WriteLine("ProgramLogin: " + string.Join(", ", (object[])datos));
        Console.WriteLine("EjecutarSQL: " + servidor.EjecutarSQL(new object[] { "CREATE TABLE EMPLEADOS (CODIGO, NOMBRE)" }, out datos, out error) + " " + error);
        int errores, registros;
        object owner = null, parametros = DBNull.Value;
        // MaxErrors -1 with a null owner. The result prints empty when both records were inserted.
        object resultado = servidor.AS_ApplyUpdates("EMPLEADOS", Encoding.UTF8.GetBytes("1\tAna\n2\tLuis"), -1, out errores, ref owner);
        Console.WriteLine("AS_ApplyUpdates: errores " + errores + " " + Texto(resultado));
        resultado = servidor.AS_GetRecords("EMPLEADOS", -1, out registros, 0, "", ref parametros, ref owner);
        Console.WriteLine("AS_GetRecords: " + registros + " registros: " + Texto(resultado));
        Console.WriteLine("AS_GetProviderNames: " + Texto(servidor.AS_GetProviderNames()));
        Console.WriteLine("AS_GetParams: " + Texto(servidor.AS_GetParams("EMPLEADOS", ref owner)));
        // Asks for the row whose first column is 2.
        Console.WriteLine("AS_RowRequest: " + Texto(servidor.AS_RowRequest("EMPLEADOS", Encoding.UTF8.GetBytes("2"), 0, ref owner)));
        Console.WriteLine("AS_DataRequest: " + Texto(servidor.AS_DataRequest("EMPLEADOS", new object[] { "a", "b" })));
        servidor.AS_Execute("EMPLEADOS", "DELETE FROM EMPLEADOS WHERE CODIGO = '1'", ref parametros, ref owner);
        // Read again only for the count, which should be 1 after the delete.
        servidor.AS_GetRecords("EMPLEADOS", -1, out registros, 0, "", ref parametros, ref owner);
        Console.WriteLine("AS_Execute: quedan " + registros + " registros");
        Console.WriteLine("Generic: " + servidor.Generic(new object[] { "x", 1 }, out datos) + " " + string.Join(", ", (object[])datos));
        Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());
        // Must come before BuscarPathProgramaArreglo, whose paths start with this company, giving
        // EMPRESA1/nomina.exe -p.
        servidor.AsignaEmpresa(new object[] { "EMPRESA1" });
        servidor.BuscarPathProgramaArreglo(new object[] { "nomina" }, "-p", "A", args[2], out datos);
        Console.WriteLine("BuscarPathProgramaArreglo: " + string.Join(", ", (object[])datos));
        servidor.ActualizarSalidas("nomina");
        Console.WriteLine("GenerarRMT: " + servidor.GenerarRMT(new object[] { "r1", "r2" }));
        servidor.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM SALIDAS" }, out datos, out error);
        // EjecutarSQL returns an array of rows, each an array of column values, so [0][0] is the
        // count itself.
        Console.WriteLine("ActualizarSalidas: SALIDAS tiene " + ((object[])((object[])datos)[0])[0] + " registros");
        servidor.Dispose();
        return 0;
    }
}

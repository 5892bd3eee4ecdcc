/*
 * Runs the KGdPemai client against a ServidorKGdPemai host that is opened once on a free loopback
 * port, so all tests share one in-memory SQLite database while each test gets its own client and
 * server session. Most tests log in through Conecta before checking how values cross between
 * client and server: DBNull in or out, nulls, and server faults or a lost or disposed channel, all
 * of which surface as COMException. Because the database is shared, each test works on its own
 * table name. Those tables last until the host is reopened.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using AppServer;
using KGdPemaiBD;
using Xunit;

public class KGdPemaiTests : IDisposable
{
    /// <summary>
    /// Must stay above g_host: static initializers run in textual order, and Abrir below reads this
    /// port, so moving it down would hand Abrir a port still at 0.
    /// </summary>
    private static readonly int g_puerto = PuertoLibre();

    /// <summary>
    /// Not readonly because the lost-connection test closes it and opens a replacement on the same
    /// port. Abrir also replaces the shared in-memory database, so tables made by earlier tests
    /// disappear.
    /// </summary>
    private static ServiceHost g_host = ServidorKGdPemai.Abrir(g_puerto);

    /// <summary>
    /// xUnit creates a new test-class instance for each test, so every test gets a fresh client and
    /// therefore a fresh server session with no user set.
    /// </summary>
    private readonly KGdPemai servidor = new KGdPemai();

    private object owner = null;

    private object parametros = null;

    private object datos;

    private string error;

    private int registros;

    public KGdPemaiTests()
    {
        servidor.Set_Appserver("localhost:" + g_puerto, "KGdPemaiWCF");
    }

    public void Dispose()
    {
        servidor.Dispose();
    }

    private static int PuertoLibre()
    {
        // Port 0 makes the system choose an unused port. The listener is stopped straight away so
        // that the service host can bind that port.
        TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
        escucha.Start();
        int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
        escucha.Stop();
        return puerto;
    }

    private static byte[] Paquete(string pTexto)
    {
        return Encoding.UTF8.GetBytes(pTexto);
    }

    private static string Texto(object pPaquete)
    {
        return Encoding.UTF8.GetString((byte[])pPaquete);
    }

    private void Conecta()
    {
        // The server rejects every call except ProgramLogin until a login has stored the session's
        // user. Any non-empty user and password are accepted.
        Assert.Equal(0, servidor.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
    }

    private void CreaTabla(string pTabla, string pRegistros)
    {
        int errores;
        // Both columns are untyped. Each line of pRegistros becomes one record, with tab-separated
        // fields as the column values.
        servidor.EjecutarSQL(new object[] { "CREATE TABLE " + pTabla + " (CODIGO, NOMBRE)" }, out datos, out error);
        // The server returns null when no insert failed, and the client is expected to turn that
        // into DBNull.Value.
        Assert.Equal(DBNull.Value, servidor.AS_ApplyUpdates(pTabla, Paquete(pRegistros), -1, out errores, ref owner));
        Assert.Equal(0, errores);
    }

    [Fact]
    public void ProgramLogin_devuelve_el_usuario_o_el_error()
    {
        // An empty password is refused with code 1 before any session user is set.
        Assert.NotEqual(0, servidor.ProgramLogin(new object[] { "ana", "" }, out datos, out error));
        Assert.Equal("Usuario o clave invalidos", error);
        Conecta();
        Assert.Equal("ana", ((object[])datos)[0]);
    }

    [Fact]
    public void Una_operacion_sin_sesion_llega_como_COMException()
    {
        // With no login the server throws a FaultException, which the client is expected to raise
        // as a COMException that keeps the server's message.
        Assert.Contains("Sesion no iniciada", Assert.Throws<COMException>(() => servidor.AS_GetProviderNames()).Message);
    }

    [Fact]
    public void AS_ApplyUpdates_y_AS_GetRecords()
    {
        Conecta();
        CreaTabla("CARGOS", "1\tJefe\n2\tAuxiliar");
        parametros = DBNull.Value;
        int errores;
        // The first record has three fields for two columns, so its INSERT fails and is counted.
        // The second record still goes in, which gives one error and a non-DBNull result carrying
        // the message.
        Assert.NotEqual(DBNull.Value, servidor.AS_ApplyUpdates("CARGOS", Paquete("3\tX\tsobra\n4\tY"), -1, out errores, ref owner));
        Assert.Equal(1, errores);
        // Passes a null command text but expects the whole table, rows 1, 2 and 4, just as an
        // empty command would select it.
        Assert.Equal("1\tJefe\n2\tAuxiliar\n4\tY", Texto(servidor.AS_GetRecords("CARGOS", -1, out registros, 0, null, ref parametros, ref owner)));
        Assert.Equal(3, registros);
        // Params went in as DBNull and are expected back as an empty string.
        Assert.Equal("", parametros);
        // Count 1 makes the server stop reading after the first row.
        Assert.Equal("1\tJefe", Texto(servidor.AS_GetRecords("CARGOS", 1, out registros, 0, "", ref parametros, ref owner)));
        Assert.Equal(1, registros);
    }

    [Fact]
    public void AS_GetProviderNames_AS_GetParams_AS_RowRequest_AS_DataRequest_y_AS_Execute()
    {
        Conecta();
        CreaTabla("SEDES", "1\tNorte\n2\tSur");
        Assert.Contains("SEDES", ((string)servidor.AS_GetProviderNames()).Split(','));
        Assert.Equal("CODIGO,NOMBRE", servidor.AS_GetParams("SEDES", ref owner));
        // The server uses only the first field of the first line of the row packet as the key,
        // here 2, and compares it with each row's first column as text.
        Assert.Equal("2\tSur", Texto(servidor.AS_RowRequest("SEDES", Paquete("2\tSur"), 0, ref owner)));
        // DBNull data is expected to arrive as an empty list, so nothing follows the provider name
        // and colon.
        Assert.Equal("SEDES:", servidor.AS_DataRequest("SEDES", DBNull.Value));
        // Packet fields are inserted as strings, so CODIGO holds the text '1' and the quoted
        // comparison matches it.
        servidor.AS_Execute("SEDES", "DELETE FROM SEDES WHERE CODIGO = '1'", ref parametros, ref owner);
        Assert.Equal("2\tSur", Texto(servidor.AS_GetRecords("SEDES", -1, out registros, 0, "", ref parametros, ref owner)));
    }

    [Fact]
    public void Generic_y_BuscarFechaServidor()
    {
        Conecta();
        Assert.Equal(2, servidor.Generic(new object[] { "x", 7 }, out datos));
        Assert.Equal(new object[] { "x", 7 }, datos);
        // DBNull is expected to reach Generic as a one-item array holding an empty string, which
        // the server echoes back along with the array's length.
        Assert.Equal(1, servidor.Generic(DBNull.Value, out datos));
        Assert.Equal(new object[] { "" }, datos);
        // Server and test share the machine's clock, so one minute of slack either way covers the
        // round trip.
        Assert.InRange(servidor.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void BuscarPathProgramaArreglo_ActualizarSalidas_GenerarRMT_y_EjecutarSQL()
    {
        Conecta();
        servidor.AsignaEmpresa(new object[] { "EMP01" });
        servidor.BuscarPathProgramaArreglo(new object[] { "nomina", "vacaciones" }, "-x", "A", "ana", out datos);
        // Each program name becomes company/name.exe followed by the parameters, using the company
        // that AsignaEmpresa set in this same session.
        Assert.Equal(new object[] { "EMP01/nomina.exe -x", "EMP01/vacaciones.exe -x" }, datos);
        servidor.ActualizarSalidas("nomina");
        Assert.Equal(0, servidor.EjecutarSQL(new object[] { "SELECT PROGRAMA, USUARIO FROM SALIDAS" }, out datos, out error));
        // The server stores the session's logged-in user, ana, next to the program code. Rows come
        // back as arrays of column values.
        Assert.Equal(new object[] { new object[] { "nomina", "ana" } }, datos);
        Assert.Equal(2, servidor.GenerarRMT(new object[] { "r1", "r2" }));
        servidor.EjecutarSQL(new object[] { "SELECT VALOR FROM RMT" }, out datos, out error);
        Assert.Equal(new object[] { new object[] { "r1" }, new object[] { "r2" } }, datos);
        // The malformed statement makes SQLite fail, and EjecutarSQL reports that as code 1 with
        // the SQLite message instead of throwing.
        Assert.Equal(1, servidor.EjecutarSQL(new object[] { "SELEC 1" }, out datos, out error));
        Assert.Contains("syntax error", error);
    }

    [Fact]
    public void Una_conexion_perdida_llega_como_COMException()
    {
        Conecta();
        // Closing and reopening the host drops this client's session and replaces the in-memory
        // database.
        g_host.Close();
        g_host = ServidorKGdPemai.Abrir(g_puerto);
        // A login over the lost channel is expected to return a nonzero code rather than throw,
        // while the next call must raise COMException.
        Assert.NotEqual(0, servidor.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
        Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
    }

    [Fact]
    public void Tras_Dispose_una_llamada_llega_como_COMException()
    {
        Conecta();
        // The client is disposed here and again by Dispose after the test, so a second Dispose
        // must not throw.
        servidor.Dispose();
        Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
    }
}

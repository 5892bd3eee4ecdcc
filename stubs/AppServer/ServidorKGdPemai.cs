// Stand-in for the Kactus application server: hosts the IKGdPemaiWCF contract over net.tcp on loopback,
// with its data in one in-memory SQLite database. A provider's name is a table's name; a data packet is
// UTF-8 text, a record a line, fields separated by tabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using KGdPemaiBD.ServiceReference;
using Mono.Data.Sqlite;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKGdPemai : IAppServiceContract
    {
        private static SqliteConnection g_base;

        private string g_usuario;

        private string g_empresa;

        public static ServiceHost Abrir(int pPuerto)
        {
            g_base = new SqliteConnection("Data Source=:memory:");
            g_base.Open();
            Consulta("CREATE TABLE SALIDAS (PROGRAMA, USUARIO); CREATE TABLE RMT (VALOR)", -1);
            ServiceHost host = new ServiceHost(typeof(ServidorKGdPemai));
            host.AddServiceEndpoint(typeof(IAppServiceContract), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + pPuerto + "/KGdPemaiWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int puerto = (args.Length > 0) ? int.Parse(args[0]) : 8523;
            ServiceHost host = Abrir(puerto);
            Console.WriteLine("KGdPemaiWCF en net.tcp://localhost:" + puerto + "/KGdPemaiWCF; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }

        private static List<object[]> Consulta(string pStSQL, int pMaximo, params object[] pValores)
        {
            lock (g_base)
            {
                using (SqliteCommand cmd = new SqliteCommand(pStSQL, g_base))
                {
                    for (int i = 0; i < pValores.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, pValores[i]);
                    }
                    List<object[]> filas = new List<object[]>();
                    using (SqliteDataReader lector = cmd.ExecuteReader())
                    {
                        while ((pMaximo < 0 || filas.Count < pMaximo) && lector.Read())
                        {
                            object[] fila = new object[lector.FieldCount];
                            for (int i = 0; i < fila.Length; i++)
                            {
                                fila[i] = lector.IsDBNull(i) ? null : lector.GetValue(i);
                            }
                            filas.Add(fila);
                        }
                    }
                    return filas;
                }
            }
        }

        private static byte[] Paquete(IEnumerable<object[]> pFilas)
        {
            return Encoding.UTF8.GetBytes(string.Join("\n", pFilas.Select(f => string.Join("\t", f))));
        }

        private static string[] Registros(object pPaquete)
        {
            string texto = (pPaquete as string) ?? Encoding.UTF8.GetString((byte[])pPaquete);
            return texto.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void VerificaSesion()
        {
            if (g_usuario == null)
            {
                throw new FaultException("Sesion no iniciada");
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            VerificaSesion();
            List<string> errores = new List<string>();
            foreach (string registro in Registros(Delta))
            {
                string[] campos = registro.Split('\t');
                string[] nombres = campos.Select((c, i) => "@p" + i).ToArray();
                try
                {
                    Consulta("INSERT INTO " + ProviderName + " VALUES (" + string.Join(", ", nombres) + ")", -1, campos);
                }
                catch (SqliteException ex)
                {
                    errores.Add(ex.Message);
                }
            }
            ErrorCount = errores.Count;
            return (errores.Count == 0) ? null : string.Join("\n", errores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            VerificaSesion();
            string sql = (CommandText == "") ? "SELECT * FROM " + ProviderName : CommandText;
            List<object[]> filas = Consulta(sql, Count);
            RecsOut = filas.Count;
            return Paquete(filas);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            VerificaSesion();
            return ProviderName + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            VerificaSesion();
            return string.Join(",", Consulta("SELECT name FROM sqlite_master WHERE type = 'table'", -1).Select(f => f[0]));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            VerificaSesion();
            return string.Join(",", Consulta("PRAGMA table_info(" + ProviderName + ")", -1).Select(f => f[1]));
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            VerificaSesion();
            string clave = Registros(Row)[0].Split('\t')[0];
            return Paquete(Consulta("SELECT * FROM " + ProviderName, -1).Where(f => Convert.ToString(f[0]) == clave));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            VerificaSesion();
            Consulta(CommandText, -1);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuario = Convert.ToString(pDataIN[0]);
            if (usuario == "" || Convert.ToString(pDataIN[1]) == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave invalidos";
                return 1;
            }
            g_usuario = usuario;
            pDataOUT = new object[] { usuario, Guid.NewGuid().ToString() };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            VerificaSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            VerificaSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            VerificaSesion();
            Consulta("INSERT INTO SALIDAS VALUES (@p0, @p1)", -1, pStCodProg, g_usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            VerificaSesion();
            pDataOUT = pArrPrograma.Select(p => (object)(g_empresa + "/" + p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            VerificaSesion();
            foreach (object valor in pDataIN)
            {
                Consulta("INSERT INTO RMT VALUES (@p0)", -1, valor);
            }
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            VerificaSesion();
            g_empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            VerificaSesion();
            try
            {
                pDataOUT = Consulta(Convert.ToString(pDataIN[0]), -1).ToArray<object>();
                pStError = "";
                return 0;
            }
            catch (SqliteException ex)
            {
                pDataOUT = new object[0];
                pStError = ex.Message;
                return 1;
            }
        }
    }
}

// Stand-in for the application server behind IKNmRsesoWCF, a host program that cannot be had here.
// It keeps its providers in memory as rows of text, answers from what each call and session sent,
// and prints every call it gets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmRsesoBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmRsesoService : IKNmRsesoWCF
    {
        public static readonly List<string> Llamadas = new List<string>();
        private static Dictionary<string, List<string>> proveedores;

        private string usuario;
        private string empresa;

        public static ServiceHost Start(string address)
        {
            lock (Llamadas)
            {
                Llamadas.Clear();
                proveedores = new Dictionary<string, List<string>>();
                proveedores["EMPLEADOS"] = new List<string> { "1;ANA PEREZ;GERENTE", "2;LUIS GOMEZ;ANALISTA" };
            }
            var host = new ServiceHost(typeof(KNmRsesoService));
            host.AddServiceEndpoint(typeof(IKNmRsesoWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            string address = "net.tcp://localhost:" + (args.Length > 0 ? args[0] : "8731") + "/KNmRseso";
            Start(address);
            Console.WriteLine("Servidor escuchando en " + address);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Registrar(string metodo, params object[] args)
        {
            string linea = "[" + usuario + "|" + empresa + "] " + metodo + "(" + string.Join(", ", args.Select(Texto)) + ")";
            lock (Llamadas)
            {
                Llamadas.Add(linea);
            }
            Console.WriteLine(linea);
        }

        private static string Texto(object valor)
        {
            if (valor is object[])
            {
                return "[" + string.Join(", ", ((object[])valor).Select(Texto)) + "]";
            }
            return valor is string ? "\"" + valor + "\"" : valor == null ? "null" : Convert.ToString(valor);
        }

        private static List<string> Filas(string ProviderName)
        {
            List<string> filas;
            if (!proveedores.TryGetValue(ProviderName, out filas))
            {
                throw new FaultException("El proveedor " + ProviderName + " no existe");
            }
            return filas;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", (object)pDataIN);
            string user = Convert.ToString(pDataIN.ElementAtOrDefault(0));
            string password = Convert.ToString(pDataIN.ElementAtOrDefault(1));
            if (user == "" || password == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no ingresados";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user, DateTime.Now };
            pStError = "";
            return 0;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return string.Join(",", proveedores.Keys);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            var filas = Filas(ProviderName).Take(Count == -1 ? int.MaxValue : Count).ToList();
            RecsOut = filas.Count;
            OwnerData = CommandText;
            return string.Join("\n", filas);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Filas(ProviderName).AddRange(Convert.ToString(Delta).Split('\n'));
            ErrorCount = 0;
            return null;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return string.Join("\n", Filas(ProviderName).Where(f => f.Contains(Convert.ToString(Data[0]))));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            OwnerData = ProviderName;
            return Filas(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Filas(ProviderName)[Convert.ToInt32(Row)];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = Filas(ProviderName).RemoveAll(f => f == CommandText);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", (object)pDataIN);
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", (object)pDataIN);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", (object)pDataIN);
            string sql = Convert.ToString(pDataIN.ElementAtOrDefault(0));
            if (sql == "")
            {
                pDataOUT = new object[0];
                pStError = "La sentencia SQL está vacía";
                return 1;
            }
            pDataOUT = new object[] { sql };
            pStError = "";
            return 0;
        }
    }
}

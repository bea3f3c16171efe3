// A stand-in for the application server, which is the whole back office behind KnmParswBD and is
// not to be had here. It hosts the contract IKnmParswWCF over net.tcp, prints each call that it
// receives, keeps what it is given in memory and computes its answers from it. It has no database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KnmParswBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KnmParswWCF : IKnmParswWCF
    {
        // Kept by provider name and shared by all sessions.
        static readonly Dictionary<string, object> Deltas = new Dictionary<string, object>();
        static readonly Dictionary<string, object> ExecutedParams = new Dictionary<string, object>();

        string user;
        object company;

        static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("AppServer listening on net.tcp://localhost:" + args[0] + "/KnmParswWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(KnmParswWCF));
            host.AddServiceEndpoint(typeof(IKnmParswWCF), new NetTcpBinding(), "net.tcp://localhost:" + port + "/KnmParswWCF");
            host.Open();
            return host;
        }

        // Prints the call, and refuses it while the session has not logged in.
        void Receive(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
            if (user == null)
                throw new FaultException(operation + ": the session has not logged in, call ProgramLogin first");
        }

        static string Show(object value)
        {
            if (value is object[] items) return "{" + string.Join(", ", items.Select(Show)) + "}";
            if (value is byte[] bytes) return "byte[" + bytes.Length + "]";
            if (value is string text) return "\"" + text + "\"";
            return value == null ? "null" : value.ToString();
        }

        static object Kept(Dictionary<string, object> store, string key)
        {
            lock (store) return store.TryGetValue(key, out var value) ? value : null;
        }

        static void Keep(Dictionary<string, object> store, string key, object value)
        {
            lock (store) store[key] = value;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Show(pDataIN) + ")");
            var name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(name))
            {
                pDataOUT = new object[0];
                pStError = "ProgramLogin: the user is missing";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Receive("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Keep(Deltas, ProviderName, Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Receive("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            var records = Kept(Deltas, ProviderName);
            if (records == null)
                throw new FaultException("AS_GetRecords: nothing is kept for the provider " + ProviderName);
            RecsOut = 1;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Receive("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Receive("AS_GetProviderNames");
            lock (Deltas) return string.Join(",", Deltas.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Receive("AS_GetParams", ProviderName, OwnerData);
            return Kept(ExecutedParams, ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Receive("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Kept(Deltas, ProviderName);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Receive("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("AS_Execute: the command text is empty");
            Keep(ExecutedParams, ProviderName, Params);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Receive("Generic", pDataIN);
            pDataOUT = new[] { company }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Receive("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Receive("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Receive("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(code => (object)(code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Receive("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Receive("AsignaEmpresa", pDataIN);
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Receive("EjecutarSQL", pDataIN);
            var sql = pDataIN[0] as string;
            if (string.IsNullOrEmpty(sql))
            {
                pDataOUT = new object[0];
                pStError = "EjecutarSQL: the SQL text is empty";
                return 1;
            }
            pDataOUT = new object[] { sql };
            pStError = "";
            return 0;
        }
    }
}

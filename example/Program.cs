// Does what the COM client does, and no more: logs in, applies a packet to a provider and reads it
// back, and asks for the server's date.
// Arguments: host:port service user provider text
using System;
using System.Text;
using KnmParswBD;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            var library = new KnmParsw();
            IKnmParsw client = library;
            client.Set_Appserver(args[0], args[1]);
            int result = client.ProgramLogin(new object[] { args[2] }, out _, out var error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result == 1) return;

            Midas.IAppServer appServer = library;
            object ownerData = null;
            appServer.AS_ApplyUpdates(args[3], Encoding.UTF8.GetBytes(args[4]), -1, out _, ref ownerData);
            object parameters = DBNull.Value;
            var packet = (byte[])appServer.AS_GetRecords(args[3], -1, out _, 0, null, ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + Encoding.UTF8.GetString(packet));

            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
            library.Dispose();
        }
    }
}

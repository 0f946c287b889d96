/*
 * Connects to an application server, logs in, lists its providers, and prints the first provider's
 * records and the server's date. It returns 1 when login fails and 0 otherwise.
 */
using System;
using KNmRsesoBD;

namespace Example
{
    /// <summary>
    /// Plays the COM client: connects, logs in and reads the first provider's records.
    /// Arguments: host:port, service path, user, password.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Missing arguments fall back to these defaults. With no user or password, both are
            // empty strings, which AppServer's ProgramLogin refuses with code 1.
            string Arg(int i, string porDefecto) => args.Length > i ? args[i] : porDefecto;

            using (var kactus = new KNmRseso())
            {
                kactus.Set_Appserver(Arg(0, "localhost:8731"), Arg(1, "KNmRseso"));

                object dataOut;
                string error;
                if (kactus.ProgramLogin(new object[] { Arg(2, ""), Arg(3, "") }, out dataOut, out error) != 0)
                {
                    Console.WriteLine("Login fallido: " + error);
                    return 1;
                }
                Console.WriteLine("Login correcto: " + string.Join(" ", (object[])dataOut));

                string proveedores = (string)kactus.AS_GetProviderNames();
                Console.WriteLine("Proveedores: " + proveedores);

                // Provider names arrive joined by commas, so this takes the text before the first
                // comma, or the whole string when there is only one provider.
                string proveedor = proveedores.Split(',')[0];
                int registros;
                object parametros = DBNull.Value;
                object ownerData = null;
                // A Count of -1 asks for every row, and registros receives how many rows came
                // back.
                object filas = kactus.AS_GetRecords(proveedor, -1, out registros, 0, null, ref parametros, ref ownerData);
                Console.WriteLine(proveedor + " (" + registros + " registros):");
                Console.WriteLine(filas);

                Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());
            }
            return 0;
        }
    }
}

/*
 * Picks one of two ways to call the Service from the command line. "run" hands the whole request
 * file to Run and prints its answer. "legacy" fills the parameters one setter at a time, loads the
 * data file, and only then adds the documents and calls DoService.
 */
using System;
using System.IO;
using System.Linq;
using PasarelaSigno;

namespace PasarelaSignoExample
{
    /// <summary>
    /// Does a COM client's part: creates the Service, as CreateObject would, and calls it through
    /// IPasarelaSigno the two ways callers do.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            IPasarelaSigno service = new Service();

            if (args.Length == 2 && args[0] == "run")
            {
                Console.WriteLine(service.Run(File.ReadAllText(args[1])));
                return 0;
            }

            // Every argument after the tenth is a document path, so exactly ten arguments gives
            // SetDocumentos an empty array.
            if (args.Length >= 10 && args[0] == "legacy")
            {
                service.SetEmisor(args[1]);
                service.SetIdServicio(args[2]);
                service.SetAplicacion(args[3]);
                service.SetVersionAplicacion(args[4]);
                service.SetProveedor(args[5]);
                service.SetCodigoNotario(args[6]);
                service.SetLogFile(args[7]);
                service.SetLogLevel(args[8]);
                string code = service.SetXmlFile(args[9]);
                // On any code other than "0", DoService is skipped, but the code and
                // GetXmlResponse are still printed and the exit code stays 0.
                if (code == "0")
                {
                    service.SetDocumentos(args.Skip(10).ToArray());
                    code = service.DoService();
                }
                Console.WriteLine(code);
                Console.WriteLine(service.GetXmlResponse());
                return 0;
            }

            Console.Error.WriteLine("usage: PasarelaSignoExample.exe run REQUEST.xml");
            Console.Error.WriteLine("       PasarelaSignoExample.exe legacy ISSUER SERVICE APPLICATION VERSION PROVIDER CUV LOGFILE LOGLEVEL DATA.xml [DOCUMENT...]");
            return 2;
        }
    }
}

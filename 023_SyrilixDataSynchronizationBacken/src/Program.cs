/*
 * Entry point that picks between two hosts. With a -console argument, matched case-insensitively,
 * it starts the same Web API in-process and waits on the keyboard. Otherwise it hands a
 * BackendService to the service control manager.
 */
using System;
using System.Configuration;
using System.Linq;
using System.ServiceProcess;
using Microsoft.Owin.Hosting;
using Syrilix.Data.Synchronization.Api.Server;

namespace Syrilix.Data.Synchronization.BackendService {
    public static class Program {
        static void Main(string[] args) {
            // In case of the "-console" command line argument: start WebAPI and wait for X. Useful for debugging.
            if (args.Contains("-console", StringComparer.CurrentCultureIgnoreCase)) {
                var apiUrl = ConfigurationManager.AppSettings["WebApiUrl"];
                try {
                    WebApp.Start<Startup>(url: apiUrl);
                    Console.WriteLine("Api-Host is running on {0}. Press 'x' to stop.", apiUrl);
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                }

                // Seeded with a space so the loop reads at least one key. Lowercasing lets both
                // 'x' and 'X' end it, and the wait runs even if the host failed to start.
                char keyChar = ' ';
                while (keyChar.ToString().ToLower() != "x") {
                    keyChar = Console.ReadKey().KeyChar;
                }
            } else {
                ServiceBase.Run(new BackendService());
            }
        }
    }
}

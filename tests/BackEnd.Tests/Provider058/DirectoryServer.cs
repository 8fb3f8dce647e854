using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BackEnd.Tests.Provider058
{
    /// <summary>
    /// A local OpenLDAP server (slapd) for the directory tests: a small schema and the given entries under
    /// o=example, in a temporary folder, on a free localhost port; LDAP v2 binds are allowed, as the provider
    /// binds with v2 unless told otherwise. Stopped and removed on Dispose.
    /// </summary>
    public sealed class DirectoryServer : IDisposable
    {
        public const string Suffix = "o=example";
        public const string Admin = "cn=admin,o=example";
        public const string Password = "secret";

        private const string Schema =
            "attributetype ( 2.5.4.4 NAME ( 'sn' 'surname' ) SUP name )\n" +
            "attributetype ( 2.5.4.10 NAME ( 'o' 'organizationName' ) SUP name )\n" +
            "attributetype ( 2.5.4.11 NAME ( 'ou' 'organizationalUnitName' ) SUP name )\n" +
            "attributetype ( 2.5.4.20 NAME 'telephoneNumber' EQUALITY telephoneNumberMatch SUBSTR telephoneNumberSubstringsMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.50{32} )\n" +
            "attributetype ( 1.3.6.1.4.1.99999.58.1 NAME 'rank' EQUALITY integerMatch ORDERING integerOrderingMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.27 )\n" +
            "attributetype ( 1.3.6.1.4.1.99999.58.2 NAME 'active' EQUALITY booleanMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.7 )\n" +
            "objectclass ( 2.5.6.4 NAME 'organization' SUP top STRUCTURAL MUST o MAY description )\n" +
            "objectclass ( 2.5.6.5 NAME 'organizationalUnit' SUP top STRUCTURAL MUST ou MAY description )\n" +
            "objectclass ( 2.5.6.6 NAME 'person' DESC 'A person' SUP top STRUCTURAL MUST ( sn $ cn ) MAY ( telephoneNumber $ description $ rank $ active ) )\n";

        private readonly string folder;
        private readonly Process process;

        public int Port { get; private set; }

        public DirectoryServer(string entries)
        {
            folder = Path.Combine(Path.GetTempPath(), "slapd058-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            string config = Path.Combine(folder, "slapd.conf");
            File.WriteAllText(config, Schema +
                "moduleload back_mdb\n" +
                "pidfile " + Path.Combine(folder, "slapd.pid") + "\n" +
                "allow bind_v2\n" +
                "database mdb\n" +
                "maxsize 10485760\n" +
                "suffix \"" + Suffix + "\"\n" +
                "rootdn \"" + Admin + "\"\n" +
                "rootpw " + Password + "\n" +
                "directory " + Path.Combine(folder, "data") + "\n");
            string ldif = Path.Combine(folder, "data.ldif");
            File.WriteAllText(ldif, "dn: " + Suffix + "\nobjectClass: organization\no: example\n\n" + entries);
            Run("slapadd", "-f " + config + " -l " + ldif);

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            process = Process.Start(new ProcessStartInfo("slapd", "-f " + config + " -h ldap://localhost:" + Port + "/ -d 0")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("localhost", Port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("slapd did not start: " + process.StandardError.ReadToEnd());
        }

        private static void Run(string program, string arguments)
        {
            using (Process run = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string error = run.StandardError.ReadToEnd();
                run.WaitForExit();
                if (run.ExitCode != 0)
                {
                    throw new InvalidOperationException(program + " failed: " + error);
                }
            }
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
            }
            finally
            {
                process.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}

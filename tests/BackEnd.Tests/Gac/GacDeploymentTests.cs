/*
 * Runs the GacDeployment.exe found beside the test assembly inside the current app domain and
 * captures what it prints. The tests cover an unknown command, an install of a missing assembly
 * and an uninstall of an assembly that is not cached.
 */
using System;
using System.IO;
using Xunit;

namespace BackEnd.Tests.Gac
{
    public class GacDeploymentTests
    {
        /// <summary>
        /// Console.Out is swapped for a StringWriter around ExecuteAssembly and restored in
        /// finally, so a run that throws still hands the test host its console back.
        /// </summary>
        private static string Run(params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GacDeployment.exe");
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                AppDomain.CurrentDomain.ExecuteAssembly(exe, args);
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        [Fact]
        public void UnknownCommandIsNamed()
        {
            Assert.Equal("Command publish is unknown" + Environment.NewLine, Run("publish", "folder", "Some.dll"));
        }

        [Fact]
        public void InstallReportsTheFrameworkErrorInsteadOfSuccess()
        {
            // Mono's System.EnterpriseServices does not carry out Publish: the program writes the error message.
            var output = Run("install", Path.GetTempPath(), "Missing.dll");
            Assert.DoesNotContain("successfully added", output);
            // The error text is written without a line ending, unlike the unknown-command message
            // above.
            Assert.False(output.EndsWith(Environment.NewLine));
        }

        [Fact]
        public void UninstallOfAnAssemblyThatIsNotCachedReportsAnError()
        {
            var output = Run("uninstall", Path.GetTempPath(), "NotInTheCache.dll");
            Assert.DoesNotContain("successfully removed", output);
            Assert.NotEqual(string.Empty, output);
        }
    }
}

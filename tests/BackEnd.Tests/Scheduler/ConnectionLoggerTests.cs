/*
 * Hosts the back end's REST API in-process under OWIN on a free local address. It points the
 * client SynchronizationManager at that address by setting its private static _system field to a
 * SynchronizationSystem built without its constructor, and then drives a ConnectionLogger by hand.
 * Entries are written to a connection's log by setting Logger.ThreadContextIdentifier to the
 * connection's name. Echoes are kept apart by running each Update under a separate echo
 * identifier, which the LogListener filters on. The finally block restores the logging level and
 * clears the static field, so later tests do not see this system.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using BackEnd.Tests.Api;
using Microsoft.Owin.Hosting;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.Scheduler;
using Syrilix.Diagnostics;
using Xunit;
using ClientManager = Syrilix.Data.Synchronization.System.Client.SynchronizationManager;
using ClientSystem = Syrilix.Data.Synchronization.System.Client.SynchronizationSystem;

namespace BackEnd.Tests.Scheduler
{
    /// <summary>
    /// The scheduler's echo of a connection's log (`-execute`), through the API client against the back end's REST API.
    /// </summary>
    [Collection("Api")]
    public class ConnectionLoggerTests
    {
        public ConnectionLoggerTests(ApiFixture fixture)
        {
        }

        [Fact]
        public void EachEntryOfTheConnectionsLogIsEchoedOnceInOrder()
        {
            var url = ApiFixture.FreeLocalUrl();
            var managerField = typeof(ClientManager).GetField("_system", BindingFlags.NonPublic | BindingFlags.Static);
            var level = Logger.MinLoggingLevel;
            var connection = "Echo " + Guid.NewGuid().ToString("N");
            var echo = "Echoed " + connection;
            using (WebApp.Start<ApiTestStartup>(url))
            {
                // The constructor never runs, and the only field set is _client, a
                // SynchronousClient on the address without its trailing slash with a 30-second
                // timeout.
                var system = (ClientSystem)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ClientSystem));
                typeof(ClientSystem).GetField("_client", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(system, new SynchronousClient(url.TrimEnd('/'), 0, 0, TimeSpan.FromSeconds(30)));
                managerField.SetValue(null, system);
                try
                {
                    Logger.MinLoggingLevel = LoggingLevel.Info;
                    var echoed = new LogListener(x => x.Context == echo);
                    ClientManager.CurrentSystem.CreateConnection(connection);
                    ClientManager.CurrentSystem.GetLog(connection, null).ToList();   // the back end starts the connection's log
                    WriteToConnectionLog(connection, "before");   // an entry of an earlier run, which is not echoed
                    // The short pauses keep the earlier entry, the logger's start and the new
                    // entries apart in time.
                    Thread.Sleep(50);
                    var logger = new ConnectionLogger(connection);
                    Thread.Sleep(50);

                    // Entries written within the same second, read back between them, as a run's log is polled.
                    WriteToConnectionLog(connection, "first", "second");
                    Echo(logger, echo);
                    WriteToConnectionLog(connection, "third");
                    Echo(logger, echo);
                    // The second Update finds no new entries and must echo nothing, so each of the
                    // three entries appears exactly once.
                    Echo(logger, echo);

                    Assert.Equal(new[] { "first", "second", "third" }, echoed.Entries.Select(x => x.Message).ToArray());
                    echoed.Dispose();
                }
                finally
                {
                    Logger.MinLoggingLevel = level;
                    managerField.SetValue(null, null);
                }
            }
        }

        private static void WriteToConnectionLog(string connection, params string[] messages)
        {
            // The identifier is shared by all later log writes on this thread, so it is reset to
            // null after writing; otherwise those writes would also land in the connection's log.
            Logger.ThreadContextIdentifier = connection;
            foreach (var message in messages)
            {
                Logger.Write(LoggingLevel.Info, message);
            }
            Logger.ThreadContextIdentifier = null;
        }

        private static void Echo(ConnectionLogger logger, string echo)
        {
            // Update runs under the echo identifier, so the listener's Context filter picks out
            // exactly the echoed entries and nothing else.
            Logger.ThreadContextIdentifier = echo;
            logger.Update();
            Logger.ThreadContextIdentifier = null;
        }
    }
}

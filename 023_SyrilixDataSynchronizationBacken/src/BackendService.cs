/*
 * Hosts an OWIN Web API inside a Windows service. OnStart sets the TLS protocols and global error
 * handling, then starts the listener at the configured WebApiUrl and keeps the returned host.
 * OnStop aborts running synchronizations and then disposes that host. Startup exceptions are
 * passed to ServiceUtility rather than escaping OnStart.
 */
using System;
using System.Configuration;
using System.ServiceProcess;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Api.Server;
using Syrilix.Data.Synchronization.MainSystem;
using Syrilix.Data.Synchronization.System.Common;
using Microsoft.Owin.Hosting;
using ComponentModel = System.ComponentModel;

namespace Syrilix.Data.Synchronization.BackendService {
    public class BackendService : ServiceBase {
        /// <summary>
        /// Host handle returned by WebApp.Start. It stays null if OnStart throws before the
        /// assignment, which is why OnStop disposes it with a null-conditional call.
        /// </summary>
        IDisposable _runningServerInstance;
        ComponentModel.IComponent components;


        public BackendService() {
            InitializeComponent();
        }


        protected override void OnStart(string[] args) {
            try {
                // Patch .NET framework to use current TLS protocols.
                ServicePointManagerUtility.InitializeSecurityProtocol();

                // Catches unhandled exceptions.
                ServiceUtility.InitializeGlobalErrorHandling();

                // Configure and start our HTTP listener.
                var apiUrl = ConfigurationManager.AppSettings["WebApiUrl"];
                _runningServerInstance = WebApp.Start<Startup>(url: apiUrl);
            } catch (Exception e) {
                // A failure anywhere in the try block ends up here, including one in the TLS or
                // error-handling setup, so the listener is never started in that case.
                ServiceUtility.HandleInitializationError(e);
            }
        }
        protected override void OnStop() {
            SynchronizationManager.CurrentSystem.AbortAllSynchronizations();
            _runningServerInstance?.Dispose();
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent() {
            components = new ComponentModel.Component();
            ServiceName = "Syrilix Cloud Connector Backend";
        }
    }
}

/*
 * Reconnects through a ChannelConnection built from the request, applying an encrypted connection
 * string from the request's "conn" value when one is given. It then reads the server's
 * QBFileStatus property, stores it in the request as "qbfilestatus" and saves the request.
 * Connection errors are recognised by text in the exception message and turned into provider
 * errors with advice; any other error is wrapped in a ProviderException.
 */
using System;
using EvdeFen.Data;
using EvdeFen.Interop;
using EvdeFen.Interop.Reckon;

namespace EvdeFen.Interop.Reckon {
    /// <summary>
    /// Re-establishes the connection to Reckon and reports the company file status.
    /// </summary>
    internal class QBReconnect : Command, IStoredProcedure {

        public void Execute(Request request) {
            ChannelConnection connection = new ChannelConnection(request);
			string encryptedConnectionString;
			try {
                encryptedConnectionString = request.Get("conn");
				bool hasEncryptedConnectionString = !Utilities.IsNullOrEmpty(encryptedConnectionString);
                // Only a non-empty "conn" value is applied; otherwise no connection string is set
                // here.
                if (hasEncryptedConnectionString) { 
					connection.SetEncryptedConnectionString(encryptedConnectionString);
				}

				string qbfilestatus = connection.GetServerProperty("QBFileStatus");
				bool hasQbFileStatus = !Utilities.IsNullOrEmpty(qbfilestatus);
				// An empty or missing status becomes "-1", so the saved "qbfilestatus" is never
				// empty.
				if (!hasQbFileStatus) {
                    qbfilestatus = "-1";
				}
                request.Set("qbfilestatus", qbfilestatus);
                request.Save();
            }
            catch (Exception ex) {
                string message = ex.Message;
                // Each check accepts two message wordings for the same failure. The checks run in
                // order (timeout, refused, authorization), so the first match decides the message,
                // and a message matching none falls through to the generic wrapper.
                bool connectionTimedOut = message.IndexOf("Connection timed out: connect") >= 0 ||
                        message.IndexOf("Connection failed: A connection attempt failed because " +
                                "the connected party did not properly respond after a period of time") >= 0;
				if (connectionTimedOut) {
					throw ProviderErrors.Create("500", "Could not connect to the remote machine. Please check the specified URL, the firewall configuration, and the remote machine.");
				}
				bool connectionRefused = message.IndexOf("Connection refused: connect") >= 0 ||
					message.IndexOf("Connection failed: No connection could be made because the target " +
							"machine actively refused it") >= 0;
				if (connectionRefused) { 
					throw ProviderErrors.Create("500", "Could not connect to the Remote Connector. Please make sure the Remote Connector is configured and running, " +
							"and the connection string is correct.");
                }
				bool authorizationFailed = message.IndexOf("401 Authorization Required") >= 0;
				if (authorizationFailed) {
					throw ProviderErrors.Create("500", "Authorization failed. Please specify the correct User and Password.");
				}

				throw new ProviderException(ex);
			}
			finally {
                // Runs on success and on every error path; the connection is disposed only when
                // GetOpenCount returns zero.
                bool connectionOpened = connection.GetOpenCount() != 0;
				if (!connectionOpened) {
					connection.Dispose();
				}
			}
        }

		public string GetSchema() {
			string selfPath = "";
			return selfPath;
		}
    }
}

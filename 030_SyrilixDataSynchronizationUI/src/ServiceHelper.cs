/*
 * Controls Windows services. The scheduler's start mode is read and changed through WMI's
 * Win32_Service object, and services are started, stopped and queried through ServiceController.
 * The backend service's registry ImagePath is rewritten to switch between its 32-bit and 64-bit
 * executables, and the service is restarted so the new path takes effect.
 */
using System;
using System.Configuration;
using System.Management;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.UI
{
	public static class ServiceHelper
	{
		private const string SERVICES_PATH = "Win32_Service.Name='{0}'";

		private const string SCHEDULING_SERVICE_NAME = "Layer2CloudConnectorScheduler";

		private const string BACKEND_SERVICE_REGISTRY_PATH = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Layer2CloudConnectorBackendService";
		private const string BACKEND_SERVICE_REGISTRY_KEY = "ImagePath";

		public static StartMode GetSchedulingServiceStartMode()
		{
			// Manual is returned whenever the WMI read or the parse fails.
			StartMode result = StartMode.Manual;
			using(ManagementObject target = new ManagementObject(new ManagementPath(string.Format(SERVICES_PATH, SCHEDULING_SERVICE_NAME))))
			{
				try
				{
					string startMode = target.Properties["StartMode"].Value.ToString().Trim();
					// WMI reports automatic start as "Auto", which is renamed so the
					// case-insensitive Enum.Parse can match an Automatic member.
					if (startMode.ToLower() == "auto")
					{
						startMode = "Automatic";
					}
					result = (StartMode)Enum.Parse(typeof(StartMode), startMode, true);
				}
				catch (Exception ex)
				{
					Logger.Write(LoggingLevel.Error, "Service startmode error. " + ex.Message);
				}
			}

			return result;
		}

		public static void ChangeSchedulingServiceStartMode(StartMode startMode)
		{
			using(ManagementObject target = new ManagementObject(new ManagementPath(string.Format(SERVICES_PATH, SCHEDULING_SERVICE_NAME))))
			{
				ManagementBaseObject inParams = target.GetMethodParameters("ChangeStartMode");
				// The enum name is passed as the WMI StartMode string, so the names must match
				// values ChangeStartMode accepts.
				inParams["StartMode"] = startMode.ToString();
				target.InvokeMethod("ChangeStartMode", inParams, null);
			}
		}

		public static void StartService(string serviceName, int timeoutMilliseconds)
		{
			using(ServiceController service = new ServiceController(serviceName))
			{
				TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

				service.Start();
				// WaitForStatus throws a timeout exception to the caller if the service does not
				// reach the state in time; StopService behaves the same way for Stopped.
				service.WaitForStatus(ServiceControllerStatus.Running, timeout);
			}
		}

		public static void StopService(string serviceName, int timeoutMilliseconds)
		{
			using(ServiceController service = new ServiceController(serviceName)) {
				TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

				service.Stop();
				service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
			}
		}

		/// <summary>
		/// Get the service state (running, stopped, etc.) given its name
		/// </summary>
		/// <param name="serviceName">The name of the service whose status you wish to check</param>
		public static string GetServiceState(string serviceName)
		{
			using(ServiceController service = new ServiceController(serviceName))
			{
				try
				{
					// Reading Status throws for a service that does not exist, which is reported
					// as "Not installed"; otherwise the enum name such as "Running" or "Stopped"
					// is returned.
					ServiceControllerStatus temp = service.Status;
					return temp.ToString();
				}
				catch (Exception)
				{
					return "Not installed";
				}
			}
		}

		public static void SetBackendServiceRunMode(string serviceName, bool backendServiceRunMode32, int timeoutMilliseconds)
		{
			string imagePath = GetBackendServiceImagePath();

			// The stored path ends with a closing quote, hence the quote in the suffix check.
			// Switching to 32-bit rewrites the registry first, then restarts the service so it
			// loads the new executable. If the path already names the requested executable,
			// neither branch runs.
			if(backendServiceRunMode32 && ! imagePath.EndsWith(@".BackendService32.exe""")) {
				Microsoft.Win32.Registry.SetValue(BACKEND_SERVICE_REGISTRY_PATH, BACKEND_SERVICE_REGISTRY_KEY, imagePath.Replace(".BackendService.exe", ".BackendService32.exe"));
				if(GetServiceState(serviceName) != ServiceControllerStatus.Stopped.ToString()) {
					StopService(serviceName, timeoutMilliseconds);
				}
				StartService(serviceName, timeoutMilliseconds);
			}

			// Switching back stops the service before rewriting the path, then starts it with the
			// .BackendService.exe executable.
			if(! backendServiceRunMode32 && imagePath.EndsWith(@".BackendService32.exe""")) {
				if(GetServiceState(serviceName) != ServiceControllerStatus.Stopped.ToString()) {
					StopService(serviceName, timeoutMilliseconds);
				}
				Microsoft.Win32.Registry.SetValue(BACKEND_SERVICE_REGISTRY_PATH, BACKEND_SERVICE_REGISTRY_KEY, imagePath.Replace(".BackendService32.exe", ".BackendService.exe"));
				StartService(serviceName, timeoutMilliseconds);
			}
		}

		public static int GetBackendServiceRunMode()
		{
			// Only a path ending in BackendService.exe followed by a quote counts as 64; the
			// 32-bit name and any other value give 32.
			return GetBackendServiceImagePath().EndsWith("BackendService.exe\"") ? 64 : 32;
		}

		private static string GetBackendServiceImagePath()
		{
			// The "unknown" fallback marks a missing value and becomes a
			// ConfigurationErrorsException below.
			string imagePath = RegistryUtility.ReadValue(BACKEND_SERVICE_REGISTRY_PATH + @"\" + BACKEND_SERVICE_REGISTRY_KEY, "unknown");

			if(imagePath == "unknown") {
				throw new ConfigurationErrorsException("Backend Service is not installed properly. Please uninstall and re-install the product.");
			}

			return imagePath;
		}
	}
}

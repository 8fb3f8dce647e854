/*
 * Holds one scale factor shared across the process, starting at 8.4.
 */
namespace HubSpotConnector {
	internal class ScaleSettings {
		/// <summary>
		/// Neither const nor readonly, so any caller can reassign it at runtime.
		/// </summary>
		public static double Factor = 8.4;
	}

}

/*
 * Records a stop request in a volatile flag; only Stop writes it, setting true.
 */
using HubSpotConnector;

namespace HubSpotConnector
{
	internal class StopSignal
	{
		public void Stop()
		{
			this.stopRequested = true;
		}

		private volatile bool stopRequested = false;
	}
}

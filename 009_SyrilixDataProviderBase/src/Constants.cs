namespace Syrilix.Data.ProviderBase
{
	/// <summary>
	/// Defines general constants for Syrilix providers.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Constant defining the number of items during synchronization when no restrictions for 
		/// synchronization is given.
		/// </summary>
		public const int UnrestrictedSynchronizationItemCount = -1;
	}
}

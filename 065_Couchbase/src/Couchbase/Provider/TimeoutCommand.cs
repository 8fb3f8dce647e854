/*
 * Initializes from the connection, sets the Timeout setting to "5", then runs a PoolsInfoCommand
 * through the connection with those settings.
 */
namespace Couchbase.Provider
{
	internal class TimeoutCommand : CouchbaseContext, IResultHandler
	{
		public string GetPrefix()
		{
			string prefix = "";
			return prefix;
		}
		
		public void ExecuteWithTimeout(QueryConnection connection)
		{
			Initialize(connection);
			Settings.Rf("Timeout", "5");
			connection.Tu(new PoolsInfoCommand(), Settings);
		}
	} 

}

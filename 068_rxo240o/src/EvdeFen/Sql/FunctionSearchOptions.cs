/*
 * Codes 0 to 2 that choose automatic, client-side or server-side function search.
 */
namespace EvdeFen.Sql {
	public class FunctionSearchOptions {
		public const int SEARCH_OPTION_AUTO = 0;
		public const int SEARCH_OPTION_CLIENT = 1;
		public const int SEARCH_OPTION_SERVER = 2;
	}
}

/*
 * Integer codes that tell imported keys (1) from exported keys (2).
 */
namespace EvdeFen.Sql {
	public class ForeignKeyTypes {
		public const int IMPORT_KEY = 1;
		public const int EXPORT_KEY = 2;
	}
}

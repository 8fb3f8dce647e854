/*
 * Shared numeric codes for JsonNodeBase: node kinds 100 to 102 with 103 as an exclusive limit, and
 * value kinds 0 to 6, where 5 is rejected by the setters.
 */
namespace ActiveDirectoryProvider.Settings {
internal class JsonTypeCodes
{
	public		 JsonTypeCodes  ()
	{
	}
	public static int RowKind = 100;
	public static int ObjectKind = 101;
	public static int ArrayKind = 102;
	public static int ValueLimitKind = 103;
	public static int NoneKind = 0;
	public static int StringKind = 1;
	public static int NumberKind = 2;
	public static int LowerCaseKind = 3;
	public static int NullKind = 4;
	public static int InvalidKind = 5;
	public static int MaxKind = 6;
}
}

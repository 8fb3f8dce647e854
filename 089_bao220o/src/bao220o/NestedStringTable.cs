/*
 * Pairs per-instance string entries with one static, class-wide table of string-keyed maps.
 */
using bao220o;

namespace bao220o {
internal partial class NestedStringTable
{
	private static TypedMap<string, TypedMap<string, string>> sharedTables;
	
	private TypedMap<string, string> entries = new TypedMap<string, string>();
	
	/// <summary>
	/// Private, so only this class's own code can create instances.
	/// </summary>
	private NestedStringTable()
	{
	}
}

}

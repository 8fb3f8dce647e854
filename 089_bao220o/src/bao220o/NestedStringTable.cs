/*
 * Keeps per-instance string entries beside a static table shared across instances.
 */
using bao220o;

namespace bao220o {
internal partial class NestedStringTable
{
	private static JZM<string, JZM<string, string>> sharedTables;
	
	private JZM<string, string> entries = new JZM<string, string>();
	
	/// <summary>
	/// Private, so only this class's own code creates instances.
	/// </summary>
	private NestedStringTable()
	{
	}
}

}

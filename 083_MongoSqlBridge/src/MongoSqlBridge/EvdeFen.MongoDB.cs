/*
 * Renders an item as text through an ItemFormatter, using the item's depth.
 */
namespace MongoSqlBridge {
	internal class NestedItem : ItemBase {
		/// <summary>
		/// Starts at one; each ToString call passes the current value.
		/// </summary>
		internal int Depth = 1;
		internal NestedItem() {
		}
		public override global::System.String ToString() {
			ItemFormatter formatter = new ItemFormatter(this, Depth);
			global::System.String text = formatter.ToString();
			return text;
		}
	}
}

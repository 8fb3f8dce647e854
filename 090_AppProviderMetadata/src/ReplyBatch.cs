/*
 * Holds parallel key and value arrays and walks them like an enumerator. index starts at -1, so
 * MoveNext must return true before CurrentKey or CurrentValue is read.
 */
namespace App.ProviderMetadata
{
	internal sealed class ReplyBatch : RedisCommandException
	{
		private ItemList<string[]> values;

		private ItemList<string[]> keys;

		private int index;

		public ReplyBatch()
			: base("", "")
		{
			index = -1;
			keys = new ItemList<string[]>();
			values = new ItemList<string[]>();
		}

		public void Add(string[] key, string[] value)
		{
			keys.Add(key);
			values.Add(value);
		}

		public bool MoveNext()
		{
			index++;
			return index < keys.kC();
		}

		public string[] CurrentKey()
		{
			return keys.jj(index);
		}

		public string[] CurrentValue()
		{
			return values.jj(index);
		}
	}
}

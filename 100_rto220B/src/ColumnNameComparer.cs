using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace rto220B
{
	/// <summary>
	/// Orders NamedValueItem entries by their "ColumnName" value and supplies that value as each entry's key.
	/// </summary>
	internal class ColumnNameComparer : KeyedComparer<NamedValueItem>
	{
		public override int hI(NamedValueItem left, NamedValueItem right)
		{
			int result;
			if (left != null && right != null)
			{
				string[] array = new string[]
				{
					"ColumnName"
				};
				int num = 0;
				try
				{
					for (int i = 0; i < array.Length; i++)
					{
						string value = left.WA(array[i]);
						string value2 = right.WA(array[i]);
						// string.Compare uses the current culture, and null sorts before any
						// non-null string, so ties fall through.
						num = string.Compare(value, value2);
						if (num != 0)
						{
							break;
						}
					}
				}
				catch (ProviderException)
				{
				}
				// A ProviderException thrown mid-loop keeps the last comparison result, which is zero on the
				// first key.
				result = num;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		protected internal override string tB(NamedValueItem item)
		{
			string result;
			try
			{
				result = item.WA("ColumnName");
			}
			catch (ProviderException)
			{
				// Entries whose lookup throws ProviderException key as an empty string, so they group together.
				result = "";
			}
			return result;
		}
	}
}

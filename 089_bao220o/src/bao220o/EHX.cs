/*
 * Pushes a new entry holding two integers and an owner onto the array t, calling kb instead once
 * index k reaches 100.
 */
using System.Windows.Forms;

namespace bao220o
{
	internal partial class EHX
	{
		private static void PushEntry(EHX.aq stack, int first, int second, EHX.zx owner)
		{
			EHX.ag entry = new EHX.ag();
			stack.k++;
			// Because k is incremented before this check, this method only writes slots 1 through
			// 99, never slot 0.
			bool flag = stack.k >= 100;
			if (flag)
			{
				EHX.kb(stack, owner);
			}
			else
			{
				stack.t[stack.k] = entry;
				entry.d = first;
				entry.m = second;
				entry.g = owner;
			}
		}
	}
}

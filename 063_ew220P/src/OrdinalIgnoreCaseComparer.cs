/*
 * Orders strings by ordinal code point, ignoring case; CloudantHelpers.l sorts column names with
 * it.
 */
using System;
using System.Collections;

namespace ew220P
{
	internal sealed class OrdinalIgnoreCaseComparer : IComparer
	{
		public int Compare(Object a, Object b) {
			return String.Compare((string) a, (string) b, StringComparison.OrdinalIgnoreCase);
		}
	}
}

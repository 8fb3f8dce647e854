using System;

namespace rxo240o {
	/// <summary>
	/// Array helpers: r(source, sourceIndex, target, targetIndex, length) copies a run of items between arrays.
	/// </summary>
	internal static class ArrayHelpers {
		public static void r(Array source, int sourceIndex, Array target, int targetIndex, int length) {
			Array.Copy(source, sourceIndex, target, targetIndex, length);
		}
	}
}

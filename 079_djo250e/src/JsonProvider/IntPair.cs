/*
 * Groups two mutable integers as public fields; both stay zero until assigned.
 */
using System;
namespace JsonProvider
{
	sealed class IntPair
	{
		public Int32 First;
		public Int32 Second;
	}
}

/*
 * Row id used when no key is defined: it holds no key values and always formats as "Undefined".
 */
using System;
using Syrilix.Data.Interfaces;

namespace Syrilix.Data
{
	internal class UndefinedId : IDataRowId
	{
		public object[] ToArray ()
		{
			return new object[0];
		}

		public string ToString (string format, IFormatProvider formatProvider)
		{
			return "Undefined";
		}

		public override string ToString ()
		{
			return "Undefined";
		}
	}
}

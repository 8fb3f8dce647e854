/*
 * Pairs an object value with an OperationRank in the public fields L and X.
 */
using System.Xml.XPath;
using Microsoft.VisualBasic.CompilerServices;

using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;
using EvdeFen.Objects;

namespace eg220J
{
	internal class UnsupportedCriterion
	{
		public UnsupportedCriterion(object value, OperationRank rank)
		{
			this.L = value;
			this.X = rank;
		}

		public object L;

		public OperationRank X;
	}
}

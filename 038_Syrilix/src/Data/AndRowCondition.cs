/*
 * Combines two non-null row conditions so that a DataRow passes only when both of them are
 * satisfied.
 */
using System.Data;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class AndRowCondition : IRowCondition
	{
		private readonly IRowCondition _firstInnerCondition;
		private readonly IRowCondition _secondInnerCondition;

		public AndRowCondition(
			IRowCondition firstInnerCondition,
			IRowCondition secondInnerCondition)
		{
			ErrorHandling.CheckForNull("firstInnerCondition", firstInnerCondition);
			ErrorHandling.CheckForNull("secondInnerCondition", secondInnerCondition);

			_firstInnerCondition = firstInnerCondition;
			_secondInnerCondition = secondInnerCondition;
		}

		public bool IsSatisfied(DataRow row)
		{
			// The second condition runs only for rows that the first one accepts.
			if (!_firstInnerCondition.IsSatisfied(row))
			{
				return false;
			}

			return _secondInnerCondition.IsSatisfied(row);
		}
	}
}

/*
 * Carries the name of a property that could not be found; Message is built from that name instead
 * of being passed to the base constructor.
 */
using System;

namespace Syrilix.OData
{
	[Serializable]
	internal class MissingPropertyException : Exception
	{
		public string PropertyName { get; private set; }

		public MissingPropertyException(string propertyName)
		{
			PropertyName = propertyName;
		}

		#region Overrides of Exception

		public override string Message => string.Format("The property '{0}' could not be found!", PropertyName);

		#endregion
	}
}

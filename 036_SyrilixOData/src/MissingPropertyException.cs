/*
 * Exception holding the missing property's name; Message is built from that name instead of being
 * passed to the base constructor.
 */
using System;

namespace Syrilix.OData
{
	[Serializable]
	internal class MissingPropertyException : Exception
	{
		public MissingPropertyException(string propertyName)
		{
			PropertyName = propertyName;
		}

		public override string Message
		{
			get { return string.Format("The property '{0}' could not be found!", PropertyName); }
		}

		public string PropertyName { get; private set; }
	}
}

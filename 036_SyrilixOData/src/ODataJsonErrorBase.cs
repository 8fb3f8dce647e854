/*
 * Common error shape: a code plus accessors for the message, original type and stack trace.
 */
namespace Syrilix.OData
{
	public abstract class ODataJsonErrorBase
	{
		public string Code
		{
			get;
			set;
		}

		public abstract string GetFullMessage();

		public abstract string GetOriginalStackTrace();

		public abstract string GetOriginalType();
	}
}

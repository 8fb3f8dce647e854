/*
 * Error shape whose message is an object with a language and a text. The full message is that
 * text, while the original type and stack trace are always empty.
 */
namespace Syrilix.OData
{
	public class ODataJsonErrorV2 : ODataJsonErrorBase
	{
		public ODataErrorMessage Message
		{
			get;
			set;
		}

		public override string GetFullMessage()
		{
			return Message.Value;
		}

		public override string GetOriginalStackTrace()
		{
			return string.Empty;
		}

		public override string GetOriginalType()
		{
			return string.Empty;
		}
	}

	public class ODataErrorMessage
	{
		public string Lang
		{
			get;
			set;
		}

		public string Value
		{
			get;
			set;
		}
	}
}

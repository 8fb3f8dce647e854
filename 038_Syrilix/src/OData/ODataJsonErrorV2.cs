/*
 * Error shape whose full message is the Value of its Message object; it holds no original stack
 * trace or type, so both come back empty.
 */
namespace Syrilix.OData
{
	internal class ODataJsonErrorV2 : ODataJsonErrorBase
	{
		public ODataErrorMessage Message { get; set; }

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

	internal class ODataErrorMessage
	{
		public string Lang { get; set; }
		public string Value { get; set; }
	}
}

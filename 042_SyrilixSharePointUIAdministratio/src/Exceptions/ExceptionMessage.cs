/*
 * Turns an exception's message into user-facing text. The whole raw message is looked up in a
 * fixed table of known messages, each mapped to a resource key. When a match resolves to non-empty
 * resource text, that text is put in front of the original message. Unmatched messages are
 * returned unchanged.
 */
using System;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	public class ExceptionMessage
	{
		public static string GetUserFriendly(Exception exception)
		{
			var rawMessage = exception.Message;

			// A new table is built on every call, so no state is kept between calls.
			var mt = new MessageTrigger();
			var resourceName = mt.GetUserFriendlyFromResource(rawMessage);

			// Example: an unknown message gives an empty name and comes back as is; a known one
			// comes back as "<resource text> - Original message: <raw message>".
			return string.IsNullOrEmpty(resourceName) ? rawMessage : resourceName + " - Original message: " + rawMessage;
		}

	}

	/// <summary>
	/// Keys are complete exception messages and values are resource keys. Several differently
	/// worded messages share one resource key.
	/// </summary>
	internal class MessageTrigger : System.Collections.Generic.Dictionary<string, string>
	{
		public MessageTrigger()
		{
			Add("Could not load file or assembly 'Syrilix.License.Interfaces, Version=1.12.1.0, Culture=neutral, PublicKeyToken=5aa2b7e0fd8b40f5' or one of its dependencies. The system cannot find the file specified.", "ufm_001");
			Add("The request failed with HTTP status 404: Not Found.", "ufm_002");
			Add("Index and count must refer to a location within the string. Parameter name: count", "ufm_003");
			Add("Object reference not set to an instance of an object", "ufm_004");
			Add("The security database on the server does not have a computer account for this workstation trust relationship", "ufm_005");
			Add("These columns don't currently have unique values.", "ufm_006");
			Add("List update failed. (L2) Unable to associate PrimaryKey to raw DataTable!", "ufm_006");
			Add("(L2) Unable to associate PrimaryKey to raw DataTable!", "ufm_006");
			Add("The message could not be dispatched because the service at the endpoint address 'net.pipe://localhost/s4u/022694f3-9fbd-422b-b4b2-312e25dae2a2' is unavailable for the protocol of the address.", "ufm_007");
			Add("Impersonation failed. Message: The message could not be dispatched because the service at the endpoint address 'net.pipe://localhost/s4u/022694f3-9fbd-422b-b4b2-312e25dae2a2' is unavailable for the protocol of the address.", "ufm_007");
			Add("0x80070002", "ufm_008");
			Add("<nativehr>0x80070002</nativehr><nativestack></nativestack>", "ufm_008");
			Add("authentication handler for a cached sequence of retrying anonymous", "ufm_009");
			Add("connection was not closed. The connection's current state is open", "ufm_010");
		}

		public string GetUserFriendlyFromResource(string message)
		{
			// The match is on the whole message, exact and case-sensitive, so a message that
			// merely contains a key, or differs in punctuation, finds nothing and yields an empty
			// string.
			return ContainsKey(message) ? Helpers.GetResource(this[message]) : string.Empty;
		}
	}
}

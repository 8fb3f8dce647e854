/*
 * A TQB subclass that MailMessagesTable.PrepareInsert installs for sending mail.
 */
namespace dlo220J {
	internal class SendMessageOperation : TQB {
		public override string Sz() {
			string result = "";
			return result;
		}
	}
}

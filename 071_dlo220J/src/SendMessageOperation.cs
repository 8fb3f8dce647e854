namespace dlo220J {
	/// <summary>
	/// Send operation picked by MailMessagesTable.PrepareInsert; SetSendDefaults runs only for SmtpSendOperationBase
	/// instances such as this.
	/// </summary>
	internal class SendMessageOperation : SmtpSendOperationBase {
		public override string Sz() {
			string result = "";
			return result;
		}
	}
}

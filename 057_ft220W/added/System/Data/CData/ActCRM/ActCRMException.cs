using System.Data.Common;

namespace System.Data.CData.ActCRM {
	/// <summary>
	/// The provider's error: the provider's code (ErrorCode), the code and text of the service's own error when one
	/// caused it (ServiceCode, ServiceText).
	/// </summary>
	public class ActCRMException : DbException {
		private readonly int serviceCode;
		private readonly string serviceText;

		public ActCRMException(int errorCode, int serviceCode, string serviceText, string message, Exception inner) : base(message, inner) {
			HResult = errorCode;
			this.serviceCode = serviceCode;
			this.serviceText = serviceText;
		}

		public int ServiceCode {
			get { return serviceCode; }
		}

		public string ServiceText {
			get { return serviceText; }
		}
	}
}

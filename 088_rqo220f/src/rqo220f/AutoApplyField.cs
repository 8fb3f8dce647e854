namespace rqo220f
{
	/// <summary>
	/// Writes the IsAutoApply element for a received payment and is used only on Add (sy and sF
	/// test action 0).
	/// </summary>
	internal sealed class AutoApplyField : FieldBase
	{
		public AutoApplyField(ReceivePaymentTxn payment)
		{
			this.payment = payment;
			this.cya = true;
			this.cxz = 1;
			this.A = 0;
			this.K = 2;
			this.cxy = "bar";
		}

		internal override int sF(int action)
		{
			bool flag = action == 0;
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				result = 2;
			}
			return result;
		}

		internal override void sK(string value)
		{
		}

		internal override string nI()
		{
			string text = "";
			return text;
		}

		internal override bool nR()
		{
			bool result = true;
			return result;
		}

		internal override bool sy(int action)
		{
			bool result = action == 0;
			return result;
		}

		internal override string ns()
		{
			string result;
			switch (this.payment.o)
			{
			case 0:
				// Mode 0 is rejected at this point too, which covers callers that go around the
				// check in sI.
				throw new QbComponentException(201, "You must set the AutoApply property before attempting an Add.");
			case 1:
				result = "<IsAutoApply>0</IsAutoApply>";
				break;
			case 2:
				result = "<IsAutoApply>1</IsAutoApply>";
				break;
			case 3:
				// Mode 3 writes no element, so the applied collection has to carry the application
				// instead.
				bool flag = !this.payment.djv.nR();
				if (flag)
				{
					throw new QbComponentException(141, "You must set the AppliedTo collection to do a custom ReceivePayment.");
				}
				result = "";
				break;
			default:
				throw new QbComponentException(999, "Bad value for AutoApply.");
			}
			return result;
		}

		private ReceivePaymentTxn payment;
	}
}

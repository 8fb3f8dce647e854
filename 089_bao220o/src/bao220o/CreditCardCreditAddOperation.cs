using System;

namespace bao220o
{
	internal class CreditCardCreditAddOperation : CreditCardCreditOperationBase, IQbOperation
	{
		public CreditCardCreditAddOperation()
		{
		}

		protected internal override int Cm()
		{
			int num = 0;
			return num;
		}

		public void rz(OperationContext context)
		{
			TaM request = new TaM(context);
			try
			{
				this.Run(context, request);
			}
			catch (Exception exception)
			{
				// Every failure from Run leaves as YK.
				throw new YK(exception);
			}
		}

		public string pu()
		{
			string empty = "";
			return empty;
		}

		private void Run(OperationContext context, TaM request)
		{
			this.Y(context, request);
			CreditCardCreditOperationBase.D(context, "CreditCardCreditAdd", null);
			// Only when TextHelpers.oG accepts the "writetofile" setting does the request go through S and
			// the reply handling.
			if (TextHelpers.oG(context.Oz("writetofile")))
			{
				try
				{
					try
					{
						this.S(context, request);
					}
					catch (Exception exception)
					{
						throw new YK(exception);
					}
				}
				finally
				{
					// In a finally block, so D receives request.CN() even when S throws.
					CreditCardCreditOperationBase.D(context, null, request.CN());
				}
				this.Y(context, "CreditCardCreditAdd", null);
				this.l(context, request);
				CreditCardCreditOperationBase.K(context, request);
				return;
			}
			// Otherwise the request is marked FullRequest=True before CN() goes to XJ.
			request.CB("FullRequest=True");
			this.XJ(context, request.CN());
		}
	}
}

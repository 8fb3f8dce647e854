/*
 * Runs the CreditCardCreditAdd operation: pz builds a KXP from the context and passes both to
 * Execute, which either runs a and then Kh, U and M, or appends a full-request marker and hands
 * the builder's Rq text to Wf.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;
using rqo220f;

namespace rqo220f
{
	internal class CreditCardCreditAddOperation : CreditCardCreditOperationBase, IQbOperation
	{
		public void pz(OperationItem context)
		{
			KXP builder = new KXP(context);
			try
			{
				Execute(context, builder);
			}
			catch (Exception ex)
			{
				// Any failure surfaces to callers wrapped in OperationException.
				throw new OperationException(ex);
			}
		}

		public string uB()
		{
			string result = "";
			return result;
		}

		private void Execute(OperationItem context, KXP builder)
		{
			P(context, builder);
			Z(context, "CreditCardCreditAdd", null);
			// Only when oC returns true for the writetofile value does the branch that runs a
			// execute.
			bool writeToFile = !StringUtil.oC(context.Ez("writetofile"));
			if (!writeToFile)
			{
				try
				{
					try
					{
						a(context, builder);
					}
					catch (Exception ex)
					{
						throw new OperationException(ex);
					}
				}
				finally
				{
					// Being in finally, Z gets the builder's Rq result even when a throws.
					Z(context, null, builder.Rq());
				}
				this.Kh(context, "CreditCardCreditAdd", null);
				U(context, builder);
				M(context, builder);
			}
			else
			{
				// In this branch a is never called.
				builder.Rj("FullRequest=True");
				Wf(context, builder.Rq());
			}
		}

		protected internal override int Rt()
		{
			int result = 0;
			return result;
		}
	}
}

using System;

namespace rqo220f
{
	class ItemAddOperation : ItemOperationBase, IQbOperation
	{
		public void pz(OperationItem context)
		{
			KuQ builder = new KuQ(context);
			try
			{
				AddItem(context, builder);
			}
			catch (Exception ex)
			{
				throw new OperationException(ex);
			}

		}
        public string uB()
        {
            string result = "";
            return result;
        }

		private void AddItem(OperationItem context, KuQ builder)
		{
			bool hasValue = !StringUtil.oC(context.Ez("name"));
            if (!hasValue)
            {
				// Fails before any request is built.
				throw OperationErrors.k("500", "Item name is missing.");
			}

			N(context, builder);
			Z(context, "ItemAdd", null);
			hasValue = !StringUtil.oC(context.Ez("writetofile"));
			// An empty or missing "writetofile" value means send; any value writes the full
			// request instead of sending.
			if (!hasValue)
			{
				try
				{
					T(context, builder);
				}
				catch (Exception ex)
				{
					throw new OperationException(ex);
				}
				finally
				{
					// Runs even when sending fails, so the request text is passed to Z on both the
					// success and the error path.
					Z(context, null, builder.Rq());
				}
                Kh(context, "ItemAdd", null);
				r(context, builder);
				b(context, builder);
			}
			else
			{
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

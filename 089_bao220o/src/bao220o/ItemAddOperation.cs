using System;
using EvdeFen.Drivers.Qb.QBFC8Lib;
using ns0;
namespace bao220o;

internal class ItemAddOperation : ItemOperationBase, IQbOperation
{
	public void rz(OperationContext request)
	{
		TYD builder = new TYD(request);

		try
		{
			ExecuteItemAdd(request, builder);
		}
		catch (Exception ex)
		{
			// Any failure while adding is rethrown wrapped in YK.
			throw new YK(ex);
		}
	}

	public string pu()
	{
		string result = "";

		return result;
	}

	private void ExecuteItemAdd(OperationContext request, TYD builder)
	{
		// An empty name rejects the request before anything is built or sent.
		if (TextHelpers.oG(request.Oz("name")))
			throw QbErrors.n("500", "Item name is missing.");

		Q(request, builder);

		D(request, "ItemAdd", (string)null);

		if (TextHelpers.oG(request.Oz("writetofile")))
		{
			try
			{
				try
				{
					base.Y(request, builder);
				}
				catch (Exception ex)
				{
					throw new YK(ex);
				}
			}
			finally
			{
				// Runs whether or not the send succeeds, so the builder's accumulated text is
				// passed to D even after a failure.
				D(request, null, builder.CN());
			}

			Y(request, "ItemAdd", null);

			n(request, builder);

			E(request, builder);
		}
		else
		{
			// With writetofile set, the request is marked full and written out instead of being
			// sent.
			builder.CB("FullRequest=True");

			XJ(request, builder.CN());
		}
	}

	protected internal override int Cm()
	{
		int result = 0;

		return result;
	}
}

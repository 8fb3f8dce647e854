	using System;
	using bao220o;
	namespace bao220o
	{
		/// <summary>
		/// Delete existing InventoryAdjustment in the target datastore.
		/// </summary>
		/// /// <include file="include.xml" path='docs/class[@name="DeleteInventoryAdjustment"]/remarks/remark[@target="doc"]/*' />
		internal class InventoryAdjustmentDeleteOperation : 
			InventoryAdjustmentOperationBase, IQbOperation
		{
			/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
			public void rz(OperationContext request)
			{
				TJI qbfc = new TJI(request); 
				try
				{
					RunDelete(request, qbfc);
				}
				catch(System.Exception e)
				{
					throw new YK(e);
				}
			}

			/// <include file="include.xml" path='docs/method[@name="Target.GetDestinationTypes()"]/*' />
			public string pu()
			{
				string destTypes = "";
				return destTypes;
			}

			private void RunDelete(OperationContext request, TJI qbfc)
			{
				string idVal = request.Oz("id");
				if (TextHelpers.oG(idVal)) 
				{
					// An inventory adjustment id is required before any request is made.
					throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "InventoryAdjustment"); 
				}
				D(request, "InventoryAdjustmentQuery", null);
				try 
				{
					// The lookup uses the three-argument A. The delete below uses the two-argument
					// D overload with qbfc.
					A(request, qbfc, idVal);
				}
				catch(System.Exception e)
				{
					throw new YK(e);
				}
				finally 
				{
					// Closes the query stage whether or not the lookup threw.
					D(request, null, qbfc.CN());
				}
				this.Y(request, "InventoryAdjustmentQuery", qbfc.Ce());

				D(request, "TxnDel", null);
				try 
				{
					// The overload with qbfc performs the delete. The overload with a string opens
					// or closes a stage.
					D(request, qbfc);
				}
				catch(System.Exception e)
				{
					throw new YK(e);
				}
				finally 
				{
					D(request, null, qbfc.CN());
				}
				this.Y(request, "TxnDel", qbfc.Ce());

				// The rows are written only after both stages succeed.
				request.Ny("id", idVal); 
				request.Ny("success", "true"); 
				request.dx();
			}
		}
	}

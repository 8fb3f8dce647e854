	using bao220o;
	using System;
	namespace bao220o
	{
		/// <summary>
		/// Delete existing Employee in the target datastore.
		/// </summary>
		/// /// <include file="include.xml" path='docs/class[@name="DeleteEmployee"]/remarks/remark[@target="doc"]/*' />
		internal class EmployeeDeleteOperation : EmployeeOperationBase, IQbOperation
		{
			/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
			public void rz(OperationContext request)
			{
				TTF qbfc = new TTF(request); 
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

	private void RunDelete(OperationContext request, TTF qbfc)
			{
				string idVal = request.Oz("id");
				if (TextHelpers.oG(idVal)) 
				{
					// An employee id is required before any call is made.
					throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Employee"); 
				}
				// Employees are list records, so the delete stage is ListDel.
				D(request, "EmployeeQuery", null);
				try 
				{
					D(request, qbfc, idVal);
				}
				catch(System.Exception e)
				{
					throw new YK(e);
				}
				finally 
				{
					// The cast to string selects the base D overload that closes the stage, not
					// the one that takes qbfc.
					base.D(request, (string)null, qbfc.CN());
				}
				this.Y(request, "EmployeeQuery", qbfc.Ce());

				D(request, "ListDel", null);
				try 
				{
					E(request, qbfc);
				}
				catch(System.Exception e)
				{
					throw new YK(e);
				}
				finally 
				{
					base.D(request, (string)null, qbfc.CN());
				}
				this.Y(request, "ListDel", qbfc.Ce());

				// The output rows are written only when the lookup and the delete both succeeded.
				request.Ny("id", idVal); 
				request.Ny("success", "true"); 
				request.dx();
			}
		}
	}

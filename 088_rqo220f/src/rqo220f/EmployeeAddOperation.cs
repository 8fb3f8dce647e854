using System;
namespace rqo220f
{
	internal class EmployeeAddOperation:EmployeeOperationBase, IQbOperation{
		#region IQbOperation Members
		public void pz(OperationItem request){
			KKR builder = new KKR(request);
			try{
				this.AddEmployee(request, builder);
			}catch(Exception ex){
				throw new OperationException(ex);
			}
		}
		public string uB(){
			string result;
			result="";
			return result;
		}
		#endregion

		#region 
		/// <summary>
		/// Requires a non-empty "name" before anything is prepared; without it the request fails
		/// with code 500 and nothing is written or run.
		/// </summary>
		private void AddEmployee(OperationItem request, KKR builder){
			bool hasValue = !StringUtil.oC(request.Ez("name"));
			if(!hasValue){
				throw OperationErrors.k("500","Employee name is missing.");
			}
			this.N(request, builder);
			this.Z(request, "EmployeeAdd", null);
			// An empty "writetofile" runs the request; any value instead marks it FullRequest and
			// writes it out.
			hasValue = !StringUtil.oC(request.Ez("writetofile"));
			if(!hasValue){
				try{
					this.T(request, builder);
				}catch(Exception ex){
					throw new OperationException(ex);
				}finally{
					this.Z(request, null, builder.Rq());
				}
				this.Kh(request, "EmployeeAdd", null);
				this.b(request, builder);
				this.U(request, builder);
			}else{
				builder.Rj("FullRequest=True");
				this.Wf(request, builder.Rq());
			}
		}
		#endregion

		#region EmployeeOperationBase Members

		protected internal override int Rt(){
			int result;
			result = 0;
			return result;
		}

		#endregion

	}
}

using System;


namespace rlo220g
{
	/// <summary>
	/// This class handles UPDATE.
	/// This class is responsible for processing statements correctly and issuing HTTP requests
	/// </summary>
	internal abstract class UpdateOperationBase : SheetRequestBase, IOperation
	{
		public virtual void fp(jlb props)
		{
			
			Vi(props);
			W();
			
			PZl<string, RowResult> om = new PZl<string, RowResult>();
			StatementHelper.I(props, om, new Object());
		}

		public override void VD() {}


		public new virtual void W()
		{	
		}		
		
		public string fz()
		{
			String @out="";


			return @out;
		}
	}
}

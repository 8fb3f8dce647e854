using bao220o;
namespace bao220o
{
	/// <summary>
	/// Writes xml for querying the Customer business object.<br/>
	/// </summary>
	/// <include file="include.xml" path='docs/class[@name="CustomerQuery"]/remarks/remark[@target="doc"]/*' />
	internal class CustomerQuery : QbfcDataObject,
		aZS
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomerQuery"/> class.
		/// </summary>
		public CustomerQuery() : base() 
		{
			
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomerQuery"/> class.
		/// </summary>
		public CustomerQuery(OperationContext rr) : base() 
		{
			// Only this overload applies the request to the new instance. The parameterless
			// constructor leaves the base defaults as they are.
			aZC.XB(rr, this); 
		}

	}

}

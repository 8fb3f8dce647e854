namespace rqo220f
{
	using System.Runtime.CompilerServices;

	internal sealed class SalesOrderLineList : KRK
	{
		internal SalesOrderLineList(object owner, string lineName, string groupName, string lineRetName, string groupRetName, int addMode, int modMode, int queryMode) : base(owner, lineName, groupName, lineRetName, groupRetName, addMode, modMode, queryMode)
		{
		}

		/// <summary>
		/// Every value added to a sales-order line collection becomes a SalesOrderLine line. The list y is
		/// assumed to exist already, whereas SalesReceiptLineList creates it when null.
		/// </summary>
		public override void nu(string value)
		{
			this.y.Add(new SalesOrderLine(value));
		}
	}
}

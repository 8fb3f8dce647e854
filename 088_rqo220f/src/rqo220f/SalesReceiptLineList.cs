namespace rqo220f
{
	using System.Runtime.CompilerServices;

	internal sealed class SalesReceiptLineList : KRK
	{
		internal SalesReceiptLineList(object owner, string lineName, string groupName, string lineRetName, string groupRetName, int addMode, int modMode, int queryMode) : base(owner, lineName, groupName, lineRetName, groupRetName, addMode, modMode, queryMode)
		{
		}

		public override void nu(string value)
		{
			// The list is created on first use so that the first value added does not fail on a
			// null list.
			bool flag = this.y == null;
			if (flag)
			{
				this.y = new nXA();
			}
			this.y.Add(new SalesReceiptLine(value));
		}
	}
}

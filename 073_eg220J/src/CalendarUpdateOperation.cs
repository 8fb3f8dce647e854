/*
 * Runs an UPDATE as a PATCH request whose JSON body comes from the statement's columns. Fp answers
 * the returned row by sending one row with @affectedrows set to 1, then sending the returned
 * values and index map as a second row.
 */
using System.Xml.XPath;
using Microsoft.VisualBasic.CompilerServices;

using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;
using EvdeFen.Objects;

namespace eg220J
{
	internal class CalendarUpdateOperation : CalendarOperationBase, ICalendarOperation, IRowHandler
	{
		public string FV()
		{
			string a = "";
			return a;
		}

		public void Fu(OperationContext context)
		{
			this.N(context, StatementType.UPDATE);
			SqlCollection<SqlColumn> columns = this.cfl.GetStatement().GetColumns();
			this.G(columns);
			this.v.gd("postdata", this.f(this.X.O(columns)));
			this.v.gd("url", "https://www.googleapis.com/calendar/v3" + this.X.t());
			this.v.gd("alldayevent", this.X.A());
			this.v.gd("requesttype", "PATCH");
			this.v.gd("repeatElementXPath", "/json");
			this.k.Eg(new CalendarRequestRunner(), this.v, this);
		}

		public void Fp(LWL row)
		{
			this.k.Ko().gd("@affectedrows", "1");
			this.k.Kp();
			this.k.Ko().KB(row.KB());
			this.k.Ko().Kq(row.Kq());
			this.k.Kp();
		}
	}
}

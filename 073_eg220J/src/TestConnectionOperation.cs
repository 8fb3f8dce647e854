/*
 * Checks the connection with a GET of /colors read at /json, run through k.Cp with no row handler.
 */
using System.Xml.XPath;
using Microsoft.VisualBasic.CompilerServices;

using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;
using EvdeFen.Objects;

namespace eg220J
{
	internal class TestConnectionOperation : CalendarOperationBase, ICalendarOperation
	{
		public string FV()
		{
			string a = "";
			return a;
		}

		public void Fu(OperationContext context)
		{
			this.N(context);
			this.v.gd("url", "https://www.googleapis.com/calendar/v3/colors");
			this.v.gd("requestType", "GET");
			this.v.gd("repeatElementXPath", "/json");
			this.k.Cp(new CalendarRequestRunner(), this.v);
		}
	}
}

using EvdeFen.Objects;
using EvdeFen.Sql;

namespace eg220J {
	/// <summary>INSERT: a POST of the values as JSON; the row the service returns is the second output.</summary>
	internal class CalendarInsertOperation : CalendarOperationBase, ICalendarOperation, IRowHandler {
		public void Fu(OperationContext context) {
			N(context, StatementType.INSERT);
			SqlCollection<SqlColumn> columns = cfl.GetStatement().GetColumns();
			G(columns);
			v.gd("postdata", f(X.O(columns)));
			v.gd("url", "https://www.googleapis.com/calendar/v3" + X.t());
			v.gd("requesttype", "POST");
			v.gd("repeatElementXPath", "/json");
			k.Eg(new CalendarRequestRunner(), v, this);
		}

		public void Fp(LWL row) {
			k.Ko().gd("@affectedrows", "1");
			k.Kp();
		}
	}

	/// <summary>DELETE of the row the WHERE clause's Id names.</summary>
	internal class CalendarDeleteOperation : CalendarOperationBase, ICalendarOperation {
		public void Fu(OperationContext context) {
			N(context, StatementType.DELETE);
			v.gd("url", "https://www.googleapis.com/calendar/v3" + X.t());
			v.gd("requesttype", "DELETE");
			k.Cp(new CalendarRequestRunner(), v);
			k.CT("@affectedrows", "1");
			k.Kp();
		}
	}

	/// <summary>OAUTH: the sign-in with Google's authorization server, which is out of reach here.</summary>
	internal class CalendarOAuthOperation : ICalendarOperation {
		public void Fu(OperationContext context) {
			throw new ProviderException("500", "OAuth sign-in is not available; give the OAuthAccessToken connection property.");
		}
	}

	/// <summary>Named by CalendarProviderSetup as the provider's query evaluation (DbOptions.QueryEvaluation), which nothing reads here.</summary>
	internal sealed class CalendarQueryEvaluation {
	}

	/// <summary>The criteria the service's filters take (DbOptions.SQLCapabilityCriteria).</summary>
	internal static class Ay {
		public static readonly string[] y = { "=", ">", ">=", "<", "<=", "AND" };
	}
}

/*
 * Creates DriverException objects tagged with a SqlErrorBehavior, and recognises SQL errors by
 * that tag or by the record's type.
 */
using EvdeFen.Sql;


namespace djo250e {
	internal sealed class SqlErrorFactory : yw {
		public static DriverException CreateException(ErrorRecord record) {
			DriverException ret = new DriverException(record).SetBehavior(new SqlErrorBehavior());

			return ret;
		}

		public static bool IsSqlError(LO record) {
			// A record that is not a DriverException counts as an SQL error only when it is a jxE.
			bool ret = (object)record is DriverException ? ((DriverException)(object)record).GetBehavior() is SqlErrorBehavior : (object)record is jxE;
			return ret;
		}
	}
}

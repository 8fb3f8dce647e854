/*
 * Declares an empty ErrorBehavior subtype that SqlErrorFactory attaches to mark driver exceptions
 * as SQL errors.
 */
namespace djo250e {
	using EvdeFen.Sql;

	internal sealed class SqlErrorBehavior : ErrorBehavior {
	}
}

/*
 * Builds connector errors. Each Create method fills an ErrorRecord.Builder with a formatted
 * message, a numeric code and an ErrorSource, builds the record, passes it to ErrorHelper.t and
 * returns the ApiException for the caller to throw. CreateErrorBuilder instead returns the builder
 * unfinished, so the caller can add its own code, source or properties.
 */
namespace HubSpotConnector {
	using EvdeFen.Sql;
	
	class ErrorFactory2 : ErrorFactoryBase
	{
		
		public static ErrorRecord.Builder CreateErrorBuilder(string message, params object[] args)
		{
			ErrorRecord.Builder result = new ErrorRecord.Builder().WithMessage(message, args);
			return result;
		}
		
		public static ApiException CreateDataSourceError(string message, params object[] args)
		{
			ApiException result = ErrorHelper.t(new ErrorRecord.Builder().WithMessage(message, args).WithCode(0).WithSource(ErrorSource.DATA_SOURCE).Build());
			return result;
		}
		
		public static ApiException CreateSqlError(string message, params object[] args)
		{
			ApiException result = ErrorHelper.t(new ErrorRecord.Builder().WithMessage(message, args).WithCode(393219).WithSource(ErrorSource.SQL).Build());
			return result;
		}
		
		public static ApiException CreateRequiredColumnsError(string columns)
		{
			// Uses the same code, 393218, and the SQL source as CreateFormatError. Unlike it, the
			// message goes through Localizer.L, and the raw column list is also attached under
			// exception.required_columns.
			ErrorRecord.Builder builder = new ErrorRecord.Builder().WithCode(393218).WithSource(ErrorSource.SQL);
			string format = "The query requires {0} in the where clause.";
			object[] args = new object[1];
			args[0] = columns;
			ApiException result = ErrorHelper.t(builder.WithMessage(Localizer.L(format, args)).WithProperty("exception.required_columns", columns).Build());
			return result;
		}
		
		public static ApiException CreateFormatError(string message, params object[] args)
		{
			ApiException result = ErrorHelper.t(new ErrorRecord.Builder().WithMessage(message, args).WithCode(393218).WithSource(ErrorSource.SQL).Build());
			return result;
		}
		
		public static ApiException CreateSqlFailure(string message, params object[] args)
		{
			ApiException result = ErrorHelper.t(new ErrorRecord.Builder().WithSource(ErrorSource.SQL).WithCode(393220).WithMessage(message, args).Build());
			return result;
		}
		
		public ErrorFactory2() : base()
		{
		}
		
	}
}

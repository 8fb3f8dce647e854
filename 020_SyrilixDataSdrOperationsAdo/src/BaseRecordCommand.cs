/*
 * Turns a row's command parameters into a queued record operation. AddOperation gathers the
 * filtered parameter values and unflattens them into a record. It then hands that record to the
 * connection's batch, together with the DataRow held in the "Row" parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class BaseRecordCommand: BaseDataCommand
	{
		protected void AddOperation(Operation operation, Func<DataParameter, bool> condition)
		{
			var connection = (RecordDataConnection)Connection;

			var record = new Sdr.Record(GetValues(condition));
			var recordOperation = new RecordOperation(operation, record.Unflatten());
			var row = (DataRow)Parameters["Row"].Value;
			connection.AddOperation(row, recordOperation);			
		}
		
		
		/// <summary>
		/// The "Row" parameter is always left out, and duplicate parameter names would make
		/// ToDictionary throw.
		/// </summary>
		private IDictionary<string, object> GetValues(Func<DataParameter, bool> condition)
		{
			return Parameters
				.Cast<DataParameter>()
				.Where(x => x.ParameterName != "Row")
				.Where(condition)
				.ToDictionary(x => x.ParameterName, x => (object)x.Value);
		}
	}
}

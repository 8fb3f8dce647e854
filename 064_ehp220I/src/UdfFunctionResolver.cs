/*
 * Lookup returns a UdfFunction for names that FS.z matches against "udf.", and null for others.
 * IsServerSideFunction applies the same test to a column's full name. UdfFunction returns null
 * from Evaluate and reports itself as server side, non-aggregate and not pre-evaluatable.
 */
using System;
using EvdeFen.Sql;

namespace ehp220I {
	[Serializable]
	internal class UdfFunctionResolver : FunctionResolverBase {
		public override IFunction ResolveFunction(SqlFormulaColumn resolutionContext) {
			return null;
		}
		
		public override IFunction Lookup(string functionName, int scalarOrAggregate, string className) {
			if (FS.z(functionName, "udf.", true)) {
				return new UdfFunction(functionName);
			}
			return null;
		}
		
		public override void Register(IFunction function) {
			
		}
		
		public override bool IsServerSideFunction(SqlTable table, SqlFormulaColumn col) {
			return FS.z(col.GetFullName(), "udf.", true);
		}
	}

	[Serializable]
	internal sealed class UdfFunction : IFunction {
		private string T;
		
		public UdfFunction(string name) {
			T = name;
		}
		
		public object Evaluate(FunctionEvaluationContext context, object[] args){
			return null;
		}

		public IFunctionArg Prepare(IFunctionArg[] args) {
			int retColType = GetReturnDataType();
			// The result column is named after the function and uses return type 16 with size 0.
			IFunctionArg retVal = new tw(new ColumnInfo(GetName(), retColType, 0), null);

			return retVal;
		}
		
		public string GetName() {
			return T;
		}
		
		public int GetReturnDataType() {
			return 16;
		}
		
		public int GetMaxArgs() {
			return -1;
		}
		
		public int GetMinArgs() {
			return -1;
		}
		
		public bool IsServerSideFunction() {
			return true;
		}
		
		public bool IsAggregateFunction() {
			return false;
		}
		
		public bool IsPreEvaluatable() {
			return false;
		}
	}
}

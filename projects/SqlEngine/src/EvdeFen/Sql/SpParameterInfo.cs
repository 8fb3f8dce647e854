/*
 * Holds one stored-procedure parameter's metadata as immutable values set once by the constructor.
 * The only behaviour beyond returning fields is the extra-info lookup, which hands the stored list
 * to InfoUtilities. The int codes are stored and returned unchanged; nothing here checks or
 * converts them.
 */
using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one stored-procedure parameter (IDataAccess.GetProcedureParameters): position, specific name, the procedure it belongs to, name, parameter type code (in/out...), engine type code, size, precision, scale, flags, the source's type name, description and extra-info name/value list.
	/// </summary>
	public class SpParameterInfo : IExtraInfo {
		private readonly int _ordinal;
		private readonly string _specificName;
		private readonly string _catalogName;
		private readonly string _schemaName;
		private readonly string _procedureName;
		private readonly string _parameterName;
		/// <summary>
		/// Stored exactly as given; this class does not interpret the code.
		/// </summary>
		private readonly int _paramType;
		private readonly int _dataType;
		private readonly int _columnSize;
		private readonly int _precision;
		private readonly int _scale;
		private readonly bool _isNullable;
		private readonly bool _isRequired;
		private readonly string _dataTypeName;
		private readonly string _description;
		/// <summary>
		/// The same list reference the caller passed, not a copy, so later edits to that list are
		/// visible through the extra-info methods.
		/// </summary>
		private readonly IList<string> _extraInfo;

		/// <summary>
		/// Sixteen positional arguments, several of them adjacent ints (paramType, dataType,
		/// columnSize, precision, scale) and two adjacent bools, so swapped arguments compile
		/// without error; callers must keep this order.
		/// </summary>
		public SpParameterInfo(int ordinal, string specificName, string catalogName, string schemaName, string procedureName, string parameterName, int paramType, int dataType, int columnSize, int precision, int scale, bool isNullable, bool isRequired, string dataTypeName, string description, IList<string> extraInfo) {
			_ordinal = ordinal;
			_specificName = specificName;
			_catalogName = catalogName;
			_schemaName = schemaName;
			_procedureName = procedureName;
			_parameterName = parameterName;
			_paramType = paramType;
			_dataType = dataType;
			_columnSize = columnSize;
			_precision = precision;
			_scale = scale;
			_isNullable = isNullable;
			_isRequired = isRequired;
			_dataTypeName = dataTypeName;
			_description = description;
			_extraInfo = extraInfo;
		}

		public int GetOrdinal() { return _ordinal; }
		/// <summary>
		/// Unlike SpInfo.GetSpecificName, which returns the procedure name, this returns whatever
		/// specific name the constructor received.
		/// </summary>
		public string GetSpecificName() { return _specificName; }
		public string GetCatalogName() { return _catalogName; }
		public string GetSchemaName() { return _schemaName; }
		public string GetProcedureName() { return _procedureName; }
		public string GetParameterName() { return _parameterName; }
		public int GetParamType() { return _paramType; }
		public int GetDataType() { return _dataType; }
		public int GetColumnSize() { return _columnSize; }
		public int GetPrecision() { return _precision; }
		public int GetScale() { return _scale; }
		public bool GetIsNullable() { return _isNullable; }
		public bool GetIsRequired() { return _isRequired; }
		public string GetDataTypeName() { return _dataTypeName; }
		public string GetDescription() { return _description; }

		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}
	}
}

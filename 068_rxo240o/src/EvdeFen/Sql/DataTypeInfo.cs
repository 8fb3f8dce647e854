/*
 * Holds one immutable description of a data type: its names, numeric type codes, precision,
 * literal prefix and suffix, creation parameters, nullability, searchability, and optional scale,
 * radix, subtype and flag values. The second constructor sets every field once, and all fields are
 * public and readonly. The shorter constructor forwards to it and fills in two of the values
 * itself. Nullable int and bool fields let a missing attribute stay null instead of taking an
 * invented default.
 */
using System;


namespace EvdeFen.Sql {
	public class DataTypeInfo {
		public readonly int DataType;
		public readonly int SQLDataType;
		public readonly int Precision;
		/// <summary>
		/// Nullable and Searchable are plain int codes, not bools, and nothing here checks their
		/// range.
		/// </summary>
		public readonly int Nullable;
		public readonly int Searchable;
		public readonly string TypeName;
		public readonly string LocalTypeName;
		public readonly string LiteralPrefix;
		public readonly string LiteralSuffix;
		public readonly string CreateParams;
		public readonly Nullable<int> MinimumScale;
		public readonly Nullable<int> MaximumScale;
		public readonly Nullable<int> SqlDateTimeSub;
		public readonly Nullable<int> NumPrecRadix;
		public readonly Nullable<int> IntervalPrecision;
		public readonly Nullable<bool> CaseSensitive;
		public readonly Nullable<bool> UnsignedAttribute;
		public readonly Nullable<bool> FixedPrecScale;
		public readonly Nullable<bool> AutoIncrement;

		/// <summary>
		/// Passes dataType again as sqlDataType and a null intervalPrecision, so SQLDataType always
		/// equals DataType here; for example, dataType 4 also gives SQLDataType 4.
		/// </summary>
		public DataTypeInfo(String typeName, int dataType, int precision, String literalPrefix, String literalSuffix, String createParams, int nullable, Nullable<bool> caseSensitive, int searchable, Nullable<bool> unsignedAttribute, Nullable<bool> fixedPrecScale, Nullable<bool> autoIncrement, String localTypeName, Nullable<int> minimumScale, Nullable<int> maximumScale, Nullable<int> sqlDateTimeSub, Nullable<int> numPrecRadix):this(typeName, dataType, precision, literalPrefix, literalSuffix, createParams, nullable, caseSensitive, searchable, unsignedAttribute, fixedPrecScale, autoIncrement, localTypeName, minimumScale, maximumScale, dataType, sqlDateTimeSub, numPrecRadix, default(Nullable<int>)) {}
		
		/// <summary>
		/// Stores each argument unchanged, including null strings and null nullable values. Only
		/// this overload can give DataType and SQLDataType different codes or set an interval
		/// precision.
		/// </summary>
		public DataTypeInfo(String typeName, int dataType, int precision, String literalPrefix, String literalSuffix, String createParams, int nullable, Nullable<bool> caseSensitive, int searchable, Nullable<bool> unsignedAttribute, Nullable<bool> fixedPrecScale, Nullable<bool> autoIncrement, String localTypeName, Nullable<int> minimumScale, Nullable<int> maximumScale, int sqlDataType, Nullable<int> sqlDateTimeSub, Nullable<int> numPrecRadix, Nullable<int> intervalPrecision) {
			this.TypeName = typeName;
			this.DataType = dataType;
			this.Precision = precision;
			this.LiteralPrefix = literalPrefix;
			this.LiteralSuffix = literalSuffix;
			this.CreateParams = createParams;
			this.Nullable = nullable;
			this.CaseSensitive = caseSensitive;
			this.Searchable = searchable;
			this.UnsignedAttribute = unsignedAttribute;
			this.FixedPrecScale = fixedPrecScale;
			this.AutoIncrement = autoIncrement;
			this.LocalTypeName = localTypeName;
			this.MinimumScale = minimumScale;
			this.MaximumScale = maximumScale;
			this.SQLDataType = sqlDataType;
			this.SqlDateTimeSub = sqlDateTimeSub;
			this.NumPrecRadix = numPrecRadix;
			this.IntervalPrecision = intervalPrecision;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace System.Data.CData.Excel {
	/// <summary>
	/// A parameter of the provider's commands (ExcelProviderFactory.CreateParameter, InternalProviderFactory.CreateParameter): a name ("@name", the '@' optional) and a value
	/// that the command puts where the statement names it.
	/// </summary>
	public class ExcelParameter : DbParameter {
		private string name = "";
		private string sourceColumn = "";
		private DbType dbType = DbType.String;
		private bool dbTypeSet;
		private object value;

		public ExcelParameter() {
			Direction = ParameterDirection.Input;
		}

		public override DbType DbType {
			get { return dbTypeSet || value == null || value == DBNull.Value ? dbType : TypeOf(value); }
			set { dbType = value; dbTypeSet = true; }
		}

		public override ParameterDirection Direction { get; set; }

		public override bool IsNullable { get; set; }

		public override string ParameterName {
			get { return name; }
			set { name = value ?? ""; }
		}

		public override string SourceColumn {
			get { return sourceColumn; }
			set { sourceColumn = value ?? ""; }
		}

		public override DataRowVersion SourceVersion { get; set; }

		public override bool SourceColumnNullMapping { get; set; }

		public override int Size { get; set; }

		public override object Value {
			get { return value; }
			set { this.value = value; }
		}

		public override void ResetDbType() {
			dbType = DbType.String;
			dbTypeSet = false;
		}

		/// <summary>The name without its '@', ':' or '?' prefix.</summary>
		internal string BareName {
			get { return name.TrimStart('@', ':', '?'); }
		}

		private static DbType TypeOf(object value) {
			switch(Type.GetTypeCode(value.GetType())) {
				case TypeCode.Boolean: return DbType.Boolean;
				case TypeCode.Byte: return DbType.Byte;
				case TypeCode.Int16: return DbType.Int16;
				case TypeCode.Int32: return DbType.Int32;
				case TypeCode.Int64: return DbType.Int64;
				case TypeCode.Single: return DbType.Single;
				case TypeCode.Double: return DbType.Double;
				case TypeCode.Decimal: return DbType.Decimal;
				case TypeCode.DateTime: return DbType.DateTime;
				default: return DbType.String;
			}
		}
	}

	/// <summary>
	/// The parameters of a command (ExcelCommand.Parameters), found by name without regard to case or the '@' prefix.
	/// </summary>
	public class ExcelParameterCollection : DbParameterCollection {
		private readonly List<ExcelParameter> items = new List<ExcelParameter>();

		public override int Count {
			get { return items.Count; }
		}

		public override object SyncRoot {
			get { return ((ICollection)items).SyncRoot; }
		}

		public override int Add(object value) {
			items.Add((ExcelParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values) {
			foreach(object value in values) {
				Add(value);
			}
		}

		public override void Clear() {
			items.Clear();
		}

		public override bool Contains(object value) {
			return items.Contains(value as ExcelParameter);
		}

		public override bool Contains(string value) {
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index) {
			((ICollection)items).CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}

		public override int IndexOf(object value) {
			return items.IndexOf(value as ExcelParameter);
		}

		public override int IndexOf(string parameterName) {
			string bare = (parameterName ?? "").TrimStart('@', ':', '?');
			return items.FindIndex(p => string.Equals(p.BareName, bare, StringComparison.OrdinalIgnoreCase));
		}

		public override void Insert(int index, object value) {
			items.Insert(index, (ExcelParameter)value);
		}

		public override void Remove(object value) {
			items.Remove(value as ExcelParameter);
		}

		public override void RemoveAt(int index) {
			items.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName) {
			int index = IndexOf(parameterName);
			if(index >= 0) {
				items.RemoveAt(index);
			}
		}

		protected override DbParameter GetParameter(int index) {
			return items[index];
		}

		protected override DbParameter GetParameter(string parameterName) {
			int index = IndexOf(parameterName);
			return index < 0 ? null : items[index];
		}

		protected override void SetParameter(int index, DbParameter value) {
			items[index] = (ExcelParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value) {
			int index = IndexOf(parameterName);
			if(index < 0) {
				Add(value);
			} else {
				items[index] = (ExcelParameter)value;
			}
		}
	}
}

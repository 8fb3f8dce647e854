using System;

namespace System.Data.CData.Smartsheet {
	/// <summary>
	/// The comma-separated values a setting of SmartsheetConnectionStringBuilder offers (read by
	/// SmartsheetConnectionStringBuilderConverter.GetStandardValues).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class CandidateValueAttribute : Attribute {
		private readonly string _value;

		public CandidateValueAttribute(string value) {
			_value = value;
		}

		public string Value {
			get { return _value; }
		}
	}

	/// <summary>
	/// Marks a setting of SmartsheetConnectionStringBuilder.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class MyBrowsableAttribute : Attribute {
	}
}

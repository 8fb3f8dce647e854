using System;

namespace System.Data.CData.REST {
	/// <summary>
	/// The comma-separated values a setting of RESTConnectionStringBuilder offers (read by
	/// RESTConnectionStringBuilderConverter.GetStandardValues); as in the other providers of the product.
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
	/// Marks a setting of RESTConnectionStringBuilder.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class MyBrowsableAttribute : Attribute {
	}
}

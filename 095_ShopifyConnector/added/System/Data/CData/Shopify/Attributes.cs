using System;

namespace System.Data.CData.Shopify {
	/// <summary>
	/// The comma-separated values a setting of ShopifyConnectionStringBuilder offers (read by
	/// ShopifyConnectionStringBuilderConverter.GetStandardValues); as in the other providers of the product.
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
	/// Marks a setting of ShopifyConnectionStringBuilder.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class MyBrowsableAttribute : Attribute {
	}
}

using System;
using System.Data.CData;
using System.Data.CData.Square;
using System.Data.Common;

namespace System.Data.CData.Square {
	/// <summary>
	/// Creates a attribute to store a candidate properties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple = false)]
	public sealed class CandidateValueAttribute : Attribute {
		/// <summary>
		/// Comma-separated list read by SquareConnectionStringBuilderConverter.GetStandardValues to
		/// build the drop-down choices.
		/// </summary>
		private string _value;
    
		/// <summary>
		/// String representation of the candidate properties.
		/// </summary>
		public string Value {
			get {
				return _value;
			}
		}
    
		/// <summary>
		/// Creates a new attribute to store a candidate properties.
		/// </summary>
		/// <param name="value">String representation of the candidate properties.</param>
		public CandidateValueAttribute(string value) {
			_value = value;
		}
	}
  
	/// <summary>
	/// Creates a attribute to specify the browsable type of a property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple = false)]
	public sealed class MyBrowsableAttribute : Attribute {
		/// <summary>
		/// Defaults to 0 when NamedInt is never set.
		/// </summary>
		private int namedInt;

		/// <summary>
		/// Creates a new attribute to specify a property's browsable type.
		/// </summary>
		public MyBrowsableAttribute() {
		}

		/// <summary>
		/// Versions of the provider.
		/// </summary>
		public int NamedInt {
			get {
				return namedInt;
			}
			set {
				namedInt = value;
			}
		}
	}
}

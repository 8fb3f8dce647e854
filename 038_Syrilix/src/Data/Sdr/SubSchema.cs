/*
 * A Schema that is also an IField, so a nested group of fields can sit in a parent schema as a
 * single field. That field is typed Record, defaults to an empty Record, is read-only and is not
 * nullable.
 */
using System.Linq;
using System.Collections.Generic;

namespace Syrilix.Data.Sdr
{
	internal class SubSchema : Schema, IField
	{
		public SubSchema(string name)
			: this(name, new IField[0])
		{
		}

		public SubSchema(string name, IEnumerable<IField> fields)
		{
			Name = name;
			DataType = typeof(Record);
			DefaultValue = new Record();
			MaxLength = Limit.Unrestricted;
			IsReadOnly = true;
			IsNullable = false;
			AddFields(fields);
		}

		/// <summary>
		/// Fields are cloned one by one, but the DefaultValue reference is shared with the
		/// original.
		/// </summary>
		public IField Clone()
		{
			return new SubSchema(Name, Fields.Select(x => x.Clone()))
				   {
					   DataType = DataType,
					   DefaultValue = DefaultValue,
					   MaxLength = MaxLength,
					   IsReadOnly = IsReadOnly,
					   IsNullable = IsNullable,
					   Culture = Culture,
					   Alias = Alias,
					   _displayName = _displayName
				   };
		}

		public string Alias { get; set; }
		public System.Type DataType { get; set; }
		public object DefaultValue { get; set; }
		public bool IsNullable { get; set; }
		public bool IsReadOnly { get; set; }
		public Limit MaxLength { get; set; }
		public string Name { get; set; }
		private string _displayName;
		/// <summary>
		/// Falls back to Name when no display name is set or it is empty.
		/// </summary>
		public string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(_displayName))
				{
					return _displayName;
				}
				return Name;
			}
			set { _displayName = value; }
		}
	}
}

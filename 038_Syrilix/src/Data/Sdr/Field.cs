/*
 * Describes one schema column: its name, type, default value, length limit and flags. Both
 * constructors go through Initialize, which checks the name and type before setting properties.
 * Setting DataType tries to convert the current default to the new type. Clone copies every
 * setting, including the alias and display name.
 */
using System;
using Syrilix.Common;

namespace Syrilix.Data.Sdr
{
	internal class Field : IField
	{
		public Field(string name, Type type) 
			: this(name, type, type.GetDefaultValue(), Limit.Unrestricted)
		{
		}

		public Field(string name, Type type, object defaultValue, Limit maxLength, bool isReadOnly = false, bool isNullable = true)
		{
			Initialize(name, type, defaultValue, maxLength, isReadOnly, isNullable);
		}

		private void Initialize(string name, Type type, object defaultValue, Limit maxLength, bool isReadOnly = false, bool isNullable = true)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			ErrorHandling.CheckForNull("type", type);
			this.Name = name;
			// DefaultValue and IsNullable are assigned before DataType so that the DataType setter
			// sees them and can convert the default to the type.
			this.DefaultValue = defaultValue;
			this.IsNullable = isNullable;
			this.DataType = type;
			this.MaxLength = maxLength;
			this.IsReadOnly = isReadOnly;
		}

		public string Name { get; set; }
		public string Alias { get; set; }
		private string _displayName;
		public string DisplayName
		{
			get
			{
				if (String.IsNullOrEmpty(_displayName))
				{
					return Name;
				}
				return _displayName;
			}
			set { _displayName = value; }
		}

		public IField Clone()
		{
			return new Field(Name, DataType, DefaultValue, MaxLength, IsReadOnly, IsNullable)
			{
				Alias = Alias,
				DisplayName = DisplayName
			};
		}

		private Type _dataType;
		public Type DataType
		{
			get { return _dataType; }
			set
			{
				_dataType = value;
				// A null default on a nullable field is left alone; otherwise the default is
				// replaced only when conversion succeeds, and the old value stays when it fails.
				if (DefaultValue == null && IsNullable)
				{
					return;
				}
				object dummy;
				if (DefaultValue.TryConvert(_dataType, out dummy))
				{
					DefaultValue = dummy;
				}
			}
		}
		public object DefaultValue { get; set; }
		public Limit MaxLength { get; set; }
		public bool IsReadOnly { get; set; }
		public bool IsNullable { get; set; }

		public override string ToString()
		{
			return string.Format("{0} : {1}", Name, DataType);
		}
	}
}

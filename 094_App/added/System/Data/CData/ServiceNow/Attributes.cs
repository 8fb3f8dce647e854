using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace System.Data.CData.ServiceNow {
	/// <summary>
	/// The values a connection property offers in the property grid (comma-separated), read by
	/// ServiceNowConnectionStringBuilderConverter.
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

	/// <summary>Marks a connection property the designer shows.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class MyBrowsableAttribute : Attribute {
	}

	/// <summary>
	/// Lets the property grid edit a property as text and offer the values of its
	/// CandidateValueAttribute.
	/// </summary>
	public class ServiceNowConnectionStringBuilderConverter : TypeConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
			return value as string;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			return value as string;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			CandidateValueAttribute attribute = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
			if (attribute != null) {
				return new StandardValuesCollection(attribute.Value.Split(','));
			}
			return base.GetStandardValues(context);
		}
	}

	/// <summary>Picks a file for a property in the property grid.</summary>
	public class FileSelector : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			OpenFileDialog selectFile = new OpenFileDialog();
			selectFile.CheckFileExists = false;
			return selectFile.ShowDialog() == DialogResult.OK ? selectFile.FileName : value;
		}
	}

	/// <summary>Picks a folder for a property in the property grid.</summary>
	public class FolderSelector : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			FolderBrowserDialog selectFolder = new FolderBrowserDialog();
			return selectFolder.ShowDialog() == DialogResult.OK ? selectFolder.SelectedPath : value;
		}
	}
}

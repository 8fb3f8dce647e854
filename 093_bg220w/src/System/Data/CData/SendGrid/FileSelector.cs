using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.SendGrid {

  /// <summary>
  /// A custom FileSelector component
  /// </summary>
  public class FileSelector : UITypeEditor {
    /// <summary>
    /// A button that displays an Ellipses
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }
    /// <summary>
    /// Overrides the EditValue function and opens a custom dialog box. 
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      OpenFileDialog dialog = new OpenFileDialog();
      // The dialog accepts a file name that does not exist yet, so a new output file can be
      // chosen.
      dialog.CheckFileExists = false;
      if(dialog.ShowDialog() == DialogResult.OK) {
        return dialog.FileName;
      }
      // When the dialog is cancelled, the previous value is kept rather than cleared.
      return value;
    }
  }

  /// <summary>
  /// A custom folderSelector component
  /// </summary>
  public class FolderSelector : UITypeEditor {
    /// <summary>
    /// A button that displays an Ellipses
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }
    /// <summary>
    /// Overrides the EditValue function and opens a custom dialog box. 
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      FolderBrowserDialog dialog = new FolderBrowserDialog();
      if(dialog.ShowDialog() == DialogResult.OK) {
        return dialog.SelectedPath;
      }
      // When the dialog is cancelled, the earlier path stays in place.
      return value;
    }
  }

  /// <summary>
  /// An attribute to signify a context when the given value is the accepted value for a dependent property;
  /// when the presented value is the acceptable candidate value for another property's context.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=false)]
  public sealed class CandidateValueAttribute : Attribute {
    private string _value;
    /// <summary>
    /// The candidate value that this Attribute represents.
    /// </summary>
    public string Value {
      get { return _value; }
    }
    /// <summary>
    /// Constructs a new instance of CandidateValueAttribute.
    /// </summary>
    /// <param name="value">The candidate value that this Attribute represents.</param>
    public CandidateValueAttribute(string value) {
      // The string is stored as given. Each comma separates one entry in the standard values list
      // the converter offers.
      _value = value;
    }
  }

  /// <summary>
  /// Custom Browsable Attribute that takes an integer value. 
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class MyBrowsableAttribute : Attribute {
    private int namedInt;
    /// <summary>
    /// Constructs a new instance of MyBrowsableAttribute.
    /// </summary>
    public MyBrowsableAttribute() {
    }

    /// <summary>
    /// Get or set the integer that should be used to indicate if a property is browsable;
    /// </summary>
    public int NamedInt {
      get { return namedInt; }
      set { namedInt = value; }
    }

  }
}

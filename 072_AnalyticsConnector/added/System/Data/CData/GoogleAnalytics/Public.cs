using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Windows.Forms;
using AnalyticsConnector;
using EvdeFen.Sql;

namespace System.Data.CData.GoogleAnalytics {
  /// <summary>Fired when the provider writes a log message.</summary>
  public delegate void LogEventHandler(object sender, string message);

  /// <summary>Fired when a transformation is applied to a schema or a row.</summary>
  public delegate void SyncTransformEventHandler(object sender, TransformEventArgs e);

  /// <summary>Fired before a data adapter's row command runs.</summary>
  public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

  /// <summary>
  /// A schema definition a caller gives the connection: the table scripts it holds (their names) and a script's text.
  /// </summary>
  public interface ISchemaDefinition {
    IList<string> ListSchemas();

    string GetSchema(string name);
  }

  /// <summary>A transaction of the connection (the service has none: commit and rollback change nothing unless the source has transactions).</summary>
  public class GoogleAnalyticsTransaction : DbTransaction {
    private readonly GoogleAnalyticsConnection connection;
    private readonly IsolationLevel isolationLevel;

    public GoogleAnalyticsTransaction(GoogleAnalyticsConnection connection) : this(connection, IsolationLevel.Unspecified) {
    }

    public GoogleAnalyticsTransaction(GoogleAnalyticsConnection connection, IsolationLevel isolationLevel) {
      this.connection = connection;
      this.isolationLevel = isolationLevel;
    }

    protected override DbConnection DbConnection {
      get { return connection; }
    }

    public override IsolationLevel IsolationLevel {
      get { return isolationLevel; }
    }

    public override void Commit() {
      if (isolationLevel != IsolationLevel.Unspecified) {
        connection.M().Access.CommitTransaction();
      }
    }

    public override void Rollback() {
      if (isolationLevel != IsolationLevel.Unspecified) {
        connection.M().Access.RollbackTransaction();
      }
    }
  }

  /// <summary>The provider's data adapter (RowUpdating: before each row's command runs).</summary>
  public class GoogleAnalyticsDataAdapter : DbDataAdapter {
    public event RowUpdatingEventHandler RowUpdating;

    public GoogleAnalyticsDataAdapter() {
    }

    public GoogleAnalyticsDataAdapter(GoogleAnalyticsCommand selectCommand) {
      SelectCommand = selectCommand;
    }

    protected override void OnRowUpdating(RowUpdatingEventArgs value) {
      RowUpdatingEventHandler handler = RowUpdating;
      if (handler != null) {
        handler(this, value);
      }
    }
  }

  /// <summary>The values a connection property may take (a comma-separated list).</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public sealed class CandidateValueAttribute : Attribute {
    public readonly string[] Values;

    public CandidateValueAttribute(string values) {
      Values = values.Split(',');
    }
  }

  /// <summary>Marks a connection property that only some schemas use (its condition is in the property table).</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public sealed class MyBrowsableAttribute : Attribute {
  }

  /// <summary>Offers a connection property's candidate values (CandidateValueAttribute) in a property grid.</summary>
  public class GoogleAnalyticsConnectionStringBuilderConverter : StringConverter {
    private static CandidateValueAttribute Candidates(ITypeDescriptorContext context) {
      return context == null || context.PropertyDescriptor == null ? null : (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return Candidates(context) != null;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      CandidateValueAttribute candidates = Candidates(context);
      return new StandardValuesCollection(candidates == null ? new string[0] : candidates.Values);
    }
  }

  /// <summary>Lists the connection string builder's properties in a property grid by name.</summary>
  public class GoogleAnalyticsConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
    public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
      return TypeDescriptor.GetProperties(value, attributes, true).Sort();
    }
  }

  /// <summary>Picks a folder for a connection property.</summary>
  public class FolderSelector : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = value as string }) {
        return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : value;
      }
    }
  }

  /// <summary>Picks a file for a connection property.</summary>
  public class FileSelector : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      using (OpenFileDialog dialog = new OpenFileDialog { FileName = value as string, CheckFileExists = false }) {
        return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : value;
      }
    }
  }
}

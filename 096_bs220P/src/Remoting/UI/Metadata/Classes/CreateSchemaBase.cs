/*
 * Abstract base that builds a schema script for a table from request parameters and writes it as
 * "<TableName>.rsd" into the folder given by "location". Generate stores the request and
 * connection in fields before anything else, so the abstract methods implemented by subclasses can
 * read them. Generate then checks the folder and any existing file and confirms that every
 * per-column parameter list has the same count. Next it assembles an info block from
 * GetScriptInfoAttributes and GenerateMetadataOutput, appends GetRSDProperties, and adds one
 * script block for each METHODS entry whose GenerateScript output is not empty. After a successful
 * write it reports AffectedTables as "1".
 */
using System;
using System.Text;

namespace Remoting.UI.Metadata.Classes
{
  abstract class CreateSchemaBase : RSDGenerator
  {
    
      
    public string GetApiInfo()
    {
      string text = null;

      return text;
    }

    /// <summary>
    /// Assigned by Generate before any abstract method is called, and it keeps the last request
    /// handled.
    /// </summary>
    protected internal CRequest request;
    protected internal IRemoteConnection connection;

    public void DoAction(CRequest request)
    {
      Generate(request);
    }




    /// <summary>
    /// This order is the order in which the script blocks appear in the output.
    /// </summary>
    public static string[] METHODS = new string[] { "GET", "POST", "MERGE", "DELETE" };

    public void Generate(CRequest request)
    {
      this.request = request;
      
      this.connection = (IRemoteConnection)request.GetParam("connection");

      string location = request.GetParamText("location");
      string tableName = request.GetParamText("TableName");
      string description = "";
      // When this is true and the target file already exists, generation is skipped instead of
      // throwing.
      bool replace = Parsers.ObjectParser.ParseBooleanDefault(request.GetParamText("CreateNotExist"), false);

      
      // For example, TableName "Orders" gives the file name "Orders.rsd", which Common.AddFileName
      // joins to location.
      string RSDFileName = Common.AddFileName(location, tableName + ".rsd");

      if (!Common.FolderExists(location))
      {
        throw Common.MakeException("CreateSchemaBase", "The {0} folder does not exist.", location);
      }
      else if (Common.FileExists(RSDFileName))
      {
        if (replace)
        {
          // Nothing is written, so the request reports zero affected tables.
          request.SetVariable("AffectedTables", "0");
          request.Done();
          return;
        }
        else
        {

          throw Common.MakeException("CreateSchemaBase", "The {0} file exists.", RSDFileName);
        }
      }

      StringBuilder sb = new StringBuilder();
      sb.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:other=\"http://apiscript.com/ns?v1\">\n\n");
      // The description is always empty here and the version is fixed at 20. The opening tag stays
      // open, so the attributes from GetScriptInfoAttributes land inside it after the trailing
      // space.
      sb.Append("  <api:info title=\"" + tableName + "\" desc=\"" + description + "\" other:version=\"20\" " + GetScriptInfoAttributes());
      sb.Append(">\n");
      sb.Append("    <!-- You can modify the name, type, and column size here.  The name must match the values in the api:script block below -->\n");
        int columnCount = request.GetParamCount("ColumnNames");

      // For example, three ColumnNames with only two ColumnSizes throws here, before any column
      // metadata is appended or anything is written.
      if (columnCount != request.GetParamCount("ColumnAutoIncrements") ||
          columnCount != request.GetParamCount("ColumnDataTypes") ||
          columnCount != request.GetParamCount("ColumnSizes") ||
          columnCount != request.GetParamCount("ColumnScales") ||
          columnCount != request.GetParamCount("ColumnIsKeys") ||
          columnCount != request.GetParamCount("ColumnIsNulls") ||
          columnCount != request.GetParamCount("ColumnDefaults"))
      {
        throw Common.MakeException("Create SchemaBase", "The count of attribute for columns does not match.");
      }

      sb.Append(GenerateMetadataOutput());
      sb.Append("  </api:info>\n\n");

      sb.Append(GetRSDProperties());

      for (int i = 0; i < METHODS.Length; i++)
      {
        string scriptBody = GenerateScript(METHODS[i]);
        // An empty body drops that method's script block, which lets a subclass leave out a verb.
        if (!Common.IsEmpty(scriptBody))
        {
          sb.Append("  <api:script method=\"").Append(METHODS[i]).Append("\">\n");
          sb.Append(scriptBody);
          sb.Append("  </api:script>\n");
        }
      }
      sb.Append("</api:script>");

      try
      {
        Common.WriteContent(request, sb.ToString(), RSDFileName, 2, false);
        request.SetVariable("AffectedTables","1");
        request.Done();
      }
      catch (Exception e)
      {
        // Only failures during writing or Done are wrapped here; the folder, file and count checks
        // throw their own messages.
        throw Common.MakeException("CreateSchemaBase", "Writing CreateSchema script is failed. Error:{0}", Common.GetErrorMessage(e));
      }

    }
    protected internal abstract string GenerateMetadataOutput();

    protected internal abstract string GetRSDProperties();
    
    protected internal abstract string GenerateScript(string method);
    /// <summary>
    /// The default adds no extra attributes to the info tag.
    /// </summary>
    protected internal virtual string GetScriptInfoAttributes()
    {
      string s = "";

      return s;

    }
  }
}

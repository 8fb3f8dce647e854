/*
 * Generates a schema document for one table and writes it to the file named by the request.
 * DoAction records the action on the connection, calls GenerateSchema, writes the returned text
 * through Common.WriteContent, then sets the result variable and finishes the request.
 * GenerateSchema reads table and column metadata from the connection object, renames the table
 * after the target file through ApplyFileSchemaInfo, and copies any "rsdattr:" parameters into the
 * request properties. It then passes all of this to the RSD parser. GetApiInfo only returns a
 * fixed description of the accepted inputs and the output.
 */
using System;
using EvdeFen.Sql;

namespace Remoting.UI.Metadata.Classes
{
  class CreateSchema : RSDGenerator
  {
    public string GetApiInfo()
    {
        string text = "<mirorel:info title=\"CreateSchema\" desc=\"Creates a schema file for the specified table.\">\r\n  <input name=\"TableName\"       desc=\"The name of the table.\" required=\"True\"/>\r\n  <input name=\"FileName\"        desc=\"The full file path and name of the schema to generate.\" required=\"True\"/>\r\n  <input name=\"SimplifyNames\"   desc=\"Whether to output simple names for columns or not. Default is to simplify.\">\r\n  <input name=\"GetOp\"           desc=\"The name of the op used for executing a get.\"/>\r\n  <input name=\"PostOp\"          desc=\"The name of the op used for executing an insert.\"/>\r\n  <input name=\"MergeOp\"         desc=\"The name of the op used for executing an update.\"/>\r\n  <input name=\"DeleteOp\"        desc=\"The name of the op used for executing a delete.\"/>\r\n  <input name=\"GetDeletedOp\"    desc=\"The name of the op used for executing a getdeleted.\"/>\r\n  <output name=\"Result\"      desc=\"Returns Success or Failure.\"/>\r\n</mirorel:info>";

        return text;
    }
    public virtual void DoAction(CRequest request)
    {

      // The "connection" parameter is cast here to IRemoteConnection and in GenerateSchema to
      // IDataConnection, so the same object must implement both interfaces.
      IRemoteConnection connection = (IRemoteConnection)request.GetParam("connection");

      connection.PerformAction("createschema", "CreateSchema");

      string rsd = GenerateSchema(request);

      Common.WriteContent(request, rsd, request.GetParamText("FileName"), 2, false);

      // This is reached only after writing returns, so an exception from generation or writing
      // leaves the result unset and the request not marked done here.
      request.SetVariable("result", "success");

      request.Done();
    }


    private string GenerateSchema(CRequest request)
    {
        
        EvdeFen.Sql.IDataConnection conn = (EvdeFen.Sql.IDataConnection)request.GetParam("connection");
        
        // CatalogName and SchemaName are passed through ParseStringDefault with null as the
        // default, while TableName is used as given.
        string catalog  = Parsers.ObjectParser.ParseStringDefault(request.GetParamText("CatalogName"),null);
        string schema = Parsers.ObjectParser.ParseStringDefault(request.GetParamText("SchemaName"), null);
        string table = request.GetParamText("TableName");

        // Load the table info.
        try
        {
            // The property is "true" only around the two metadata lookups and is set back to
            // "false" after them; errors from setting it are swallowed so that connections without
            // this property still work.
            conn.SetConnectionProperty("_ignore_generateschemafiles", "true");
        }
        catch (Exception ignore) { }
        TableInfo ti = Parsers.SQLParser.CallGetTables(conn, catalog ,schema, table, true, false);
        // The table name in the metadata is replaced by the name part of the target file before
        // the parser sees it.
        ti = ApplyFileSchemaInfo(ti, request.GetParamText("FileName"));
        ColumnInfo[] cols = Parsers.SQLParser.CallGetColumns(conn, null, schema, table);

        try
        {
            conn.SetConnectionProperty("_ignore_generateschemafiles", "false");
        }
        catch (Exception ignore) { }

        // Apply attributes
        Properties properties = request.GetProps();
        // A context key such as "rsdattr:x" stores its parameter value under property "x", because
        // the prefix length is cut off.
        foreach (string item in request.GetContext().FindAll("rsdattr:*"))
        {
            properties.SetProperty(item.Substring("rsdattr:".Length), request.GetParamText(item));
        }

        // Parse the properties.
        bool simplifyNames = Parsers.ObjectParser.ParseBooleanDefault(request.GetParamText("SimplifyNames"), true);

        // Simple names are used only when both the request and the connection allow them, and each
        // setting defaults to true; for example, SimplifyNames=true with UseSimpleNames=false
        // gives false.
        if(simplifyNames)
            simplifyNames = Parsers.ObjectParser.ParseBooleanDefault(conn.GetConnectionProperty("UseSimpleNames"), true);

        string rsdfile = Parsers.RSDParser.ParseTableInfo(ti, cols, properties, request.GetParamText("GetOp"), request.GetParamText("PostOp"), request.GetParamText("MergeOp"), request.GetParamText("DeleteOp"), request.GetParamText("GetDeletedOp"), simplifyNames);

        return rsdfile;
        


    }

    public TableInfo ApplyFileSchemaInfo(TableInfo ti, string fileLocation)
    {
      // With no file location, the metadata is returned unchanged.
      if (Common.IsEmpty(fileLocation))
      {
        return ti;
      }
      try
      {

        string filename = Common.GetFileName(fileLocation);
        // Only the name is replaced, with the result of Common.GetFileName; every other field is
        // copied from ti. If anything throws, the original ti is returned.
        return TableInfo.CreateFrom(ti, ti.GetCatalogName(), ti.GetSchemaName(), filename, ti.GetTableType(), ti.GetProperties(), ti.GetRemark(), ti.GetIsHidden());
      }
      catch (Exception ignore)
      {
          return ti;
      }

    }

  }
  
}

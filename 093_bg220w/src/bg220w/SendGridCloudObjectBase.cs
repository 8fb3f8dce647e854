using System;
using EvdeFen.Sql;

namespace bg220w {
#region Microsoft

// Place C# using statements that can be resolved by microsoft here

#endregion Microsoft;

#if CARBON_IS_NET_FWK

#region Microsoft.NETFramework

// Place C# using statements that can be resolved by microsoft.net.framework here

#endregion Microsoft.NETFramework;

#endif

#if CARBON_IS_NET_STANDARD

#region Microsoft.NETStandard

// Place C# using statements that can be resolved by microsoft.netstandard here

#endregion Microsoft.NETStandard;

#endif

#if CARBON_IS_NET_CORE

#region Microsoft.NETCore

// Place C# using statements that can be resolved by microsoft.netcore here

#endregion Microsoft.NETCore;

#endif

#region Project

// Place C# using statements from this project here

#endregion Project;

/// <summary>
/// SendGrid CloudObjects Base.
/// </summary>
internal class SendGridCloudObjectBase {

// error detection settings handed to the reader;
public static string[] ErrorPaths = new string[] { "/json/errors/[1]/message" };
public static string[] ErrorMessagePaths = new string[] { "/json/errors/[1]/message" };
public static string[] RetryMessages = new string[] { "too many requests" };

// data type codes of date and timestamp columns;
private const int DateDataType = 5;
private const int TimestampDataType = 6;

// private variables;
protected internal OperationContext Region = null; // Please note that this variable was inserted by the resolution of the __EvdeFenRegion method
protected internal NamedValueItem Reader = null; // Please note that this variable was inserted by the resolution of the __EvdeFenConnection method
protected internal SqlParser Query = null; // Please note that this variable was inserted by the resolution of the __EvdeFenQuery method

// internal variables;
protected internal string TableName = null;
protected internal IDataConnection Connection = null;
protected internal TableColumns Table = null;
protected internal SendGridUrlBuilder UrlBuilder = null;

// Statement Variables
private StatementType statementType;

// default constructor;
public SendGridCloudObjectBase() {} 

// internal methods - accessible to other classes in Data.SendGrid.
protected internal void Initialize(OperationContext region) {

// Assign the local __Event to the __EvdeFenRegion.;
this.Region = region;

// Now we should callback into the EvdeFen object to retrieve our state information.;
this.Connection = (IDataConnection)region.Tq("connection");
this.Query = (SqlParser)region.Tq("query");

// Can be null if this is CompleteRowCount or something like that.;

// Initialize a reader;
if ( this.Reader == null ) this.Reader = region.TH();

// Make sure we pull info from the __event.;
this.Reader.Tg(region.TT());

// Add all the relevant data to the reader;
ConnectionPropertyFiller.C(region, this.Reader);

// Tell the reader how to recognize error responses.;
TextHelpers.a(this.Reader, ErrorPaths, new string[] { "" }, ErrorMessagePaths, RetryMessages, "CONTAINS", null, null, "json");

// If we have a valid query, convert it into a select statement so we can parse it.;
this.ParseStatement();
}

private void ParseStatement() {

if(this.Query != null && !this.Query.IsStoredProcedure()) 
{
this.statementType = this.Query.GetStatementType();
this.TableName = this.Query.GetStatement().GetTableName();

if (this.statementType == StatementType.SELECT || this.statementType == StatementType.UPDATE || this.statementType == StatementType.DELETE || this.statementType == StatementType.INSERT)
{
// Determine what table we are.;
Table = TV.G(this.Region, this.TableName);

this.UrlBuilder = new SendGridUrlBuilder(this.Query.GetStatement(), this.Table, this.statementType);
}
else
{
throw new OperationException("Invalid Statement", "'{0}' statement is not supported.", this.statementType.ToString());
}
}
}

///// <summary>
///// GetRepeatElementPath - returns the path to repeat the return row set on.
///// </summary>
///// <param name="isInsert">Specifies if we have an insert or not.</param>
public string GetRepeatElementPath(bool isInsert) {

// For inserts, if we pulled back just a single row, we need to look at the _xmlid attribute.;
if (!TextHelpers.oW(Reader.Tl("xpathbyid")) && isInsert)
{
return Reader.Tl("xpathbyid");
}
else if (!TextHelpers.oW(Reader.Tl("xpath")) && !isInsert)
{
return Reader.Tl("xpath");
}
else
{
return (TextHelpers.CB("recipients", this.TableName)) ? (isInsert ? "/json" : "/json/recipients") : (isInsert ? "/json" : "/json/result");
}
}

protected internal string BuildPostData(string tableName, pKY<string> passedColumns) {

JsonBodyWriter json = new JsonBodyWriter();
pKY<string> missingColumns = new pKY<string>();

SqlCollection<SqlColumn> columns = Query.GetStatement().GetColumns();

// Loop through all the data columns.;
foreach (SqlColumn column in columns)
{
ColumnInfo info = Table.v(column.GetColumnName());
string value = column.GetValueExpr().Evaluate().GetValueAsString("");

//To pass the proper time to sendat
if (TextHelpers.CB(tableName, "Schedules") && TextHelpers.CB(info.GetColumnName().ToLower(), "sendat") && TextHelpers.oW(value))
{
	DateTimeValue now = DateTimeValue.E();
	value = now.ToString();
	Reader.nT("sendat", value);								
}

if (!info.GetIsReadonly() && !TextHelpers.oW(value))
{

// get the column path.;
string path = info.GetColumnName();
bool skip = false;
using (WGB<string> passed = passedColumns.S())
{
while (passed.MoveNext())
{
// Check to see if this guy was passed; skip it if so.;
if (TextHelpers.CB(path, passed.Current))
{
skip = true;
break;
}
}
}

if (TextHelpers.CB(TV.fO(this.statementType), "UPDATE") && TextHelpers.CB(tableName, "cancelscheduledsends") && TextHelpers.CB(info.GetColumnName(), "batchid"))
{
skip = true;
}

// Only if it wasn't passed;
if (!skip)
{

// Jump over to MetaLayer to figure out the base ADO type we are expecting.;
string dataType = DataTypeNames.Q(info.GetDataType());

if (! TextHelpers.oW(info.GetExtraInfo("other:aggregate")) && !TextHelpers.CB(TextHelpers.rg(path), "categories"))
{
dataType = "aggregate"; // loads as string in list and csv files
}

if(! TextHelpers.oW(info.GetExtraInfo("other:xpath"))) 
{
path = info.GetExtraInfo("other:xpath");
}
else if(! TextHelpers.oW(info.GetExtraInfo("other:outputname")))
{
path = info.GetExtraInfo("other:outputname");
}

// Map it to a variant type for JSON writing.;
int variantType = TV.JL(dataType, BodyValueKind<WH>.o);

value = TV.Kg(value, dataType, "word");

if ((info.GetDataType() == DateDataType || info.GetDataType() == TimestampDataType) )
{

try
{
value = DateTimeValue.J(value, false, true).FH(TextHelpers.CB(tableName, "Recipients") ? "MM/dd/yyyy" : "yyyy-MM-dd'T'HH:mm:ssZ");
}
catch(Exception) {}
}


if(TextHelpers.CB(tableName, "apikeys") || TextHelpers.CB(tableName, "teammates"))
{
if(!TextHelpers.CB(info.GetColumnName(), "apikeyid"))
{
if (TextHelpers.CB(info.GetColumnName(), "scopes"))
{
string[] scopes = TextHelpers.rS(value, ",");
for (int i = 0; i < scopes.Length; i++) {
json.X("/json/" + (path).ToLower() + "[" + i + "]", scopes[i], variantType);
}
}
else
json.X("/json/" + (path).ToLower(), (value), variantType);
}
}
else if (TextHelpers.CB(tableName, "globalunsubscribes") && TextHelpers.CB(path, "recipient_emails"))
	{
		json.X("/json/" + (path).ToLower() +"[" +0+ "]", (value), variantType);
	}
	else
{
json.X("/json/"+(path).ToLower(), (value), variantType);
}

}
}
else
{

if (!TextHelpers.oW(info.GetExtraInfo("other:required")) && TextHelpers.oW(value) && TextHelpers.CB(TV.fO(this.statementType), "INSERT"))
{
missingColumns.Add(info.GetColumnName());
}
else if (!TextHelpers.oW(info.GetExtraInfo("other:requiredUpdate")) && TextHelpers.oW(value) && TextHelpers.CB(TV.fO(this.statementType), "UPDATE"))
{
missingColumns.Add(info.GetColumnName());
}
}
}

if (missingColumns.nH() > 0)
{
TextBuilder names = new TextBuilder();
int count = 0;
using (WGB<string> missing = missingColumns.S())
{
while (missing.MoveNext())
{
names.qT(count == 0 ? missing.Current : ", " + missing.Current);
count++;
}
}

string verb = (missingColumns.nH() > 1) ? "are" : "is";
throw new OperationException("SendgridException", names + " " + verb + " required to " + TV.fO(this.statementType) + " into " + tableName + ".");
}

var postData = json.ToString();
	
if (TextHelpers.CB(tableName, "Recipients"))
{
	postData = "[" + postData + "]";
}
else if(TextHelpers.rg(postData).Contains("condition"))
{
	postData = BuildConditions(postData);
}
else if(TextHelpers.CB("MarketingCampaigns",tableName))
{
	postData = FormatCampaignJson(postData);
}
return postData;
}

	private class Condition {
		public string Field;
		public string Value;
		public string Operator;
		public string AndOr;

		public Condition() {
			Field = ""; Value = ""; Operator = ""; AndOr = "";
		}
	}

	private string BuildConditions(string json) {
		var conditionIndexes = new WGi<string>();
		var conditions = new WGi<Condition>();
		json = json.Substring(1);
		json = TextHelpers.ac(json, "\r\n", "");
		json = TextHelpers.ac(json, " ", "");
		
		var pairs = WjR.nc(json, ",");

		foreach (string pair in pairs)
		{
			var parts = WjR.nc(pair, ":");
			var key = parts[0]; 
			var value = parts[1];

			if (pair.Contains("conditions")) 
			{
				key = TextHelpers.ac(key, "\"", "");
				key = TextHelpers.ac(key, "{", "");
				key = TextHelpers.ac(key, "}", "");
				value = TextHelpers.ac(value, "\"", "");
				value = TextHelpers.ac(value, "{", "");
				value = TextHelpers.ac(value, "}", "");

				key = TextHelpers.ac(key, "conditions_", "");
				var index = WjR.Ms(key, key.Length -1, key.Length);

				if(!conditionIndexes.Contains(index)) 
				{
					conditionIndexes.Add(index);
					conditions.Add(new Condition());
					json = TextHelpers.ac(json,pair+",", "|conditionsPlaceHolder"+ int.Parse(index) +"|");
				} 
				else 
				{
					json = TextHelpers.ac(json,pair+",", "");
					json = TextHelpers.ac(json,pair, "");
				}

				key = TextHelpers.ac(key, "_"+index, "");
				
				if(TextHelpers.CB("field", key)) 
				{
					conditions.qR().Field = value;
				}
				if(TextHelpers.CB("value", key)) 
				{
					conditions.qR().Value = value;
				}
				if(TextHelpers.CB("operator", key)) 
				{
				if(TextHelpers.CB("!=", value))
				{
					value="ne";
				}
				if(TextHelpers.CB("=",value))
				{					
					value ="eq";
				}
				if(TextHelpers.CB(">=", value) || TextHelpers.CB(">", value))
				{
					value = "gt";
				}
				if(TextHelpers.CB("<", value) || TextHelpers.CB("<=", value))
				{
					value = "lt";
				}
					conditions.qR().Operator = value;				
				}
				if(TextHelpers.CB("and_or", key)) 
				{
					conditions.qR().AndOr = value;
				}
			}
		}

		int position = 0;
		foreach(Condition condition in conditions) 
		{
			int conditionIndex = conditions.IndexOf(condition);
			var entry = ((conditionIndex == 0)?
			"\"conditions\": [\r\n":"")+
			"\t{\r\n\t\t\"field\":\""+condition.Field+
			"\",\r\n\t\t\"value\":\""+condition.Value+
			"\",\r\n\t\t\"operator\":\""+condition.Operator+
			"\",\r\n\t\t\"and_or\":\""+condition.AndOr+
			"\"\r\n\t}";

			if(conditionIndex != conditions.qp() - 1)
			{
				entry += ",\r\n";
			} 
			else 
			{
				entry += "\r\n]";
			}

			if(TextHelpers.oW(condition.Field) || TextHelpers.oW(condition.Value)
			   || TextHelpers.oW(condition.Operator)) 
			{
				throw new OperationException("500", "Conditions where not generated properly.");
			}

			json = TextHelpers.ac(json, "|conditionsPlaceHolder"+ conditionIndexes.qH(position++) +"|", entry);
		}

		string result = "{"+ json + "}";
		return result;
	}


	private string FormatArrayProperty(string json, string property, string type) {
		int start = json.IndexOf(property);

		if (start == - 1) {
			return json;
		}

		bool afterColon = false, inValue = false;
		string rawValue = "";
		int valueStart = 0, valueEnd = 0;

		for (int i = start; i < json.Length; i++)
		{
			char c = json[i];

			if (inValue == true)
			{
				if (c == '"')
				{
					valueEnd = i;
					break;
				}
				rawValue += c;
			}

			if (c == ':')
			{
				afterColon = true;
			}

			if (c == '"' && afterColon == true)
			{
				inValue = true;
				valueStart = i;
			}
		}

		var formatted = "";
		var items = WjR.nc(rawValue, ",");
		rawValue = TextHelpers.ac(rawValue, " ", "");

		if (TextHelpers.CB(items[0], "suppression_group_id")) {
			formatted = TextHelpers.CB(type, "integer") ? rawValue : "\"" + rawValue + "\"";
		} else {
			if (items.Length == 1){
				formatted = "[ " + (TextHelpers.CB(type, "integer")? rawValue : "\"" + rawValue + "\"") + " ]";
			} else {
				formatted = "[";
				foreach (string item in items)
				{
					var trimmed = TextHelpers.ac(item, " ", "");
					formatted += TextHelpers.CB(type, "integer") ? trimmed + "," : "\"" + trimmed + "\",";

				}
				formatted = WjR.Ms(formatted, 0, formatted.Length - 1);
				formatted += "]";
			}
		}

		return TextHelpers.ac(json , WjR.Ms(json,valueStart,valueEnd+1), formatted);
	}

	private string FormatCampaignJson(string json) {
		json = WjR.Ms(json, 1, json.Length - 1);

		json = FormatArrayProperty(json, "list_ids", "integer");
		json = FormatArrayProperty(json, "segment_ids", "integer");
		json = FormatArrayProperty(json, "categories", "string");

		return "{"+json+"}";
	}
}

}

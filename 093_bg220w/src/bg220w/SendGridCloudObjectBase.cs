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
protected internal WlH Region = null; // Please note that this variable was inserted by the resolution of the __EvdeFenRegion method
protected internal WVK Reader = null; // Please note that this variable was inserted by the resolution of the __EvdeFenConnection method
protected internal SqlParser Query = null; // Please note that this variable was inserted by the resolution of the __EvdeFenQuery method

// internal variables;
protected internal string TableName = null;
protected internal IDataConnection Connection = null;
protected internal Du Table = null;
protected internal qWW UrlBuilder = null;

// Statement Variables
private StatementType statementType;

// default constructor;
public SendGridCloudObjectBase() {} 

// internal methods - accessible to other classes in Data.SendGrid.
protected internal void Initialize(WlH region) {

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
qpf.C(region, this.Reader);

// Tell the reader how to recognize error responses.;
OD.a(this.Reader, ErrorPaths, new string[] { "" }, ErrorMessagePaths, RetryMessages, "CONTAINS", null, null, "json");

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

this.UrlBuilder = new qWW(this.Query.GetStatement(), this.Table, this.statementType);
}
else
{
throw new Xs("Invalid Statement", "'{0}' statement is not supported.", this.statementType.ToString());
}
}
}

///// <summary>
///// GetRepeatElementPath - returns the path to repeat the return row set on.
///// </summary>
///// <param name="isInsert">Specifies if we have an insert or not.</param>
public string GetRepeatElementPath(bool isInsert) {

// For inserts, if we pulled back just a single row, we need to look at the _xmlid attribute.;
if (!OD.oW(Reader.Tl("xpathbyid")) && isInsert)
{
return Reader.Tl("xpathbyid");
}
else if (!OD.oW(Reader.Tl("xpath")) && !isInsert)
{
return Reader.Tl("xpath");
}
else
{
return (OD.CB("recipients", this.TableName)) ? (isInsert ? "/json" : "/json/recipients") : (isInsert ? "/json" : "/json/result");
}
}

protected internal string BuildPostData(string tableName, pKY<string> passedColumns) {

qX json = new qX();
pKY<string> missingColumns = new pKY<string>();

SqlCollection<SqlColumn> columns = Query.GetStatement().GetColumns();

// Loop through all the data columns.;
foreach (SqlColumn column in columns)
{
ColumnInfo info = Table.v(column.GetColumnName());
string value = column.GetValueExpr().Evaluate().GetValueAsString("");

//To pass the proper time to sendat
if (OD.CB(tableName, "Schedules") && OD.CB(info.GetColumnName().ToLower(), "sendat") && OD.oW(value))
{
	XD now = XD.E();
	value = now.ToString();
	Reader.nT("sendat", value);								
}

if (!info.GetIsReadonly() && !OD.oW(value))
{

// get the column path.;
string path = info.GetColumnName();
bool skip = false;
using (WGB<string> passed = passedColumns.S())
{
while (passed.MoveNext())
{
// Check to see if this guy was passed; skip it if so.;
if (OD.CB(path, passed.Current))
{
skip = true;
break;
}
}
}

if (OD.CB(TV.fO(this.statementType), "UPDATE") && OD.CB(tableName, "cancelscheduledsends") && OD.CB(info.GetColumnName(), "batchid"))
{
skip = true;
}

// Only if it wasn't passed;
if (!skip)
{

// Jump over to MetaLayer to figure out the base ADO type we are expecting.;
string dataType = pWl.Q(info.GetDataType());

if (! OD.oW(info.GetExtraInfo("other:aggregate")) && !OD.CB(OD.rg(path), "categories"))
{
dataType = "aggregate"; // loads as string in list and csv files
}

if(! OD.oW(info.GetExtraInfo("other:xpath"))) 
{
path = info.GetExtraInfo("other:xpath");
}
else if(! OD.oW(info.GetExtraInfo("other:outputname")))
{
path = info.GetExtraInfo("other:outputname");
}

// Map it to a variant type for JSON writing.;
int variantType = TV.JL(dataType, WN<WH>.o);

value = TV.Kg(value, dataType, "word");

if ((info.GetDataType() == DateDataType || info.GetDataType() == TimestampDataType) )
{

try
{
value = XD.J(value, false, true).FH(OD.CB(tableName, "Recipients") ? "MM/dd/yyyy" : "yyyy-MM-dd'T'HH:mm:ssZ");
}
catch(Exception) {}
}


if(OD.CB(tableName, "apikeys") || OD.CB(tableName, "teammates"))
{
if(!OD.CB(info.GetColumnName(), "apikeyid"))
{
if (OD.CB(info.GetColumnName(), "scopes"))
{
string[] scopes = OD.rS(value, ",");
for (int i = 0; i < scopes.Length; i++) {
json.X("/json/" + (path).ToLower() + "[" + i + "]", scopes[i], variantType);
}
}
else
json.X("/json/" + (path).ToLower(), (value), variantType);
}
}
else if (OD.CB(tableName, "globalunsubscribes") && OD.CB(path, "recipient_emails"))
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

if (!OD.oW(info.GetExtraInfo("other:required")) && OD.oW(value) && OD.CB(TV.fO(this.statementType), "INSERT"))
{
missingColumns.Add(info.GetColumnName());
}
else if (!OD.oW(info.GetExtraInfo("other:requiredUpdate")) && OD.oW(value) && OD.CB(TV.fO(this.statementType), "UPDATE"))
{
missingColumns.Add(info.GetColumnName());
}
}
}

if (missingColumns.nH() > 0)
{
WjX names = new WjX();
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
throw new Xs("SendgridException", names + " " + verb + " required to " + TV.fO(this.statementType) + " into " + tableName + ".");
}

var postData = json.ToString();
	
if (OD.CB(tableName, "Recipients"))
{
	postData = "[" + postData + "]";
}
else if(OD.rg(postData).Contains("condition"))
{
	postData = BuildConditions(postData);
}
else if(OD.CB("MarketingCampaigns",tableName))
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
		json = OD.ac(json, "\r\n", "");
		json = OD.ac(json, " ", "");
		
		var pairs = WjR.nc(json, ",");

		foreach (string pair in pairs)
		{
			var parts = WjR.nc(pair, ":");
			var key = parts[0]; 
			var value = parts[1];

			if (pair.Contains("conditions")) 
			{
				key = OD.ac(key, "\"", "");
				key = OD.ac(key, "{", "");
				key = OD.ac(key, "}", "");
				value = OD.ac(value, "\"", "");
				value = OD.ac(value, "{", "");
				value = OD.ac(value, "}", "");

				key = OD.ac(key, "conditions_", "");
				var index = WjR.Ms(key, key.Length -1, key.Length);

				if(!conditionIndexes.Contains(index)) 
				{
					conditionIndexes.Add(index);
					conditions.Add(new Condition());
					json = OD.ac(json,pair+",", "|conditionsPlaceHolder"+ int.Parse(index) +"|");
				} 
				else 
				{
					json = OD.ac(json,pair+",", "");
					json = OD.ac(json,pair, "");
				}

				key = OD.ac(key, "_"+index, "");
				
				if(OD.CB("field", key)) 
				{
					conditions.qR().Field = value;
				}
				if(OD.CB("value", key)) 
				{
					conditions.qR().Value = value;
				}
				if(OD.CB("operator", key)) 
				{
				if(OD.CB("!=", value))
				{
					value="ne";
				}
				if(OD.CB("=",value))
				{					
					value ="eq";
				}
				if(OD.CB(">=", value) || OD.CB(">", value))
				{
					value = "gt";
				}
				if(OD.CB("<", value) || OD.CB("<=", value))
				{
					value = "lt";
				}
					conditions.qR().Operator = value;				
				}
				if(OD.CB("and_or", key)) 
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

			if(OD.oW(condition.Field) || OD.oW(condition.Value)
			   || OD.oW(condition.Operator)) 
			{
				throw new Xs("500", "Conditions where not generated properly.");
			}

			json = OD.ac(json, "|conditionsPlaceHolder"+ conditionIndexes.qH(position++) +"|", entry);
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
		rawValue = OD.ac(rawValue, " ", "");

		if (OD.CB(items[0], "suppression_group_id")) {
			formatted = OD.CB(type, "integer") ? rawValue : "\"" + rawValue + "\"";
		} else {
			if (items.Length == 1){
				formatted = "[ " + (OD.CB(type, "integer")? rawValue : "\"" + rawValue + "\"") + " ]";
			} else {
				formatted = "[";
				foreach (string item in items)
				{
					var trimmed = OD.ac(item, " ", "");
					formatted += OD.CB(type, "integer") ? trimmed + "," : "\"" + trimmed + "\",";

				}
				formatted = WjR.Ms(formatted, 0, formatted.Length - 1);
				formatted += "]";
			}
		}

		return OD.ac(json , WjR.Ms(json,valueStart,valueEnd+1), formatted);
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

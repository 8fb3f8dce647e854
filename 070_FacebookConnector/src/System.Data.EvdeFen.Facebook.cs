/*
 * Orders DataRow objects by the string each yields for the "ColumnName" key, comparing keys in
 * array order and stopping at the first difference.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Net.Mail;
using System.Data.Sql;
using System.Xml.Schema;
using System.Net.Sockets;

namespace FacebookConnector {
internal class ColumnComparer : ComparerBase<DataRow>{
public override int Compare(DataRow left, DataRow right) {
    if (left != null && right != null) { 
      string[] keys = new string[]{"ColumnName"}; {
int result = 0;
// A LookupException ends the loop early, keeping the last comparison result, or 0 if none
// completed.
try{
for(int i = 0;i < keys.Length;i++){
String leftValue = left.fg(keys[i]);
String rightValue = right.fg(keys[i]);
result = String.Compare(leftValue, rightValue);
if(result != 0)break;
}
}catch(LookupException){}
return result;
}
}
// Reached when either row is null, so such pairs compare as equal.
return 0 ;
}
protected internal override string GetColumnName(DataRow row){
// A LookupException yields an empty string instead.
try{return row.fg("ColumnName");}catch(LookupException){}return "";
}
}
}

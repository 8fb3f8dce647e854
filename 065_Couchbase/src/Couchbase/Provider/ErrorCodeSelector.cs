/*
 * Picks an integer code for one named function from its call arguments; Flag and WithIndex set
 * state and return the same instance, so calls can be chained.
 */
using EvdeFen.Sql;
namespace Couchbase.Provider {
internal class ErrorCodeSelector {
public readonly string Name;
public readonly int DefaultCode;
public readonly int SignCode;
public readonly int OverflowCode;
public bool isFlagged;
public int index;
public ErrorCodeSelector(string name,int defaultCode,int signCode,int overflowCode) {
this.Name = name;
this.DefaultCode = defaultCode;
this.SignCode = signCode;
this.OverflowCode = overflowCode;
this.isFlagged = false;
this.index = -1;
}
public ErrorCodeSelector Flag() {
this.isFlagged = true;
var self = this;
return self;
}
public ErrorCodeSelector WithIndex(int argumentIndex) {
this.index = argumentIndex;
var self = this;
return self;
}
/// <summary>
/// With no index set, DefaultCode is returned. Otherwise the argument at that index must evaluate
/// to a string: out of range or not a string gives 6, no colon gives 5, a colon with two or more
/// dashes gives 6, and anything else gives 17. So "12:30" gives 17 and "a-b-c:d" gives 6.
/// </summary>
public int ResolveCode(SqlCollection<SqlExpression> arguments) {
var check = (this.index)!=(-1);
if (!check) {
var code = this.DefaultCode;
return code;
}
check = this.index >= arguments.Size();
if (check) {
return 6;
}
var value = arguments.Get( this.index).Evaluate();
check = (arguments.Get( this.index).IsEvaluatable())&&((value)!=(null)&&(value.GetValueType())==(SqlValueType.STRING));
if (!check) {
return 6;
}
var text = value.GetValueAsString("");
bool hasColon = false;
var dashCount = 0;
var position = 0;
while (position < text.Length) {
var ch = text[position];
check = (ch)==('-');
if (check) {
dashCount+=1;
} else {
check = (ch)==(':');
if (check) {
hasColon = true;
}
}
position+=1;
}
check = (hasColon)==(false);
if (check) {
return 5;
}
check = dashCount >= 2;
if (check) {
return 6;
}
return 17;
}
}
}

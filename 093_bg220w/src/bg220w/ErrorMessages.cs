using System;
using bg220w;
namespace bg220w {
internal class ErrorMessages:MessageSourceBase
{
protected internal ErrorMessages()
{
messages=new pzA<string,string>();;
messages.jZ("Column {0} is required","");;
messages.jZ("Operator {0} not supported","");;
}
public static void HI(string message)
{
if(!TextHelpers.oW(message))
{
throw new OperationException("500",message);;
}
throw new OperationException("500","We were unable to generate your request, please check the documentation and make sure you have specified the necessary filters.");;
}
public static OperationException G(string code,string message,params object[] args)
{
OperationException error=OperationErrors.B(k,code,message,args);;
return error;
}
public string e(string kind,string message)
{
string result=message;;
if(kind.Equals(OperationErrors.F))
{
string translated=messages.ag(message);;
if(!TextHelpers.oW(translated))
result=translated;;
}
return result;
}
public static ErrorMessages k=new ErrorMessages();
private pzA<string,string> messages=null;
}
}

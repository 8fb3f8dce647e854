using System;
using bg220w;
namespace bg220w {
internal class qWC:pG
{
protected internal qWC()
{
messages=new pzA<string,string>();;
messages.jZ("Column {0} is required","");;
messages.jZ("Operator {0} not supported","");;
}
public static void HI(string message)
{
if(!OD.oW(message))
{
throw new Xs("500",message);;
}
throw new Xs("500","We were unable to generate your request, please check the documentation and make sure you have specified the necessary filters.");;
}
public static Xs G(string code,string message,params object[] args)
{
Xs error=em.B(k,code,message,args);;
return error;
}
public string e(string kind,string message)
{
string result=message;;
if(kind.Equals(em.F))
{
string translated=messages.ag(message);;
if(!OD.oW(translated))
result=translated;;
}
return result;
}
public static qWC k=new qWC();
private pzA<string,string> messages=null;
}
}

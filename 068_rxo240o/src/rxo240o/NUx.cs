/*
 * Holds three TextBuffer holders, four flags and two ints; the constructor calls d(), which sets
 * every flag to false and both ints to 0 and calls G() on each holder. Only flag3, number1 and the
 * holders have getters; flag1, flag2, flag4 and number2 can only be set here.
 */
namespace rxo240o
{ 
internal sealed class NUx
{
private TextBuffer text1 = new TextBuffer();
private bool flag1;
private bool flag2;
private bool flag3;
private bool flag4;
private int number1;
private TextBuffer text2 = new TextBuffer();
private int number2;
private TextBuffer text3 = new TextBuffer();
public NUx()
{
d();
}


public void d()
{
flag1 = false;
flag2 = false;
flag3 = false;
flag4 = false;

number1 = 0;

number2 = 0;


text1.G();

text2.G();
text3.G();


}


public string p()
{
string result;
result = text1.m();
return result;
}
public void k(string value)
{
text1.p(value);
}
/// <summary>
/// L(bool) sets flag1, while L() reads flag3, whose setter is E(bool).
/// </summary>
public void L(bool value)
{
flag1 = value;
}
public void X(bool value)
{
flag2 = value;
}
public bool L()
{
bool result;
result = flag3;
return result;
}
public void E(bool value)
{
flag3 = value;
}
public void u(bool value)
{
flag4 = value;
}
public int s()
{
int result;
result = number1;
return result;
}
public void V(int value)
{
number1 = value;
}
public string t()
{
string result;
result = text2.m();
return result;
}
public void w(string value)
{
text2.p(value);
}
public string a()
{
string result;
result = text3.m();
return result;
}
public void n(string value)
{
text3.p(value);
}
public void y(int value)
{
number2 = value;
}
/// <summary>
/// Shallow copy; the TextBuffer fields are shared with the clone.
/// </summary>
public object r()
{
object result;
result = MemberwiseClone();
return result;
}
} 
}

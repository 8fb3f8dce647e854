/*
 * Stores sixteen TextBuffer holders, four flags, two longs and three ints behind getter and setter
 * methods; each string getter returns its holder's m() result and each string setter passes the
 * value to that holder's p(). s() runs from the constructor and can be called again; it sets
 * index1 and number2 to -1, the other scalars to 0 or false, and calls G() on every holder. flag3
 * and number2 have setters but no getters here. Getter and setter names often do not pair, so a
 * method name alone does not show which field it touches.
 */
namespace rxo240o
{ 
/// <summary>
/// Settings holder; every field starts from the values set in s(), and ys() returns a shallow copy,
/// so the TextBuffer holders are shared with the copy rather than duplicated.
/// </summary>
internal sealed class NUR
{
private bool flag1;
private long number1;
private bool flag2;
private bool flag3;
private TextBuffer text1 = new TextBuffer();
private TextBuffer text2 = new TextBuffer();
private int count1;
private TextBuffer text3 = new TextBuffer();
private TextBuffer text4 = new TextBuffer();
private TextBuffer text5 = new TextBuffer();
private int index1;
private TextBuffer text6 = new TextBuffer();
private TextBuffer text7 = new TextBuffer();
private TextBuffer text8 = new TextBuffer();
private TextBuffer text9 = new TextBuffer();
private TextBuffer text10 = new TextBuffer();
private TextBuffer text11 = new TextBuffer();
private TextBuffer text12 = new TextBuffer();
private TextBuffer text13 = new TextBuffer();
private long number2;
private TextBuffer text14 = new TextBuffer();
private TextBuffer text15 = new TextBuffer();
private bool flag4;
private TextBuffer text16 = new TextBuffer();
private int count2;
public NUR()
{
s();
}


public void s()
{
flag1 = false;
number1 = 0;
flag2 = false;
flag3 = false;

count1 = 0;
// index1 and number2 start at -1 rather than 0, so NX() reports -1 until qM() stores another
// value.
index1 = -1;

number2 = -1;

flag4 = false;

count2 = 0;


// The holders are kept and G() is called on them rather than new ones being created, so s() on
// either object resets only that object's own scalars, while the G() calls reach holders it shares
// with any ys() copy.
text1.G();
text2.G();
text3.G();
text4.G();
text5.G();
text6.G();
text7.G();
text8.G();
text9.G();
text10.G();
text11.G();
text12.G();
text13.G();
text14.G();
text15.G();
text16.G();


}


public string y()
{
string result;
result = text1.m();
return result;
}
public void o(string value)
{
text1.p(value);
}
/// <summary>
/// F() reads text2, whose setter is q(string); F(string) writes text11, which Ny() reads.
/// </summary>
public string F()
{
string result;
result = text2.m();
return result;
}
public void q(string value)
{
text2.p(value);
}
/// <summary>
/// q() with no argument reads flag1, whose setter is d(bool), while q(string) writes text2; the two
/// share only a name.
/// </summary>
public bool q()
{
bool result;
result = flag1;
return result;
}
public void d(bool value)
{
flag1 = value;
}
/// <summary>
/// k() reads text3, which u(string) writes; k(long) sets number1, which V() reads.
/// </summary>
public string k()
{
string result;
result = text3.m();
return result;
}
public void u(string value)
{
text3.p(value);
}
public string X()
{
string result;
result = text4.m();
return result;
}
public void t(string value)
{
text4.p(value);
}
/// <summary>
/// u() reads text5, which j(string) writes, while u(string) writes text3.
/// </summary>
public string u()
{
string result;
result = text5.m();
return result;
}
public void j(string value)
{
text5.p(value);
}
/// <summary>
/// E() reads text6, which I(string) writes; E(string) writes text8, which H() reads.
/// </summary>
public string E()
{
string result;
result = text6.m();
return result;
}
public void I(string value)
{
text6.p(value);
}
/// <summary>
/// t() reads text7, which G(string) writes, while t(string) writes text4, which X() reads.
/// </summary>
public string t()
{
string result;
result = text7.m();
return result;
}
public void G(string value)
{
text7.p(value);
}
public string H()
{
string result;
result = text8.m();
return result;
}
public void E(string value)
{
text8.p(value);
}
public long V()
{
long result;
result = number1;
return result;
}
public void k(long value)
{
number1 = value;
}
public string m()
{
string result;
result = text9.m();
return result;
}
public void r(string value)
{
text9.p(value);
}
public string Ns()
{
string result;
result = text10.m();
return result;
}
public void n(string value)
{
text10.p(value);
}
public string Ny()
{
string result;
result = text11.m();
return result;
}
public void F(string value)
{
text11.p(value);
}
public string NF()
{
string result;
result = text12.m();
return result;
}
public void c(string value)
{
text12.p(value);
}
public bool Nq()
{
bool result;
result = flag2;
return result;
}
public void qo(bool value)
{
flag2 = value;
}
public void qq(bool value)
{
flag3 = value;
}
public int Nk()
{
int result;
result = count1;
return result;
}
public void qd(int value)
{
count1 = value;
}
public int NX()
{
int result;
result = index1;
return result;
}
public void qM(int value)
{
index1 = value;
}
public string Nu()
{
string result;
result = text13.m();
return result;
}
public void qW(string value)
{
text13.p(value);
}
public string NE()
{
string result;
result = text14.m();
return result;
}
public void qP(string value)
{
text14.p(value);
}
public void ql(long value)
{
number2 = value;
}
public string Nt()
{
string result;
result = text15.m();
return result;
}
public void qu(string value)
{
text15.p(value);
}
public bool NH()
{
bool result;
result = flag4;
return result;
}
public void qt(bool value)
{
flag4 = value;
}
public string NV()
{
string result;
result = text16.m();
return result;
}
public void qj(string value)
{
text16.p(value);
}
public int Nm()
{
int result;
result = count2;
return result;
}
public void qI(int value)
{
count2 = value;
}
/// <summary>
/// Shallow copy: the clone and this object point to the same TextBuffer instances, so calling p() or G()
/// through one changes the other.
/// </summary>
public object ys()
{
object result;
result = MemberwiseClone();
return result;
}
}
}

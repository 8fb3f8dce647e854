/*
 * Keeps a TextBuffer, an index and a number; a(), also run by the constructor, sets index to -1
 * and number to 0 and calls G() on the buffer.
 */
namespace rxo240o
{ 
internal sealed class NUA
{
private TextBuffer text = new TextBuffer();
private int index;
private int number;
public NUA()
{
a();
}


public void a()
{
index = -1;
number = 0;


text.G();


}


public void I(TextBuffer target)
{
// G() runs on target before t() receives this buffer's m() and d() results.
target.G();
target.t(text.m(), text.d());
}
public string u()
{
string result;
result = text.m();
return result;
}
public void c(string value)
{
text.p(value);
}
public int y()
{
int result;
result = number;
return result;
}
public void H(int value)
{
number = value;
}
/// <summary>
/// Shallow copy; the TextBuffer field is shared with the clone.
/// </summary>
public object k()
{
object result;
result = MemberwiseClone();
return result;
}
}
}

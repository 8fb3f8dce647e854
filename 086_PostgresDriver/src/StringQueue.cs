/*
 * Wraps a first-in first-out queue of strings; Pop discards the head without returning it, and Pop
 * or Peek on an empty queue throws InvalidOperationException.
 */
using System.Collections;
using System.Collections.Generic;

namespace PostgresDriver
{
  internal class StringQueue
  {
    
    private Queue<string> items = new Queue<string>();

    public void Push(string a)
    {
      items.Enqueue(a);
    }

    public void Pop()
    {
      items.Dequeue();
    }

    public string Peek()
    {
      string q = items.Peek();
      return q;
    }

    public int GetCount()
    {
      int c = items.Count;
      return c;
    }

  }
  
}

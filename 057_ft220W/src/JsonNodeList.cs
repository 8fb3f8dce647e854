using System;

namespace ft220W
{
	/// <summary>
	/// Class that holds a list of nodes and renders them as a JSON string.
	/// </summary>
	internal class JsonNodeList
	{
	 private dQo nodes;
	 protected internal bool N = true;
	 public JsonNodeList()
	 {
		nodes = new dQo();
	 }



	 public override string ToString()
	 {
		dEB db = new dEB();
		for (int i = 0; i < nodes.B(); i++)
		{
			((oBa) nodes.v(i)).G("", db, N);
		}
		// An empty array or object is returned as an empty string.
		if (db.ToString().Equals("[]") || db.ToString().Equals("{}"))
		{
			return "";
		}
		return db.ToString();
	 }
	}

}

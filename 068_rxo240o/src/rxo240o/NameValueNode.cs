namespace rxo240o
{
	/// <summary>
	/// A name/value pair with two child collections; a() clears all four for reuse.
	/// </summary>
	sealed class NameValueNode
	{
		string value;
		string name;
		public NameValueChildren eac = new NameValueChildren();
		public NameValueChildren M = new NameValueChildren();
		public void c(string v)
		{
			value = v;
		}
		public void d(string n)
		{
			name = n;
		}
		public string F()
		{
			string text = value;
			return text;
		}
		public string L()
		{
			string text = name;
			return text;
		}
		public void a()
		{
			d(null);
			c(null);
			eac.a();
			M.a();
		}
	}
}

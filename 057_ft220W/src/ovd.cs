using System;

namespace ft220W
{
	/// <summary>
	/// Format used to shape Json content.
	/// </summary>
	internal class ovd
	{
	 /// <summary>
	 /// <para> * Markup that is checked for JSON content before parsing.
	 /// </para>
	 /// </summary>
	 protected internal string w;

	 /// <summary>
	 /// <para> * Exception stored during the building process.
	 /// </para>
	 /// </summary>
	 public Exception g;

	 /// <summary>
	 /// <para> * Checks that the stored markup holds JSON content and clears it.  Throws
	 /// </para>
	 /// <para> * when the markup is not JSON.
	 /// </para>
	 /// </summary>
	 protected internal void Q()
	 {
		// Null markup means nothing was set and the check is skipped. Otherwise the markup must
		// contain the text produced by oCm.bj for the prefix in b and "json", or parsing stops
		// before any token is read.
		if (this.w != null && !this.w.Contains(oCm.bj(this.b, "json")))
		{
			throw ovh.C("500", "Invalid JSON markup. Expected json, but instead found [{0}].", new object[] { this.w });
		}
		else
		{
			// The markup is checked only once: clearing it after a successful check lets later
			// calls of Q on the same instance pass straight through.
			if (this.w != null)
			{
				this.w = null;
			}
		}
	 }

	 /// <summary>
	 /// *
	 /// <para> * Sets the markup that is checked before the building process.
	 /// </para>
	 /// <para> *
	 /// </para>
	 /// <para> * @param markup
	 /// </para>
	 /// <para> *            The markup to check. </param>
	 /// </summary>
	 public void y(string markup)
	 {
		this.w = markup;
	 }

	 /// <summary>
	 /// *
	 /// <para> * A method that will throw the exception if one was stored during the building
	 /// </para>
	 /// <para> * process.
	 /// </para>
	 /// </summary>
	 public void u()
	 {
		if (this.g != null)
		{
			// A stored ENT is rethrown as it is so its code and message reach the caller
			// unchanged; any other exception is wrapped with its message from oCm.qR.
			if (this.g is ENT)
			{
				throw (ENT) this.g;
			}
			else
			{
				throw new ENT("JSON parsing error.", oCm.qR(this.g));
			}
		}
	 }

	 /// <summary>
	 /// <para> * Returns true if the current marker has one more parent containing a
	 /// </para>
	 /// <para> * current array marker.
	 /// </para>
	 /// </summary>
	 public static bool C(EsJ tokens, int index)
	 {
		// The index must be at least 1, because W(index - 1) would otherwise read before the first
		// token.
		if (index < 1)
		{
			return false;
		}
		else if (tokens.W(index - 1).Equals("["))
		{
			return true;
		}
		return false;
	 }

	 /// <summary>
	 /// <para> * Returns true if the current marker has two parents containing a
	 /// </para>
	 /// <para> * current array marker.
	 /// </para>
	 /// </summary>
	 public static bool n(EsJ tokens, int index)
	 {
		// Two levels of look-back need an index of at least 2, for the same reason.
		if (index < 2)
		{
			return false;
		}
		else if (tokens.W(index - 2).Equals("["))
		{
			return true;
		}
		return false;
	 }

	 /// <summary>
	 /// <para> * Returns the Json/Xml representation of the bracket path.
	 /// </para>
	 /// </summary>
	 public static string L(string path, bool escape)
	 {
 // if there is an exception during this process, just return the default behavior.
		if (path == null)
		{
			return "";
		}
		// A path that H cannot convert is used as given; L then tokenises the raw text instead of
		// failing.
		try
		{
			path = H(path, true);
		}
		catch (Exception)
		{
		}

		dEB oj = new dEB("/");

		// 1=path, 2=flat, 3=array, 4=bracketed, 5=quoted bracketed, 6=after bracket
		int state = 1;
		int initialArrayIndex = -1;
		// State machine over the characters. For example "$.a['b.c'][0]" becomes "a/b.c[0]"
		// through H, and then "/json/a/b.c[0]" here, so quoted names can hold '.' or '/' without
		// splitting.
		for (int i = 0; i < path.Length; i++)
		 {
			bool one_more = i + 1 < path.Length;
			char c1 = path[i];
			char c2 = one_more ? path[i + 1] : '?';

			switch (state)
			{
				case 1: // path
					if (one_more && c1 == '[' && c2 == '\'')
					{
						state = 5;
						i++;
					}
					else if (c1 == '[')
					{
						state = 4;
					}
					else if (c1 == '/' || c1 == '.')
					{
					}
					else
					{
						state = 2; // flat
						oj.lT(c1);
					}
					break;
				case 2: // flat
					if (c1 == '[')
					{
						state = 6;
						// The index is stepped back so that state 6 handles the same '[' on the
						// next pass.
						i--;
					}
					else if (c1 == '/' || c1 == '.')
					{
						state = 1;
						oj.lT('/');
					}
					else
					{
						oj.lT(c1);
					}
					break;
				case 4:
					if (c1 == ']')
					{
						state = 6;
					}
					else if (escape && (c1 == '\\' || c1 == '/' || c1 == '['))
					{
						// With escape set, a '\\', '/' or '[' inside a bracketed name gets a '\\'
						// before it, so it is not read as a path separator or as an array marker.
						oj.lT("\\").lT(c1);
					}
					else
					{
						oj.lT(c1);
					}
					break;
				case 5:
					if (one_more && c1 == '\'' && c2 == ']')
					{
						state = 6;
						i++;
					}
					else if (escape && (c1 == '\\' || c1 == '/' || c1 == '['))
					{
						oj.lT("\\").lT(c1);
					}
					else
					{
						oj.lT(c1);
					}
					break;
				case 6:
					if (c1 == '[')
					{
						state = 3; // array
						// Remembers where the '[' was written, so that if a name follows the ']'
						// directly, a '\\' can be inserted at that spot to turn the '[' into
						// literal text.
						initialArrayIndex = oj.i();
						oj.lT('[');
					}
					else if (c1 == '/' || c1 == '.' || c1 == '\\')
					{
						state = 1;
						oj.lT("/");
					}
					else if (escape && initialArrayIndex != -1)
					{
						oj.Yq(initialArrayIndex,"\\");
						initialArrayIndex = -1;
						state = 2;
						oj.lT(c1);
					}
					else
					{
						state = 2; // flat
						oj.lT(c1);
					}
					break;
				case 3:
					if (c1 == ']')
					{
						state = 6;
						oj.lT(']');
					}
					else
					{
						oj.lT(c1);
					}
					break;
				default:
					break;
			}
		}
		// An array index left unclosed at the end of the input still gets its ']'.
		if (state == 3)
		{
			oj.lT("]");
		}
		path = oj.ToString();
		// Every result is rooted at "/json", and the check ignores case. A trailing '/' is removed
		// and each '*' becomes '%', the wildcard character held in c.
		if (!path.ToLower().StartsWith("/json"))
		{
			path = "/json" + path;
		}
		if (path.EndsWith("/"))
		{
			path = dEU.L(path, 0, path.Length - 1);
		}
		return path.Replace("*", "%");
	 }

	 /// <summary>
	 ///*
	 /// <para> * Returns a new elementMap where the key is the JSON/XML path.
	 /// </para>
	 /// <para> *
	 /// </para>
	 /// <para> * @return dQh
	 /// </para>
	 /// </summary>
	 public dQh A(dQh elementMap, bool lowerCase, bool escape)
	 {
		if (elementMap == null)
		{
			return new dQh(1);
		}
		// The capacity is the first entry of a that exceeds twice the number of entries. For
		// example 7 entries give 14, and the capacity becomes 23. When no entry is larger, twice
		// the count is used.
		int capacity = elementMap.R() * 2;
		for (int i = 0; i < a.Length; i++)
		{
			if (a[i] > capacity)
			{
				capacity = a[i];
				break;
			}
		}
		dQh result = new dQh(capacity);
		dQw keys = elementMap.v();
		while (keys.VI())
		{
			string key = (string) keys.eZ();
			string value = (string) elementMap.Q(key);
			string path = L(key, escape);
			// Only the value is lower-cased; the key is always turned into a "/json" path by L.
			result.i(path, lowerCase ? value.ToLower() : value);
		}
		return result;
	 }

	 /// <summary>
	 /// *
	 /// <para> * Returns the URL representation of the element path.
	 /// </para>
	 /// <para> *
	 /// </para>
	 /// </summary>
	 public static string H(string path, bool brackets)
	 {
		// Only paths that start with '$' are converted. Any other path is returned unchanged.
		if (path.IndexOf('$') == 0)
		{
			path = dEU.s(path, 1);
			dEB oj = new dEB("/");
			int state = 1;
			for (int i = 0; i < path.Length; i++)
			{
				bool hasNext = i + 1 < path.Length;
				char current = path[i];
				char next = (hasNext ? path[i + 1] : '?');

				switch (state)
				{
					case 1:
						// Bracketed text is kept only when brackets is true. Otherwise a '[' in
						// state 1 is written out as an ordinary character.
						if (brackets && hasNext && current == '[' && next == '\'')
						{
							state = 5;
							oj.lT("['");
							i++;
						}
						else if (brackets && current == '[')
						{
							state = 4;
							oj.lT("[");
						}
						else if (current == '.')
						{
						}
						else
						{
							state = 2;
							oj.lT(current);
						}
						break;
					case 2:
						if (current == '[')
						{
							state = 6;
							i--;
						}
						else if (current == '.')
						{
							state = 1;
							oj.lT('/');
						}
						else
						{
							oj.lT(current);
						}
						break;
					case 3:
					case 4:
						if (current == ']')
						{
							state = 6;
							oj.lT(']');
						}
						else
						{
							oj.lT(current);
						}
						break;
					case 5:
						if (hasNext && current == '\'' && next == ']')
						{
							state = 6;
							i++;
							oj.lT("']");
						}
						else
						{
							oj.lT(current);
						}
						break;
					case 6:
						if (current == '[')
						{
							state = 3;
							oj.lT('[');
						}
						else if (current == '.')
						{
							state = 1;
							oj.lT("/");
						}
						else
						{
							state = 2;
							oj.lT(current);
						}
						break;
					default:
						break;
				}
			}
			// An open bracket or quoted bracket at the end of the path is closed, so the output
			// stays balanced.
			if (state == 3 || state == 4)
			{
				oj.lT("]");
			}
			else if (state == 5)
			{
				oj.lT("']");
			}
			return oj.ToString();
		}
		return path;
	 }

	 protected internal string S = "utf-8";
	 protected internal bool M = true;
	 protected internal string b = "";

	 public ovd()
	 {
	 }

	 public static string c = "%";
	 public static int t = 0;
	 public static int cwr = 1;
	 /// <summary>
	 /// Increasing sizes searched by A to choose the capacity of the path map.
	 /// </summary>
	 internal static int[] a = new int[] { 11, 23, 31, 43, 61, 83, 101, 127, 149, 163, 181, 211, 233, 251, 271, 293, 313, 347, 373, 401 };
	}

}

/*
 * Holds a name, a value and a flag. The name and flag are set only in the constructors, while p
 * replaces the value. The flag defaults to true, and the parameterless constructor uses empty
 * strings.
 */
namespace bs220P
{
	internal class NameValueFlag
	{
		private string name;

		private string value;

		private bool flag;

		public NameValueFlag() : this("", "", true)
		{
		}

		public NameValueFlag(string name, string value) : this(name, value, true)
		{
		}

		public NameValueFlag(string name, string value, bool flag)
		{
			this.name = name;
			this.value = value;
			this.flag = flag;
		}

		public string q()
		{
			return this.name;
		}

		public string n()
		{
			return this.value;
		}

		public bool s()
		{
			return this.flag;
		}

		public void p(string value)
		{
			this.value = value;
		}
	}
}

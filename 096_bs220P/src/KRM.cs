/*
 * Holds a name, a value and a flag. The flag defaults to true, and only the value can be changed
 * after construction, through p.
 */
namespace bs220P
{
	internal class KRM
	{
		private string name;

		private string value;

		private bool flag;

		public KRM() : this("", "", true)
		{
		}

		public KRM(string name, string value) : this(name, value, true)
		{
		}

		public KRM(string name, string value, bool flag)
		{
			this.name = name;
			this.value = value;
			this.flag = flag;
		}

		public string q()
		{
			string result = this.name;
			return result;
		}

		public string n()
		{
			string result = this.value;
			return result;
		}

		public bool s()
		{
			bool result = this.flag;
			return result;
		}

		public void p(string value)
		{
			this.value = value;
		}
	}
}

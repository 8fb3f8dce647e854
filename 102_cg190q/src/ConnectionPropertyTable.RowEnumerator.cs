using System;
using System.Collections;

namespace cg190q
{
	internal partial class ConnectionPropertyTable : IEnumerator
	{
		private int index;
		private int increment;
		private readonly string[] CurrentModel;
		private bool BeginsNewRow;
		/// <summary>
		/// Callers read row values through the per-column methods instead.
		/// </summary>
		object IEnumerator.Current {
			get {
				throw new NotSupportedException ();
			}
		}
		public bool MoveNext () {
			bool res;
			bool flag = FindNextRow ();
			// When no row is found, index stays put and the accessors keep reading the last row.
			if (flag) {
				index = this.increment;
				res = true;
			} else {
				res = false;
			}
			return res;
		}
		public void Reset () {
			// This is minus one row width, so the next search starts at position 0.
			index = -12;
		}
		public string DisplayName () {
			return CurrentModel [index + 1];
		}
		public string DefaultValue () {
			return CurrentModel [index + 2];
		}
		public string AllowedValues () {
			return CurrentModel [index + 3];
		}
		public string Description () {
			return CurrentModel [index + 4];
		}
		public string a () {
			return CurrentModel [index + 5];
		}
		public string Category () {
			return CurrentModel [index + 6];
		}
		public string DataType () {
			return CurrentModel [index + 7];
		}
		public string f () {
			return CurrentModel [index + 8];
		}
		public string v () {
			return CurrentModel [index + 9];
		}
		public string i () {
			return CurrentModel [index + 10];
		}
		public string Options () {
			return CurrentModel [index + 11];
		}
		private bool FindNextRow () {
			bool result = false;
			bool flag = CurrentModel == null;
			if (!flag) {
				int num = 12;
				int curindex = this.index + num;
				while (curindex < CurrentModel.Length) {
					// Column 8 of each row holds the flag that f() returns. With BeginsNewRow set,
					// the very next row is taken whatever its flag.
					if (this.BeginsNewRow || "true".Equals (CurrentModel [curindex + 8])) {
						this.increment = curindex;
						return true;
					}
					num += 12;
					curindex = this.index + num;
				}
			}
			return result;
		}
	}
}

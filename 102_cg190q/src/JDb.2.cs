/*
 * Walks a flat string array as consecutive 12-string records and exposes fields 1 to 11 of the
 * current record through the one-letter accessors. MoveNext calls FindNextRow, which scans forward
 * from index and leaves the matching record's start offset in increment. MoveNext then copies that
 * offset into index, which every accessor reads.
 */
using System;
using System.Collections;

namespace cg190q
{
	internal partial class JDb : IEnumerator
	{
		private int index;
		private int increment;
		private readonly string[] CurrentModel;
		private bool BeginsNewRow;
		/// <summary>
		/// Current always throws, so callers read fields through the accessors after MoveNext
		/// returns true.
		/// </summary>
		object IEnumerator.Current {
			get {
				throw new NotSupportedException ();
			}
		}
		public bool MoveNext () {
			bool res;
			bool flag = FindNextRow ();
			if (flag) {
				index = this.increment;
				res = true;
			} else {
				res = false;
			}
			return res;
		}
		public void Reset () {
			// With -12, the next scan starts at offset 0, the first record.
			index = -12;
		}
		public string d () {
			string text = CurrentModel [index + 1];
			return text;
		}
		public string x () {
			string text = CurrentModel [index + 2];
			return text;
		}
		public string q () {
			string text = CurrentModel [index + 3];
			return text;
		}
		public string R () {
			string text = CurrentModel [index + 4];
			return text;
		}
		public string a () {
			string str = CurrentModel [index + 5];
			return str;
		}
		public string j () {
			string str = CurrentModel [index + 6];
			return str;
		}
		public string o () {
			string str = CurrentModel [index + 7];
			return str;
		}
		public string f () {
			string str = CurrentModel [index + 8];
			return str;
		}
		public string v () {
			string str = CurrentModel [index + 9];
			return str;
		}
		public string i () {
			string str = CurrentModel [index + 10];
			return str;
		}
		public string z () {
			string str = CurrentModel [index + 11];
			return str;
		}
		private bool FindNextRow () {
			bool result = false;
			bool flag = CurrentModel == null;
			if (!flag) {
				int num = 12;
				int curindex = this.index + num;
				while (curindex < CurrentModel.Length) {
					// Every record matches while BeginsNewRow is set. Otherwise a record matches
					// only when its field 8 equals "true", so from index 0 the scan checks offsets
					// 12, 24 and so on.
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

using System;
using System.Globalization;
using EvdeFen.Sql;
using fx220L;

namespace EvdeFen.Internal
{
	/// <summary>The value types a column's type scan may find (k clears them): q integers, W decimals, n booleans, C date-times, apr dates, E times, U currencies.</summary>
	internal sealed class ScannedValueTypes
	{
		public bool q;
		public bool W;
		public bool n;
		public bool C;
		public bool apr;
		public bool E;
		public bool U;

		public void k() {
			q = W = n = C = apr = E = U = false;
		}
	}

	/// <summary>
	/// A column whose type a scan of its values finds: v its name, p its type ("unknown" until a value is read; a
	/// value of another type widens it, to "string" at last), H sets it; b reads a value in a culture, d in the invariant one.
	/// </summary>
	internal sealed class ScannedColumn
	{
		private readonly string name;
		private readonly ScannedValueTypes types;
		private string type = "unknown";

		public ScannedColumn(string name, ScannedValueTypes types) {
			this.name = name;
			this.types = types;
		}

		public string v() {
			return name;
		}

		public string p() {
			return type;
		}

		public void H(string value) {
			type = value;
		}

		public void b(string value, string culture) {
			Read(value, bh.GX(culture) ? CultureInfo.InvariantCulture : new CultureInfo(culture));
		}

		public void d(string value) {
			Read(value, CultureInfo.InvariantCulture);
		}

		private void Read(string value, CultureInfo culture) {
			if (bh.GX(value) || type == "string") {
				return;
			}
			long integer;
			decimal number;
			bool flag;
			DateTime date;
			string found;
			if (types.q && long.TryParse(value, NumberStyles.Integer, culture, out integer)) {
				found = "int";
			} else if (types.W && decimal.TryParse(value, NumberStyles.Float, culture, out number)) {
				found = "decimal";
			} else if (types.n && bool.TryParse(value, out flag)) {
				found = "boolean";
			} else if (types.C && DateTime.TryParse(value, culture, DateTimeStyles.None, out date)) {
				found = "datetime";
			} else {
				found = "string";
			}
			if (type == "unknown" || type == found) {
				type = found;
			} else if ((type == "int" && found == "decimal") || (type == "decimal" && found == "int")) {
				type = "decimal";
			} else {
				type = "string";
			}
		}

		public override bool Equals(object other) {
			return other is ScannedColumn && bh.GF(((ScannedColumn)other).name, name);
		}

		public override int GetHashCode() {
			return StringComparer.OrdinalIgnoreCase.GetHashCode(name);
		}
	}
}

namespace fbo220A {
	using System;
	using System.Data;
	using System.Data.Common;

	/// <summary>The base of the provider's factory.</summary>
	public abstract class ProviderFactoryBase : DbProviderFactory {
	}

	/// <summary>The base of the provider's parameter collection.</summary>
	public abstract class ParameterCollectionBase : DbParameterCollection {
	}

	/// <summary>
	/// The base of the provider's parameter: its name (aya), value (w), source column (ayc), nullability (H),
	/// source version (X), direction (axz), type (D; u: given on purpose), size (q) and source-column null mapping.
	/// </summary>
	public abstract class ParameterBase : DbParameter {
		internal string aya;
		internal object w;
		internal string ayc;
		internal bool H;
		internal DataRowVersion X;
		internal ParameterDirection axz;
		internal DbType D;
		internal bool u;
		internal int q;
		private bool nullMapping;

		/// <summary>Whether a name is a parameter's: it starts with @.</summary>
		internal static bool P(string name) {
			return name != null && name.StartsWith("@", StringComparison.Ordinal);
		}

		internal DbType P() { return D; }
		internal void s(DbType value) { D = value; u = true; }
		internal ParameterDirection l() { return axz; }
		internal void v(ParameterDirection value) { axz = value; }
		internal bool M() { return H; }
		internal void t(bool value) { H = value; }
		internal string g() { return aya; }
		internal void h(string value) { aya = value; }
		internal int h() { return q; }
		internal void j(int value) { q = value; }
		internal string v() { return ayc; }
		internal void M(string value) { ayc = value; }
		internal bool Q() { return nullMapping; }
		internal void b(bool value) { nullMapping = value; }
		internal DataRowVersion x() { return X; }
		internal void K(DataRowVersion value) { X = value; }
		internal object j() { return w; }

		/// <summary>Sets the value; without a type given on purpose, the type follows the value's.</summary>
		internal void x(object value) {
			w = value;
			if (!u && value != null) {
				TypeCode code = Type.GetTypeCode(value.GetType());
				DbType type;
				D = code == TypeCode.Char ? DbType.String : Enum.TryParse(code.ToString(), out type) ? type : DbType.Object;
			}
		}

		public override void ResetDbType() {
			D = DbType.Object;
			u = false;
		}
	}
}

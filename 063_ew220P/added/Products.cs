namespace ew220P
{
	/// <summary>A product's catalogue of connection settings: Fq gives its records (19 slots each, see UUj).</summary>
	internal interface Gf
	{
		string[] Fq();
	}

	/// <summary>A product's connection settings (UUY.Q): the records of its catalogue, 19 slots each (slot 0 the name, slot 3 the default).</summary>
	internal sealed class Gr
	{
		private readonly string[] records;

		public Gr(Gf settings) {
			records = settings.Fq();
		}

		/// <summary>The settings that have a default, with it.</summary>
		internal System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> Defaults() {
			for (int i = 0; i + 3 < records.Length; i += 19) {
				if (!vm.ec(records[i + 3])) {
					yield return new System.Collections.Generic.KeyValuePair<string, string>(records[i], records[i + 3]);
				}
			}
		}
	}

	// The other products' catalogues: the part holds only the provider's one (UUj), which is the settings every
	// product that hosts the provider reads.

	internal sealed class UUm : Gf
	{
		public string[] Fq() {
			return new UUj().Fq();
		}
	}

	internal sealed class UUe : Gf
	{
		public string[] Fq() {
			return new UUj().Fq();
		}
	}

	internal sealed class UUl : Gf
	{
		public string[] Fq() {
			return new UUj().Fq();
		}
	}

	internal sealed class UUq : Gf
	{
		public string[] Fq() {
			return new UUj().Fq();
		}
	}

	internal sealed class UUh : Gf
	{
		public string[] Fq() {
			return new UUj().Fq();
		}
	}

	internal sealed class UUG : Gf
	{
		public string[] Fq() {
			return new UUj().Fq();
		}
	}

	internal sealed class UUB : Gf
	{
		public string[] Fq() {
			return new UUj().Fq();
		}
	}
}

/*
 * Runs the shared context setup, then the k hook, then oYo.H with an empty map and a new object.
 */
namespace ft220W
{
	internal abstract class Eag : TzU, ENJ
	{
		public virtual void hV(ENQ context)
		{
			this.dT(context);
			this.k();
			oYo.H(context, new dQB<string, ENh>(), new object());
		}

		public override void Sw()
		{
		}

		public virtual void k()
		{
		}

		public string Mg()
		{
			return "";
		}
	}
}

/*
 * Runs the inherited dT step and rethrows any exception as an ENT built from Tmg.Q.
 */
using EvdeFen.Sql;
using System;
namespace ft220W
{
	internal class Egg : EgC, ENJ
	{
		public string Mg()
		{
			return "";
		}

		public void hV(ENQ f)
		{
			try
			{
				this.dT(f);
			}
			catch (Exception ex)
			{
				throw new ENT("", Tmg.Q(ex));
			}
		}
	}
}

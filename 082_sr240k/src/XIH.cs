/*
 * Forwards each method to the same-named method on g; rD also runs the base rD first, and VFZ
 * first hands a nonzero juh on.
 */
namespace sr240k
{
	internal sealed class XIH : XIA, XIW
	{
		public void VFq(bool value)
		{
			this.g.VFq(value);
		}

		public void VBT(bool value)
		{
			this.g.VBT(value);
		}

		public override void rD()
		{
			base.rD();
			this.g.rD();
		}

		public void VFZ(XIV item)
		{
			// A nonzero juh goes to l, juo and g, then is reset to zero, so later VFZ calls skip
			// this until juh is set again.
			bool flag = this.juh != 0L;
			if (flag)
			{
				this.l.G(this.juh);
				this.juo.i(this.juh);
				this.g.VBD(this.juh);
				this.g.M();
				this.juh = 0L;
			}
			this.g.VFZ(item);
		}

		public void Fg(byte[] buffer, int offset, int count)
		{
			this.g.Fg(buffer, offset, count);
		}

		public void WU(int value)
		{
			this.g.WU(value);
		}

		public void VFU(int value)
		{
			this.g.VFU(value);
		}

		public void VjX()
		{
			this.g.VjX();
		}

		public void VjI()
		{
			this.g.VjI();
		}

		public void VBV(string text)
		{
			this.g.VBV(text);
		}

		public void VBD(long value)
		{
			this.g.VBD(value);
		}
	}
}

/*
 * A text sink that stops a raw-text read after about 4096 characters by calling GGD.R. r restores
 * the budget.
 */
using System;
namespace djo250e
{

	internal sealed class GGr : ITextSink
	{
		private GGD parent;
		private bool flag;
		/// <summary>
		/// Remaining characters. Example: writes of 3000 and 1500 leave -404, so R is called. Later
		/// writes call R again, which its pushDone check ignores.
		/// </summary>
		private int pushLimit = 4096;

		internal GGr(GGD parent)
		{
			this.parent = parent;
		}

        public void YC(char[] cbuf)
		{
			if (flag)
				return;

			pushLimit -= cbuf.Length;
			if (pushLimit <= 0)
				parent.R();
		}

		public void lE(char[] cbuf, int off, int len)
		{
			if (flag)
				return;

			pushLimit -= len;
			if (pushLimit <= 0)
				parent.R();
		}

        public void r()
        {
            flag = false;
            pushLimit = 4096;
        }

        public void b()
        {
        }
	}
}

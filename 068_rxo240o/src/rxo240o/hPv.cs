using System;

namespace rxo240o
{
	internal sealed class hPv
	{
		private int mode;
		private TextBuffer expression = new TextBuffer();
		private hPD pattern = new hPD();
		private SfU steps = new SfU();
		private SfU matches = new SfU();
		
		public hPv()
		{
			k();
		}
		
		public void k()
		{
			mode = 0;
			expression.G();
			this.pattern.s();
			this.steps.Clear();
			matches.Clear();
		}

		public string t()
		{
			string result;
			result = expression.m();
			return result;
		}
		
		/// <summary>
		/// Returns zero on success and the parser's nonzero code otherwise. The tests run on a
		/// trimmed copy, but the untrimmed text is what gets stored and parsed. On failure the mode
		/// stays 0 from k(), and a failing step returns its code at once, leaving earlier steps in
		/// the list.
		/// </summary>
		public int G(string filename)
		{
			k();
			TextBuffer trimmed = new TextBuffer();
			trimmed.p(filename);
			trimmed.E();
			expression.p(filename);
			int num = 0;
			if (trimmed.d() == 0 || trimmed.Rq("/"))
			{
				mode = 3;
			}
			else if (trimmed.RH("@"))
			{
				num = this.pattern.t(filename);
				if (num == 0)
				{
					mode = 0;
				}
			}
			else if (trimmed.RH("/"))
			{
				TextBuffer stepText = new TextBuffer();
				hZh tokenizer = new hZh();
				tokenizer.F(filename, "/");
				while (tokenizer.q())
				{
					stepText.p(tokenizer.y());
					stepText.E();
					if (stepText.d() > 0)
					{
						hPD step = new hPD();
						num = step.t(stepText.m());
						if (num != 0)
						{
							return num;
						}
						this.steps.Add(step);
					}
				}
				if (num == 0)
				{
					mode = 2;
				}
			}
			else
			{
				num = this.pattern.t(filename);
				// A single step for which c() or t() holds is rejected with code 1, even when it
				// parsed.
				if (this.pattern.c() || this.pattern.t())
				{
					num = 1;
				}
				if (num == 0)
				{
					mode = 1;
				}
			}
			return num;
		}
		
		public bool I(hPY qname)
		{
			bool result;
			if (mode == 3)
			{
				result = true;
			}
			else if (mode == 0)
			{
				result = this.pattern.F(qname);
			}
			else if (mode == 1)
			{
				result = this.pattern.n(qname);
			}
			else if (mode == 2)
			{
				// Mode 2 matches only through the top entry of matches. An entry already past the
				// last step matches, and so does reaching the last step. Matching an earlier step
				// pushes an entry for the following step, but returns false.
				if (matches.Count == 0)
				{
					result = false;
					return result;
				}
				hPl top = (hPl)hZU.s(matches);
				if (top.s() == null)
				{
					if (top.t() >= this.steps.Count)
					{
						result = true;
						return result;
					}
				}
				else if (top.t() < this.steps.Count)
				{
					hPD step = (hPD)this.steps[top.t()];
					if (top.y(qname, step))
					{
						if (top.t() == this.steps.Count - 1)
						{
							result = true;
							return result;
						}
						hPl next = new hPl();
						next.L(qname);
						next.F(top.t() + 1);
						if (this.steps.Count > top.t() + 1)
						{
							hPD nextStep = (hPD)this.steps[top.t() + 1];
							next.a(nextStep.y());
						}
						matches.Add(next);
					}
				}
				result = false;
			}
			else
			{
				result = false;
			}
			return result;
		}
		
		/// <summary>
		/// Applies only in mode 2. A null from restarts matching at to: its state starts at step 0
		/// when that step's c() or t() holds, or at step 1 when to matches step 0, and it is added
		/// only in those cases. Otherwise every entry whose I() is from is moved to to, and the
		/// entries above it are discarded.
		/// </summary>
		public void b(hPY from, hPY to)
		{
			if (mode != 2)
			{
				return;
			}
			if (from == null)
			{
				matches.Clear();
				hPl first = new hPl();
				first.L(to);
				hPD step = (hPD)this.steps[0];
				bool flag = false;
				if (step.c() || step.t())
				{
					first.F(0);
					flag = true;
				}
				else if (step.n(to))
				{
					first.F(1);
					flag = true;
				}
				if (this.steps.Count > 1)
				{
					hPD nextStep = (hPD)this.steps[1];
					first.a(nextStep.y());
				}
				if (flag)
				{
					matches.Add(first);
				}
				return;
			}
			for (int i = 0; i < matches.Count; i++)
			{
				hPl entry = (hPl)matches[i];
				if (entry.I() == from)
				{
					entry.w(to);
					for (int j = matches.Count - 1; j > i; j--)
					{
						matches.RemoveAt(j);
					}
				}
			}
		}
	}
}

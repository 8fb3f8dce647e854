using System;
namespace rxo240o
{
	internal sealed class NumberFormatTokenizer
	{
		public NumberFormatTokenizer(string text)
		{
			this.text = text;
			this.position = 0;
			this.current = NumberFormatToken.g;
		}
		/// <summary>
		/// Reads the next format token. A backslash or quoted text gives literal text (kind 2),
		/// brackets give a section (kind 1), an underscore gives a space, and everything else gives
		/// kind 3. At the end of input it gives the empty token.
		/// </summary>
		public NumberFormatToken Ul()
		{
			bool flag = this.UA();
			NumberFormatToken result;
			if (flag)
			{
				this.current = NumberFormatToken.g;
				result = NumberFormatToken.g;
			}
			else
			{
				char c = this.Peek();
				this.current = NumberFormatToken.g;
				flag = (c == '\\');
				if (flag)
				{
					flag = this.UA();
					if (!flag)
					{
						this.Next();
						this.current = new NumberFormatToken(2, this.Next().ToString());
					}
				}
				else
				{
					flag = (c == '"');
					if (flag)
					{
						this.Next();
						this.current = this.UW();
					}
					else
					{
						flag = (c == '[');
						if (flag)
						{
							this.Next();
							this.current = this.UK();
						}
						else
						{
							flag = (c == '_');
							if (flag)
							{
								this.Next();
								flag = this.UA();
								if (!flag)
								{
									this.Next();
									this.current = new NumberFormatToken(2, " ");
								}
							}
							else
							{
								flag = (c == '*');
								if (flag)
								{
									this.Next();
									flag = this.UA();
									if (!flag)
									{
										this.current = new NumberFormatToken(3, c.ToString() + this.Next().ToString());
									}
								}
								else
								{
									flag = char.IsDigit(c);
									if (flag)
									{
										this.current = this.Ug();
									}
									else
									{
										// Multi-character markers such as AM/PM are matched before
										// the single-character fallback, and the position then
										// moves past the whole marker.
										this.current = this.Uv();
										flag = (this.current.O == 3);
										if (flag)
										{
											this.position += this.current.K.Length;
										}
										else
										{
											this.Next();
											this.current = new NumberFormatToken(3, c.ToString());
										}
									}
								}
							}
						}
					}
				}
				result = this.current;
			}
			return result;
		}
		public NumberFormatToken Uv()
		{
			int num = 0;
			while (num < NumberFormatTokenizer.H.Length)
			{
				string marker = NumberFormatTokenizer.H[num];
				bool flag = this.position < this.text.Length && StringUtil.o(this.text, this.position).StartsWith(marker);
				if (flag)
				{
					return new NumberFormatToken(3, marker);
				}
				num++;
			}
			num = 0;
			while (num < NumberFormatTokenizer.x.Length)
			{
				string exponent = NumberFormatTokenizer.x[num];
				bool flag = this.position < this.text.Length && StringUtil.o(this.text, this.position).StartsWith(exponent);
				if (flag)
				{
					return new NumberFormatToken(3, exponent);
				}
				num++;
			}
			return NumberFormatToken.g;
		}
		public NumberFormatToken UW()
		{
			JZB builder = new JZB();
			while (!this.UA())
			{
				char c = this.Next();
				if (c == '"')
				{
					break;
				}
				builder.We(c);
			}
			return (builder.F() > 0) ? new NumberFormatToken(2, builder.ToString()) : NumberFormatToken.g;
		}
		public NumberFormatToken UK()
		{
			JZB builder = new JZB();
			while (!this.UA())
			{
				char c = this.Next();
				if (c == ']')
				{
					break;
				}
				builder.We(c);
			}
			return (builder.F() > 0) ? new NumberFormatToken(1, builder.ToString()) : NumberFormatToken.g;
		}
		public NumberFormatToken Ug()
		{
			JZB builder = new JZB();
			while (!this.UA())
			{
				char c = this.Next();
				bool flag = char.IsDigit(c);
				if (!flag)
				{
					// The non-digit that ends the run is pushed back, so it becomes the next
					// token.
					this.Ux();
					break;
				}
				builder.We(c);
			}
			return (builder.F() > 0) ? new NumberFormatToken(3, builder.ToString()) : NumberFormatToken.g;
		}
		private char Next()
		{
			bool flag = this.UA();
			if (flag)
			{
				throw new Exception("End of input text was reached.");
			}
			// Reading past the end throws; callers check UA first.
			return this.text[this.position++];
		}
		private char Peek()
		{
			return this.text[this.position];
		}
		public bool UA()
		{
			return this.position >= this.text.Length;
		}
		public void Ux()
		{
			this.position--;
		}
		private string text;
		private int position;
		private NumberFormatToken current;
		/// <summary>
		/// Longer markers come first so that "E+" wins over "E".
		/// </summary>
		public static string[] H = new string[]
		{
			"AM/PM",
			"am/pm",
			"A/P",
			"a/p"
		};
		public static string[] x = new string[]
		{
			"E+",
			"E-",
			"e+",
			"e-",
			"E",
			"e"
		};
	}
}

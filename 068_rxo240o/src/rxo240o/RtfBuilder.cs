using System;

namespace rxo240o
{
    // Builds an RTF document from formatted text runs.
    internal sealed class RtfBuilder
    {
        private int codePage = 0;    // code page
		private int defaultCharset = 0;    // font charset
		private int lastFont = -1;   // index of the last font table entry
		private int lastColor = -1;   // index of the last color table entry
		private JZB document = new JZB(); // document builder
		private JZB fontTable = new JZB(); // font table string builder
		private JZB colorTable = new JZB(); // color table string builder
		private JZB body = new JZB(); // body text builder

        public RtfBuilder(int codePage)
        {
            this.codePage = codePage;
            defaultCharset = d(codePage);
        }

        public string j()
		{
			OpenGroup(document);
			AppendControl(document, "rtf1");
			AppendControl(document, "ansi");
			AppendControl(document, "ansicpg" + codePage);
			AppendControl(document, "deff0");
			AppendControl(document, "deflang1033");
			AppendControl(document, "deflangfe2052");

			// Font table
			OpenGroup(document);
			AppendText(document, fontTable.ToString());
			CloseGroup(document);

			// Color table
			OpenGroup(document);
			AppendText(document, colorTable.ToString());
			CloseGroup(document);

			AppendControl(document, "viewkind0");
			AppendControl(document, "uc1");
			AppendText(document, body.ToString());
			CloseGroup(document);

			string retVal = document.ToString();
			return retVal;
		}

		public int d(string name, int charset)
		{
			int retVal;

			if (lastFont == -1)
			{
				AppendControl(fontTable, "fonttbl");
			}

			lastFont++;

			OpenGroup(fontTable);
			AppendControl(fontTable, "f" + lastFont);

			// font family
			AppendControl(fontTable, "fnil");

			// character set of primary font
			AppendControl(fontTable, "fcharset" + ((charset == -1 || charset == 0) ? defaultCharset : charset));

			// font name
			if (charset != 0)
			{
				AppendText(fontTable, " " + s(name, charset == -1 ? codePage : n(charset)));
			}
			else
			{
				AppendText(fontTable, " " + name);
			}

			AppendText(fontTable, ";");
			CloseGroup(fontTable);
			retVal = lastFont;
			return retVal;
		}

		public int m(int red, int green, int blue)
		{
			int retVal;
			if (lastColor == -1)
			{
				AppendControl(colorTable, "colortbl");
			}

			lastColor++;

			if (red != -1)
			{
				AppendControl(colorTable, "red" + red);
			}

			if (green != -1)
			{
				AppendControl(colorTable, "green" + green);
            }

			if (blue != -1)
			{
				AppendControl(colorTable, "blue" + blue);
            }

			AppendText(colorTable, ";");
			retVal = lastColor;
			return retVal;
		}

		public void j(string text, int font, int color, int charset, int size, bool bold, bool italic, bool strike, bool outline, bool shadow, string underline, string vertAlign)
		{
			if (text != null)
			{
				string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				if (lines != null)
				{
					for (int i = 0; i < lines.Length; i++)
					{
						if (i > 0)
						{
							AppendControl(body, "par");
							AppendControl(body, "pard");
						}

						ObjectList closers = new ObjectList();

						if (font != -1)
						{
							AppendControl(body, "f" + font);
                        }

						if (color != -1)
						{
							AppendControl(body, "cf" + color);
                        }

						if (size != 0)
						{
							AppendControl(body, "fs" + size * 2);
                        }

						if (bold)
						{
							AppendToggle(body, closers, "b", "b0");
                        }

						if (italic)
						{
							AppendToggle(body, closers, "i", "i0");
                        }

						if (strike)
						{
							AppendToggle(body, closers, "strike", "strike0");
                        }

						if (outline)
						{
							AppendToggle(body, closers, "outl", "outl0");
                        }

						if (shadow)
						{
							AppendToggle(body, closers, "shad", "shad0");
                        }

						if (underline != null)
						{
							if (underline.Equals("single") || underline.Equals("singleAccounting"))
							{
								AppendToggle(body, closers, "ul", "ul0");
                            }
							else if (underline.Equals("double") || underline.Equals("doubleAccounting"))
							{
								AppendToggle(body, closers, "uldb", "uldb0");
                            }
							else if (underline.Equals("none"))
							{
								AppendControl(body, "ul0");
                            }
						}

						if (vertAlign != null)
						{
							if (vertAlign.Equals("baseline"))
							{
								AppendControl(body, "nosupersub");
                            }
							else if (vertAlign.Equals("superscript"))
							{
								AppendToggle(body, closers, "super", "nosupersub");
                            }
							else if (vertAlign.Equals("subscript"))
							{
								AppendToggle(body, closers, "sub", "nosupersub");
                            }
						}

						if (body.F() > 0)
						{
							char last = body.E(body.F() - 1);
							if (char.IsLetter(last) || char.IsDigit(last))
							{
								body.We(" ");
                            }
						}
						else
						{
							body.We(" ");
                        }

						AppendText(body, s(lines[i], charset == -1 ? codePage : n(charset)));

						while (true)
						{
							if (closers.s() == 0)
							{
								break;
							}

							int index = closers.s() - 1;
							string closer = (string)closers.V(index);
							closers.RemoveAt(index);
							AppendControl(body, closer);
						}
					}
				}
			}
		}

		private void AppendToggle(JZB builder, ObjectList closers, string open, string close)
		{
			AppendControl(builder, open);
			closers.Add(close);
        }

		private void AppendControl(JZB builder, string word)
		{
			builder.We("\\").We(word);
        }

		private void AppendText(JZB builder, string text)
		{
			builder.We(text);
        }

		private void OpenGroup(JZB builder)
		{
			builder.We("{");
		}

		private void CloseGroup(JZB builder)
		{
			builder.We("}");
		}

		// Replaces all unsafe characters in a string with 
		// the equivalent codes for expression in RTF
		protected internal string s(string text, int targetCodePage)
		{
			string retVal;

			if (text == null)
			{
				retVal = text;
			}
			else
			{
				JZB result = new JZB();
				int index = 0, count = text.Length;

				if (targetCodePage == 0)
				{
					result.We("\\uc0");
				}

				while (index <= count - 1)
				{
					char ch = text[index++];
					if (ch < 32 || (ch >= 128 && ch <= 255))
					{
						result.We("\\'" + G((byte)ch));
					}
					else
					{
						if (ch < 128 && ch >= 32)
						{
							if (ch == '\\')
							{
								result.We("\\'5c");
							}
							else if (ch == '\x7b')
							{
								result.We("\\'7b");
							}
							else if (ch == '}')
							{
								result.We("\\'7d");
							}
							else
							{
								result.We(ch);
							}
						}
						else
						{
							if (targetCodePage == 0)
							{
								result.We("\\u" + (int)ch);
							}
							else
							{
								byte[] bytes = System.Text.Encoding.GetEncoding(targetCodePage).GetBytes(ch + "");
								for (int i = 0; i < bytes.Length; i++)
								{
									result.We("\\'" + G(bytes[i]));
								}
							}
						}
					}
				}

				if (targetCodePage == 0)
				{
					result.We("\\ud");
				}
				retVal = result.ToString();
			}
			return retVal;
		}

		// Converts a byte to a hexadecimal string
		public string G(byte value)
		{
			string retVal = value.ToString("x2");
			return retVal;
		}

		// Code page to Font Charset
		public static int d(int codePage)
		{
			int retVal;
			int charset = -1;

			switch (codePage)
			{
				case 0:
					charset = 1;
                    break;
				case 42:
					charset = 2;
                    break;
				case 932:
					charset = 128;
                    break;
				case 949:
					charset = 129;
                    break;
				case 1361:
					charset = 130;
                    break;
				case 936:
					charset = 134;
                    break;
				case 950:
					charset = 136;
                    break;
				case 1253:
					charset = 161;
                    break;
				case 1254:
					charset = 162;
                    break;
				case 1258:
					charset = 163;
                    break;
				case 1255:
					charset = 177;
                    break;
				case 1256:
					charset = 178;
                    break;
				case 1257:
					charset = 186;
                    break;
				case 1251:
					charset = 204;
                    break;
				case 874:
					charset = 222;
                    break;
				case 1250:
					charset = 238;
                    break;
				case 437:
					charset = 254;
                    break;
				case 850:
					charset = 255;
                    break;
                case 1252:
					charset = 0;
                    break;
				case 10000:
					charset = 77;
                    break;
				case 10001:
					charset = 78;
                    break;
				case 10003:
					charset = 79;
                    break;
				case 10008:
					charset = 80;
                    break;
				case 10002:
					charset = 81;
                    break;
				case 10005:
					charset = 83;
                    break;
				case 10004:
					charset = 84;
                    break;
				case 10006:
					charset = 85;
                    break;
				case 10081:
					charset = 86;
                    break;
				case 10021:
					charset = 87;
                    break;
				case 10029:
					charset = 88;
                    break;
				case 10007:
					charset = 89;
                    break;
			}

			retVal = charset;
			return retVal;
		}

		// Font Charset to Code Page
		public static int n(int charset)
		{
			int retVal;
			int codePage = -1;

			switch (charset)
			{
				case 0:
					codePage = 1252;
                    break;
				case 1:
					codePage = 0;
                    break;
				case 2:
					codePage = 42;
                    break;
				case 77:
					codePage = 10000;
                    break;
				case 78:
					codePage = 10001;
                    break;
				case 79:
					codePage = 10003;
                    break;
				case 80:
					codePage = 10008;
                    break;
				case 81:
					codePage = 10002;
                    break;
				case 83:
					codePage = 10005;
                    break;
				case 84:
					codePage = 10004;
                    break;
				case 85:
					codePage = 10006;
                    break;
				case 86:
					codePage = 10081;
                    break;
				case 87:
					codePage = 10021;
                    break;
				case 88:
					codePage = 10029;
                    break;
				case 89:
					codePage = 10007;
                    break;
				case 128:
					codePage = 932;
                    break;
				case 129:
					codePage = 949;
                    break;
				case 130:
					codePage = 1361;
                    break;
				case 134:
					codePage = 936;
                    break;
				case 136:
					codePage = 950;
                    break;
				case 161:
					codePage = 1253;
                    break;
				case 162:
					codePage = 1254;
                    break;
				case 163:
					codePage = 1258;
                    break;
				case 177:
					codePage = 1255;
                    break;
				case 178:
					codePage = 1256;
                    break;
				case 186:
					codePage = 1257;
                    break;
				case 204:
					codePage = 1251;
                    break;
				case 222:
					codePage = 874;
                    break;
				case 238:
					codePage = 1250;
                    break;
				case 254:
					codePage = 437;
                    break;
                case 255:
					codePage = 850;
                    break;
			}

			retVal = codePage;
			return retVal;
		}
    }
}

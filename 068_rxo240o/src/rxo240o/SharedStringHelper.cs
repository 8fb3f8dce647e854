using System;

namespace rxo240o
{
    // This is a utility class to help parse strings and SST items in an XLSX file
    internal class SharedStringHelper
	{
		private PushXmlParser node; // node
        private int elementType = 0; // element type: 0=si,1=rPh,2=r
		private SharedStringItem item = null; // item
        private int runIndex = 0; // run id
		private ObjectList items = null; // shared string table
        private int codePage = 0; // code page to use for parsing non-unicode strings

		public SharedStringHelper()
		{
			items = new ObjectList();
		}

		public SharedStringItem H(int index)
		{
			SharedStringItem retVal = (SharedStringItem)items.V(index);
			return retVal;
		}

		public int a(string text)
		{
			int retVal;
			SharedStringItem entry = new SharedStringItem(codePage);
			entry.N = text;
			entry.O = text;
			retVal = items.s();
			items.Add(entry);
			return retVal;
		}

		public void p(int value)
		{
			codePage = value;
        }

		public string j()
		{
			JZB builder = new JZB();
			builder.We("<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"");
			builder.We(WriterTextHelpers.L(" uniqueCount=\"{0}\">", new string[] { WriterTextHelpers.V(items.s()) }));
			for (int i = 0; i < items.s(); i++)
			{
				builder.We("<si><t>");
				SharedStringItem entry = (SharedStringItem)items.V(i);
				builder.We(WriterTextHelpers.Ja(entry.N));
				builder.We("</t></si>");
			}
			builder.We("");
			string retVal = builder.ToString();
			return retVal;
		}

		public void p()
		{
			items.Clear();
		}

		public void n(PushXmlParser value)
		{
			if (node == null)
			{
				node = value;
			}
		}

		protected internal void y(string name)
		{
			if (name.Equals("si"))
			{
				item = new SharedStringItem(codePage);
                runIndex = -1;
                elementType = 0;
			}
			else if (name.Equals("rPh"))
			{
				elementType = 1;
			}
			else if (name.Equals("r"))
			{
				elementType = 2;
				runIndex++;
			}
			else if (name.Equals("t"))
			{
				if (elementType == 0)
				{
					runIndex++;
				}
			}

			if (elementType == 2)
			{
				if (name.Equals("rFont") || name.Equals("charset") || name.Equals("family") || name.Equals("shadow") || name.Equals("condense") || name.Equals("extend") || name.Equals("sz") || name.Equals("vertAlign") || name.Equals("scheme"))
				{
					string value = GetAttribute("val");
					if (value != null)
					{
						item.d.j(name + "_" + runIndex, GetAttribute("val"));
					}
				}
				else if (name.Equals("b") || name.Equals("i") || name.Equals("strike") || name.Equals("outline"))
				{
					string value = GetAttribute("val");
					item.d.j(name + "_" + runIndex, value == null ? "true" : value);
				}
				else if (name.Equals("color"))
				{
					string rgb = GetAttribute("rgb");
					if (rgb != null)
					{
						item.d.j("color_rgb_" + runIndex, rgb);
					}
				}
				else if (name.Equals("u"))
				{
					string value = GetAttribute("val");
					item.d.j(name + "_" + runIndex, value == null ? "single" : value);
				}
			}
		}

		protected internal void m(string name, string text)
		{
			if (name.Equals("si"))
			{
				item.d.j("count", "" + runIndex);
                items.Add(item);
                item = null;
                elementType = 0;
			}
			else if (name.Equals("t"))
			{
				if (elementType == 0 || elementType == 2)
				{
					if (item.N == null)
					{
						item.N = WriterTextHelpers.Jw(text);
					}
					else
					{
						item.N += WriterTextHelpers.Jw(text);
					}

					item.d.j("t_" + runIndex, WriterTextHelpers.Jw(text));
                }
			}
			else if (name.Equals("r"))
			{
				elementType = 0;
			}
			else if (name.Equals("rPh"))
			{
				elementType = 0;
			}
		}

		private string GetAttribute(string name)
		{
			int count = node.d();
            string retVal = null;
			for (int i = 0; i < count; i++)
			{
				if (name.Equals(node.p(i)))
				{
					retVal = node.c(i);
				}
			}
			return retVal;
		}
    }

    // Formula tokenizer
    internal sealed class FormulaTokenizer
    {
        private string formula;
        private int position;
        private int length;
        private char current;

        public FormulaTokenizer() : this("")
        {
        }

        public FormulaTokenizer(string text)
        {
            y(text);
        }

        public void y(string text)
        {
            formula = text;
            position = 0;
            length = 0;
        }

        public void H()
        {
            length = 0;
        }

        public int a()
        {
            int retVal = position;
            return retVal;
        }

        // Returns the next token
        public string p()
        {
            current = '\0';

            position += length; // increment current position in formula parameter

            while (position < formula.Length && FormulaCharClasses.w(formula[position]))
            {
                ++position;
            }

            // No token left.
            if (position >= formula.Length)
            {
                return null;
            }

            // Reset token length
            length = 0;

            // Test for parentheses, braces, comma, semicolon, or space.
            if (IsSeparator(formula[position]))
            {
                length = 1;
            }
            else // Test for cell range or string.
            {
                string match;
                if ((match = FormulaCharClasses.G(StringUtil.o(formula, position))).Length > 0 || (match = FormulaCharClasses.Yp(StringUtil.o(formula, position))).Length > 0)
                {
                    length = match.Length;
                }
                else if ((current = formula[position]) == '.' || FormulaCharClasses.o(current)) // Numeric token
                {
                    ++length;
                    while (position + length < formula.Length && FormulaCharClasses.o(formula[position + length]))
                    {
                        ++length;
                    }

                    if (position + length < formula.Length && formula[position + length] == '.')
                    {
                        ++length;
                    }

                    if (position + length < formula.Length && formula[position + length] == ':')
                    {
                        ++length;
                        while (position + length < formula.Length && FormulaCharClasses.G(StringUtil.o(formula, position + length)).Length <= 0 && !IsSeparator(formula[position + length]))
                        {
                            ++length;
                            if (position + length < formula.Length && formula[position + length] == '[')
                            {
                                ++length;
                                if (position + length < formula.Length && ((current = formula[position + length]) == '+' || current == '-'))
                                {
                                    ++length;
                                }
                            }
                        }
                    }

                    while (position + length < formula.Length && FormulaCharClasses.o(formula[position + length]))
                    {
                        ++length;
                    }

                    if (position + length < formula.Length && formula[position + length] == 'E')
                    {
                        ++length;
                        if (position + length < formula.Length && (formula[position + length] == '+' || formula[position + length] == '-'))
                        {
                            ++length;
                        }
                    }

                    while (position + length < formula.Length && FormulaCharClasses.o(formula[position + length]))
                    {
                        ++length;
                    }
                }
                else if ((current = formula[position]) == '\x22') // quoted string
                {
                    ++length;
                    while (position + length < formula.Length && (formula[position + length] != '\x22' || position + length + 2 < formula.Length && formula[position + length + 1] == '\x22'))
                    {
                        length += formula[position + length] == '\x22' ? 2 : 1;
                    }

                    if (position + length < formula.Length && formula[position + length] == '\x22')
                    {
                        ++length;
                    }
                }
                else if ((current = formula[position]) == '\'') // Quoted sheet reference
                {
                    ++length;
                    while (position + length < formula.Length && (formula[position + length] != '\'' || position + length + 2 < formula.Length && formula[position + length + 1] == '\''))
                    {
                        length += formula[position + length] == '\'' ? 2 : 1;
                    }

                    if (position + length < formula.Length && formula[position + length] == '\'')
                    {
                        ++length;
                    }

                    while (position + length < formula.Length && FormulaCharClasses.G(StringUtil.o(formula, position + length)).Length <= 0 && FormulaCharClasses.X(formula[position + length]) && !IsSeparator(formula[position + length]))
                    {
                        ++length;
                        if (position + length < formula.Length && formula[position + length] == '[')
                        {
                            ++length;
                            if (position + length < formula.Length && ((current = formula[position + length]) == '+' || current == '-'))
                            {
                                ++length;
                            }
                        }
                    }

                    if (position + length < formula.Length && formula[position + length] == '!') // Sheet reference
                    {
                        ReadName();
                    }
                }
                else
                {
                    ReadName();
                }
            }

            string retVal = StringUtil.X(formula, position, position + length);
            return retVal;
        }

        private void ReadName()
        {
            while (position + length < formula.Length && FormulaCharClasses.G(StringUtil.o(formula, position + length)).Length <= 0 && !IsSeparator(formula[position + length]))
            {
                ++length;
                if (position + length < formula.Length && formula[position + length] == '[')
                {
                    ++length;
                    if (position + length < formula.Length && ((current = formula[position + length]) == '+' || current == '-'))
                    {
                        ++length;
                    }
                }
            }
        }

        private bool IsSeparator(char ch)
        {
            bool retVal;
            if (ch == '(' || ch == ')' || ch == '\x7b' || ch == '}' || ch == ';' || ch == ',' || ch == ' ')
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }
    }
}

/*
 * Parses bracketed template strings into literal text and formatter segments, evaluates them
 * against a runtime context, and also provides an enumeration keyword, an item adapter and a
 * feature switch. Tsk scans text one character at a time with a numbered state machine, collecting
 * plain strings and TsC segments; each TsC holds an item or class expression, an attribute or
 * function expression, and an ordered list of TsJ formatters. At run time Tsk.G joins the
 * segments, and TsC.k hands the first TsJ an attribute value, feed list or function call, then
 * pipes the result through the remaining TsJ steps. EnumKeyword evaluates its Tsk settings to loop
 * over ranges, lists or attributes, publishing each step on a shared enumeration item before
 * running its child nodes.
 */
using System;
using ft220W;

namespace ft220W
{

	/// <summary>
	/// One formatter step in a segment: either the default formatter (no name) or a named one with
	/// parameter expressions, applied to an attribute, an item, a feed list, a function call or the
	/// previous step's output.
	/// </summary>
	internal sealed class TsJ
	{

		/// <summary>
		/// Unevaluated parameter expressions, each a Tsk; null when the formatter was written
		/// without a parameter list.
		/// </summary>
		private dQo parameters;

		/// <summary>
		/// Refilled by EvaluateParameters on every call, with one string per parameter, and passed
		/// to whichever formatter runs; left as it was when parameters is null.
		/// </summary>
		private string[] parameterValues;

		/// <summary>
		/// Null selects the static default formatters in W; a named formatter is looked up on the
		/// context on every call.
		/// </summary>
		private string formatterName;

		private TXs node;

		/// <summary>
		/// The defaults are static, so every unnamed TsJ uses the same three instances.
		/// </summary>
		private static ENw defaultValueFormatter = new TYI();

		private static ENd defaultFeedFormatter = new TYU();

		private static ENF defaultItemFormatter = new TYF();

		/// <summary>
		/// Text handed in by the parser; it is trimmed into error messages to show where evaluation
		/// failed.
		/// </summary>
		private string source = "";
		/// <summary>
		/// Builds an unnamed formatter, so W falls back to the defaults; the parser uses this for a
		/// bare head such as [title].
		/// </summary>
		public TsJ(TXs node, string source)
		{
			this.node = node;
			this.source = source;
		}

		/// <summary>
		/// Rejects a null or empty name with TXk before any field is set.
		/// </summary>
		public TsJ(string name, dQo parameters, string source, TXs node)
		{
			if (name == null || name.Length <= 0)
			{
				throw new TXk("mirorel:format", "Malformed formatter, null formatter.", node);
			}
			this.node = node;
			formatterName = name;
			this.parameters = parameters;
			this.source = source;
		}

		/// <summary>
		/// Evaluates each parameter Tsk against the context in order; an exception from any of them
		/// reaches the caller's catch, which rebuilds the message.
		/// </summary>
		private void EvaluateParameters(TNv context)
		{
			if (parameters == null)
			{
				return;
			}
			this.parameterValues = new string[parameters.B()];
			for (int index = 0; index < parameters.B(); index++)
			{
				this.parameterValues[index] = ((Tsk)parameters.A(index)).G(context);
			}
		}
		/// <summary>
		/// Mode 2 formats one attribute of item, mode 3 formats item as a whole and mode 4 formats
		/// the items listed by a feed attribute; any other mode returns an empty string. Every
		/// exception, including each TXk thrown inside, is rewrapped with a readable description of
		/// this formatter.
		/// </summary>
		public string W(TNv context, TNC item, bool local, string attribute, int mode)
		{
			try
			{
				string result = "";
				EvaluateParameters(context);
				if (mode == 2)
				{
					// A null parse result means the attribute text is not a valid name, which is
					// reported at the end of this branch.
					Tlg attrName = Tls.TA(attribute);
					if (attrName != null)
					{
						// When g is set, the formatter receives an item wrapped in TNX rather than
						// string values.
						if (attrName.g)
						{
							ENF itemFormatter = formatterName == null ? defaultItemFormatter : context.z(formatterName);
							TNC target = null;
							// For a local reference whose x is null or "*" and whose dxh is "*",
							// the current item itself is the target; every other case is resolved
							// through YJ.
							if (local && (attrName.x == null || attrName.x.Equals("*")) && attrName.dxh.Equals("*"))
							{
								target = item;
							}
							else
							{
								target = item.YJ(attribute, local);
							}
							result = itemFormatter.Td(new TNX(target), this.parameterValues);
						}
						else
						{
							ENw valueFormatter = formatterName == null ? defaultValueFormatter : context.O(formatterName);
							// The key is dxh alone, or x and dxh joined by a colon: x "ns" with
							// dxh "title" gives "ns:title".
							string attrKey = attrName.x == null ? attrName.dxh : attrName.x + ":" + attrName.dxh;
							dQo values = item.Yb(attrKey, local);
							string[] args = null;
							// Without w, every value goes to the formatter; a missing attribute
							// still yields a one-element array holding null, so the formatter gets
							// at least one argument.
							if (!attrName.w)
							{
								if (values == null)
								{
									args = new string[1];
									args[0] = null;
								}
								else
								{
									args = new string[values.B()];
									for (int index = 0; index < values.B(); index++)
									{
										args[index] = (string)values.A(index);
									}
								}
							}
							else if (values == null || values.B() < attrName.a)
							{
								args = new string[1];
								args[0] = null;
							}
							else
							{
								args = new string[1];
								// An a of -1 asks for the number of values, so three values give
								// "3"; this cannot be combined with a non-null O.
								if (attrName.a == -1)
								{
									if (attrName.O != null)
									{
										throw new TXk("mirorel:format", "Invalid array suffix " + attrName.O, node);
									}
									args[0] = string.Concat(values.B());
								}
								else
								{
									// Converts the 1-based position to the 0-based index: a = 2
									// reads the second value.
									args[0] = (string)values.A(attrName.a - 1);
								}
							}
							result = valueFormatter.TY(args, this.parameterValues);
						}
					}
					else
					{
						throw new TXk("mirorel:format", "Attempt to reference the value of an attribute using an invalid name " + attribute, node);
					}
				}
				else if (mode == 3)
				{
					result = (formatterName == null ? defaultItemFormatter : context.z(formatterName)).Td(new TNX(item), this.parameterValues);
				}
				else if (mode == 4)
				{
					ENd feedFormatter = formatterName == null ? defaultFeedFormatter : context.i(formatterName);
					// The attribute's value is resolved through context.g to a list of items; an
					// empty or missing list is an error because the first entry is needed to start
					// the output.
					dQo feeds = (dQo)context.g.Q(item.lU(attribute));
					if (feeds == null || feeds.B() == 0)
					{
						throw new TXk("mirorel:format", "No feed url found in :" + attribute, node);
					}
					// Tw takes the first feed with the parameters, aZ is appended for each later
					// feed, and dp's result is appended last, so the output is built in that fixed
					// order.
					result = feedFormatter.Tw(new TNX((TNC)feeds.A(0)), this.parameterValues);
					for (int index = 1; index < feeds.B(); index++)
					{
						result += feedFormatter.aZ(new TNX((TNC)feeds.A(index)));
					}
					result += feedFormatter.dp();
				}
				return result;
			}
			catch (System.Exception ex)
			{
				bool closed = false;
				string description = "[ " + attribute;
				if (formatterName == null)
				{
					description += " ]";
					closed = true;
				}
				else
				{
					description = description + " | " + formatterName;
				}
				string paramText = "";
				if (parameters != null)
				{
					paramText += "(";
					for (int index = 0; index < parameters.B(); index++)
					{
						if (index == 0)
						{
							paramText += "\"";
						}
						else
						{
							paramText += ", \"";
						}
						// Each parameter is evaluated again for the message; one that throws is
						// shown as its source text between FAILED markers, so one bad parameter
						// does not stop the report.
						try
						{
							paramText += ((Tsk)parameters.A(index)).G(context);
						}
						catch (System.Exception)
						{
							paramText = paramText + " FAILED -> " + ((Tsk)parameters.A(index)).ToString() + " <- FAILED ";
						}
						paramText += "\"";
					}
					paramText += ")";
				}
				description += paramText;
				if (!closed)
				{
					description += " ]";
				}
				throw new TXk("mirorel:format", "Formatter " + description + " failed in the evaluation of " + source.Trim() + ". The error was:\n" + TXp.P(ex), node);
			}
		}
		/// <summary>
		/// Applies a named value formatter to the output of the previous step in a chain; unlike W
		/// it always looks up formatterName on the context and has no fallback to the defaults.
		/// </summary>
		public string O(TNv context, string value)
		{
			try
			{
				EvaluateParameters(context);
				ENw valueFormatter = context.O(formatterName);
				string[] args = new string[1];
				args[0] = value;
				return valueFormatter.TY(args, this.parameterValues);
			}
			catch (System.Exception ex)
			{
				throw CreateValueError(context, value, ex);
			}
		}
		/// <summary>
		/// Builds the error for O, listing the value and each parameter on its own line, with a
		/// parameter that cannot be evaluated written as its source text.
		/// </summary>
		private TXk CreateValueError(TNv context, string value, System.Exception ex)
		{
			// The placeholder is stored in the field, so later calls on this instance see it too.
			if (formatterName == null)
			{
				formatterName = "[] - ValueOf";
			}
			string paramText = "";
			if (parameters != null)
			{
				for (int index = 0; index < parameters.B(); index++)
				{
					try
					{
						paramText += "\n";
						paramText += ((Tsk)parameters.A(index)).G(context);
					}
					catch (System.Exception)
					{
						paramText = paramText + "Unable to evaluate: " + ((Tsk)parameters.A(index)).ToString();
					}
				}
			}
			return new TXk("mirorel:format", "Formatter " + formatterName + " failed in the evaluation of " + source.Trim() + ". The error was:\n" + TXp.P(ex) + "\nValue: " + value + "\nParameters: " + paramText, node);
		}
		/// <summary>
		/// Calls function on className through context.n with the evaluated parameters and returns
		/// the result's text, or null when the call returns null.
		/// </summary>
		public string j(TNv context, string className, string function)
		{
			try
			{
				EvaluateParameters(context);
				// A missing class name falls back to the fixed default class name below.
				if (className != null)
				{
					className = className.Trim();
				}
				else
				{
					className = "MelmeTro.MirorelOps.MIRORELFunctions";
				}
				object result = context.n(className, function, this.parameterValues);
				return result == null ? null : result.ToString();
			}
			catch (System.Exception ex)
			{
				throw this.CreateFunctionError(context, className, function, ex);
			}
		}
		/// <summary>
		/// Same message layout as the catch in W, with class and function in place of attribute and
		/// formatter, as in [ Cls.fn("a") ].
		/// </summary>
		private TXk CreateFunctionError(TNv context, string className, string function, System.Exception ex)
		{
			string description = "[ " + className + "." + function;
			string paramText = "";
			if (parameters != null)
			{
				paramText += "(";
				for (int index = 0; index < parameters.B(); index++)
				{
					if (index == 0)
					{
						paramText += "\"";
					}
					else
					{
						paramText += ", \"";
					}
					try
					{
						paramText += ((Tsk)parameters.A(index)).G(context);
					}
					catch (System.Exception)
					{
						paramText = paramText + " FAILED -> " + ((Tsk)parameters.A(index)).ToString() + " <- FAILED ";
					}
					paramText += "\"";
				}
				paramText += ")";
			}
			description += paramText;
			description += " ]";
			return new TXk("mirorel:format", "Static function " + description + " failed in the evaluation of " + source.Trim() + ". The error was:\n" + TXp.P(ex), node);
		}
	}

	/// <summary>
	/// Holds a template string and its parsed form, an ordered list of plain strings and TsC
	/// segments; O(string) parses and G evaluates.
	/// </summary>
	internal sealed class Tsk
	{
		/// <summary>
		/// Segment being filled between an opening '[' and its closing ']'.
		/// </summary>
		private TsC currentSegment;
		/// <summary>
		/// Set by the first unescaped '[' in literal text; while false, G returns literal and needs
		/// no context.
		/// </summary>
		private bool hasFormatters;
		/// <summary>
		/// Ordered mix of string and TsC entries that G walks.
		/// </summary>
		private dQo segments;
		/// <summary>
		/// Counts '[' nested inside a bracket head, so "[a[1]]" keeps a[1] as the attribute text;
		/// only a top-level '|', '(', '.' or ']' ends part of the head.
		/// </summary>
		private int bracketDepth;
		private TXs node;
		/// <summary>
		/// Collects the characters of the current piece; cleared with D(0) after each piece is
		/// consumed and released by Finish.
		/// </summary>
		private dEB buffer;
		/// <summary>
		/// Counts '(' nested inside a parameter list, so commas, quotes and ')' at deeper levels
		/// stay in the parameter text.
		/// </summary>
		private int parenDepth;
		/// <summary>
		/// Every chunk passed to O, used by ToString and in error messages.
		/// </summary>
		private string text = "";
		/// <summary>
		/// Name of the formatter whose parameter list is open; "FUNC" marks a function call.
		/// </summary>
		private string formatterName = "";
		/// <summary>
		/// Parameter list for the formatter being parsed; replaced by a new list each time it is
		/// handed to a TsJ, so no two formatters share one.
		/// </summary>
		private dQo parameters = new dQo();
		/// <summary>
		/// Unescaped text for a string without formatters, set by Finish.
		/// </summary>
		private string literal = "";
		/// <summary>
		/// State to return to after an escape in state 2 or 10.
		/// </summary>
		private int previousState = 1;
		/// <summary>
		/// Parser state: 1 literal text, 2 after a backslash in text, 8 bracket head, 3 attribute
		/// after an item name and '.', 7 formatter names after '|' or a parameter list, 5 inside a
		/// parameter list, 6 and 9 inside single and double quotes, 10 after a backslash inside
		/// quotes, 4 after a closing quote.
		/// </summary>
		private int state = 1;
		public Tsk(string text, TXs node) : this(text, node, false)
		{

		}

		/// <summary>
		/// With deferred true the text is parsed but Finish is skipped, so more text can still be
		/// fed through O.
		/// </summary>
		public Tsk(string text, TXs node, bool deferred)
		{
			segments = new dQo();
			hasFormatters = false;
			this.node = node;
			literal = "";
			buffer = new dEB(text.Length + 32);
			O(text);
			if (!deferred)
			{
				Finish();
			}
		}
		/// <summary>
		/// Feeds characters through the state machine. A handled character ends with continue; any
		/// other falls to the bottom and is appended, with a pending backslash put back in front.
		/// Example: "Hi [name|upper('x')]" stores "Hi ", then a TsC whose O is "name" and whose
		/// only TsJ is upper with parameter x.
		/// </summary>
		public void O(string chunk)
		{
			// Appended before the empty check, so ToString shows everything received.
			this.text += chunk;
			if (chunk.Length == 0)
			{
				return;
			}
			for (int pos = 0; pos < chunk.Length; pos++)
			{
				char ch = chunk[pos];
				switch (ch)
				{
				case '[':
					// An unescaped '[' in text closes the current literal run and opens a bracket
					// head.
					if (state == 1)
					{
						hasFormatters = true;
						if (buffer.i() > 0)
						{
							segments.D(buffer.ToString());
						}
						currentSegment = new TsC();
						buffer.D(0);
						state = 8;
						continue;
					}
					// \[ in text yields a literal '[' and opens no formatter; \] does the same for
					// ']'.
					if (state == 2 && previousState == 1)
					{
						buffer.lT('[');
						state = previousState;
						continue;
					}
					if (state == 3 || state == 8)
					{
						buffer.lT('[');
						bracketDepth++;
						continue;
					}
					if (state == 7)
					{
						throw new TXk("mirorel:format", "Malformed formatter, formatter name must be specified. Evaluating " + this.text, node);
					}
					break;
				case ']':
					// A closing bracket after formatter names: a name still in the buffer becomes
					// the last TsJ, like g in [a|f(x)|g]; the empty buffer left after ')' adds
					// nothing.
					if (state == 7)
					{
						string closingName = buffer.ToString().Trim();
						if (closingName.Length > 0)
						{
							currentSegment.m.D(new TsJ(closingName, this.parameters, chunk, node));
						}
						segments.D(currentSegment);
						currentSegment = new TsC();
						this.parameters = new dQo();
						buffer.D(0);
						state = 1;
						continue;
					}
					if (state == 3 || state == 8)
					{
						// A bare head such as [title] gets one unnamed TsJ, so the default
						// formatter formats it.
						if (bracketDepth == 0)
						{
							if (buffer.i() == 0)
							{
								throw new TXk("mirorel:format", "Invalid formatter, attribute name must be specified.", node);
							}
							currentSegment.O = new Tsk(buffer.ToString().Trim(), node, false);
							currentSegment.m.D(new TsJ(node, chunk));
							segments.D(currentSegment);
							currentSegment = new TsC();
							buffer.D(0);
							state = 1;
							continue;
						}
						// A ']' that closes a nested '[' stays part of the head text.
						bracketDepth--;
						buffer.lT(']');
						continue;
					}
					if (state == 2 && previousState == 1)
					{
						buffer.lT(']');
						state = previousState;
						continue;
					}
					break;
				case '\\':
					if (state == 1)
					{
						previousState = state;
						state = 2;
						continue;
					}
					// Inside quotes a backslash only escapes the next character; n, r and t are
					// not translated there and remain a backslash plus the letter.
					if (state == 6 || state == 9)
					{
						previousState = state;
						state = 10;
						continue;
					}
					// Two backslashes in text give one literal backslash.
					if (state == 2)
					{
						state = previousState;
						buffer.lT('\\');
						continue;
					}
					break;
				case '|':
					// A top-level '|' ends the attribute part of the head; inside nested brackets
					// it is kept as text.
					if (state == 3 || state == 8)
					{
						if (bracketDepth != 0)
						{
							break;
						}
						if (buffer.i() == 0)
						{
							throw new TXk("mirorel:format", "Invalid formatter, attribute name must be specified.", node);
						}
						string attrName = buffer.ToString().Trim();
						currentSegment.O = new Tsk(attrName, node, false);
						buffer.D(0);
						state = 7;
						continue;
					}
					// A '|' after a formatter name without parentheses adds that formatter; after
					// ')' the buffer is empty and nothing is added.
					if (state == 7)
					{
						string pipeName = buffer.ToString().Trim();
						if (pipeName.Length > 0)
						{
							currentSegment.m.D(new TsJ(pipeName, this.parameters, chunk, node));
						}
						this.parameters = new dQo();
						buffer.D(0);
						state = 7;
						continue;
					}
					break;
				case '(':
					if (state == 7)
					{
						formatterName = buffer.ToString().Trim();
						buffer.D(0);
						state = 5;
						continue;
					}
					if (state == 3 || state == 8)
					{
						// A '(' directly in the head marks a function call: [Cls.fn('a')] sets R
						// to Cls, O to fn and Y to 1.
						if (bracketDepth == 0)
						{
							if (buffer.i() == 0)
							{
								throw new TXk("mirorel:format", "Invalid formatter, class and function name must be specified.", node);
							}
							string functionName = buffer.ToString().Trim();
							currentSegment.Y = 1;
							currentSegment.O = new Tsk(functionName, node, false);
							buffer.D(0);
							formatterName = "FUNC";
							state = 5;
							continue;
						}
					}
					if (state == 5)
					{
						buffer.lT('(');
						parenDepth++;
						continue;
					}
					break;
				case '.':
					// Only a top-level '.' in state 8 splits the item from the attribute; later
					// dots in state 3 stay in the attribute text.
					if (state == 8 && bracketDepth == 0)
					{
						if (buffer.i() == 0)
						{
							throw new TXk("mirorel:format", "Invalid formatter, the item name is empty.", node);
						}
						if (currentSegment.R != null)
						{
							throw new TXk("mirorel:format", "Invalid formatter", node);
						}
						currentSegment.R = new Tsk(buffer.ToString().Trim(), node, false);
						buffer.D(0);
						state = 3;
						continue;
					}
					break;
				case ',':
					if (state == 5)
					{
						// A top-level comma ends an unquoted parameter, which is trimmed and
						// parsed as its own Tsk, so parameters can hold formatters of their own.
						if (parenDepth == 0)
						{
							this.parameters.D(new Tsk(buffer.ToString().Trim(), node, false));
							buffer.D(0);
							state = 5;
							continue;
						}
						buffer.lT(',');
						continue;
					}
					// After a quoted parameter only whitespace may come before the comma.
					if (state == 4)
					{
						if (buffer.ToString().Trim().Length > 0)
						{
							throw new TXk("mirorel:format", "Parameter to an evaluator if quoted, should not have any other characters following it. Evaluating " + this.text, node);
						}
						buffer.D(0);
						state = 5;
						continue;
					}
					break;
				case ')':
					if (state == 5)
					{
						if (parenDepth == 0)
						{
							// An empty last parameter is dropped, so f() gets none and f(a,) gets
							// only a.
							string lastParam = buffer.ToString().Trim();
							if (lastParam.Trim().Length > 0)
							{
								this.parameters.D(new Tsk(lastParam, node, false));
							}
							currentSegment.m.D(new TsJ(formatterName, this.parameters, chunk, node));
							formatterName = "";
							this.parameters = new dQo();
							buffer.D(0);
							state = 7;
							continue;
						}
						parenDepth--;
						buffer.lT(')');
						continue;
					}
					// Closing after a quoted parameter; the formatter is added before the
					// trailing-text check runs.
					if (state == 4)
					{
						currentSegment.m.D(new TsJ(formatterName, this.parameters, chunk, node));
						formatterName = "";
						this.parameters = new dQo();
						if (buffer.ToString().Trim().Length > 0)
						{
							throw new TXk("mirorel:format", "Parameter to an evaluator if quoted, should not have any other characters following it. Evaluating " + this.text, node);
						}
						buffer.D(0);
						state = 7;
						continue;
					}
					break;
				case '\'':
					// A quote opens a quoted parameter only at depth 0; inside nested parentheses
					// it stays as text.
					if (state == 5)
					{
						if (parenDepth == 0)
						{
							buffer.D(0);
							state = 6;
							continue;
						}
						buffer.lT('\'');
						continue;
					}
					if (state == 10)
					{
						buffer.lT('\'');
						state = previousState;
						continue;
					}
					// Quoted text is kept untrimmed, unlike unquoted parameters.
					if (state == 6)
					{
						this.parameters.D(new Tsk(buffer.ToString(), node, false));
						buffer.D(0);
						state = 4;
						continue;
					}
					break;
				case '"':
					if (state == 5)
					{
						if (parenDepth == 0)
						{
							buffer.D(0);
							state = 9;
							continue;
						}
						buffer.lT('"');
						continue;
					}
					if (state == 10)
					{
						buffer.lT('"');
						state = previousState;
						continue;
					}
					if (state == 9)
					{
						this.parameters.D(new Tsk(buffer.ToString(), node, false));
						buffer.D(0);
						state = 4;
						continue;
					}
					break;
				case 'n':
					// \n, \r and \t in text become newline, carriage return and tab.
					if (state == 2)
					{
						buffer.lT('\n');
						state = previousState;
						continue;
					}
					break;
				case 'r':
					if (state == 2)
					{
						buffer.lT('\r');
						state = previousState;
						continue;
					}
					break;
				case 't':
					if (state == 2)
					{
						buffer.lT('\t');
						state = previousState;
						continue;
					}
					break;
				}
				// An escape followed by any other character keeps the backslash, so \x stays as
				// both characters.
				if (state == 2 || state == 10)
				{
					buffer.lT(string.Concat("\\", ch.ToString()));
					state = previousState;
				}
				else
				{
					buffer.lT(ch);
				}
			}
		}
		/// <summary>
		/// Returns literal when there are no formatters, else joins the segments, evaluating each
		/// TsC through k. A lone TsC segment returns its value as is, null included; with more
		/// segments null values are skipped, so "a[x]" gives "a" when x yields null.
		/// </summary>
		public string G(TNv context)
		{
			string result = "";
			// Formatter segments need a runtime context; plain strings do not.
			if (context == null && hasFormatters)
			{
				throw new TXk("mirorel:format", "Strings with formatters can only be evaluated at runtime.", node);
			}
			if (!hasFormatters)
			{
				return literal;
			}
			for (int index = 0; index < segments.B(); index++)
			{
				object segment = segments.A(index);
				if (segment is string)
				{
					result = string.Concat(result, segment);
				}
				else
				{
					string value = ((TsC)segment).k(context, node);
					if (segments.B() == 1)
					{
						result = value;
					}
					else if (value != null)
					{
						result += value;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Rejects text that ends inside a bracket, parameter list, quote or escape, then moves
		/// whatever is left in the buffer into segments.
		/// </summary>
		private void Finish()
		{
			if (state != 1)
			{
				throw new TXk("mirorel:format", "Malformed formatter. Evaluating " + this.text, node);
			}
			if (!hasFormatters)
			{
				// literal is taken before the buffer is released; with formatters it stays empty
				// and G uses segments instead.
				literal = buffer.ToString();
			}
			if (buffer.i() > 0)
			{
				segments.D(buffer.ToString());
			}
			buffer = null;
		}
		public bool O()
		{
			return hasFormatters;
		}
		public override string ToString()
		{
			return this.text;
		}
	}
	/// <summary>
	/// One bracketed formatter segment: k treats Y as 0 for attribute formatting and 1 for a
	/// function call, O is the attribute or function expression, R the item or class expression,
	/// and m the ordered TsJ chain.
	/// </summary>
	internal sealed class TsC
	{
		internal int Y;
		internal Tsk O;
		internal dQo m = new dQo();
		internal Tsk R;
		/// <summary>
		/// Only the first TsJ receives the attribute, feed or function call; each later one
		/// reformats the previous result through O, so [a|f|g] yields g applied to f of a.
		/// </summary>
		public string k(TNv context, TXs node)
		{
			string result = "";
			for (int index = 0; index < m.B(); index++)
			{
				TsJ formatter = (TsJ)m.A(index);
				if (index == 0)
				{
					string attr = O == null ? null : O.G(context);
					if (Y == 0)
					{
						TNC item = null;
						int mode = 2;
						bool local = false;
						// Without an item name the current item is used locally; an attribute
						// starting with '@' switches to mode 4 over the context's _feeds item.
						if (R == null)
						{
							local = true;
							item = context.C();
							if (attr != null && attr.Length > 0 && attr[0] == '@')
							{
								mode = 4;
								item = context.x("_feeds");
							}
						}
						else
						{
							// An item name starting with '_' is also treated as local.
							if (R.G(context).StartsWith("_"))
							{
								local = true;
							}
							item = context.Gu(R.G(context));
							if (item == null)
							{
								throw new TXk("mirorel:format", "Item " + R.G(context) + " specified in the formatter, does not exist.", node);
							}
						}
						if (mode == 4)
						{
							result = formatter.W(context, item, local, dEU.s(attr, 1), mode);
						}
						else
						{
							result = formatter.W(context, item, local, attr, mode);
						}
					}
					else if (Y == 1)
					{
						// For a function call R, when present, gives the class name and O the
						// function name.
						string className = null;
						if (R != null)
						{
							className = R.G(context);
						}
						result = formatter.j(context, className, attr);
					}
				}
				else
				{
					result = formatter.O(context, result);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Enumeration keyword node: reads its settings from node attributes, then on each run loops
	/// over a range, a list or item attributes, running a first block once, the children on every
	/// step and a last block afterwards.
	/// </summary>
	internal sealed class EnumKeyword : TNN, TXU
	{

		internal static TNm Y = new TNm("enum", "mirorel:enum", "api:enum", "arc:enum", System.Array.Empty<string>());
		private string keywordName;
		private Tsk listSeparator;
		private Tsk attr;
		private Tsk recurse;
		private Tsk list;
		private Tsk range;
		private Tsk separator;
		/// <summary>
		/// Set from the expand attribute; makes multi-valued attributes yield one step per value.
		/// </summary>
		private bool expand;
		private Tsk item;
		private Tsk ns;
		private TXs node;
		/// <summary>
		/// Optional blocks registered by oh; the first runs before the first step, the last after
		/// the loop if any step began.
		/// </summary>
		private Tsm firstBlock;
		private TNa lastBlock;
		/// <summary>
		/// Shared item carrying _value, _index, _attr, _count and _separator to the body; looked up
		/// once by H and reused on later runs.
		/// </summary>
		private TNC enumItem;
		/// <summary>
		/// Becomes true at the first step; ExecuteIteration uses it to run the first block once,
		/// and H to decide whether the last block runs.
		/// </summary>
		private bool started;
		private TXh childrenHandler;
		private TXh firstHandler;
		private TXh lastHandler;
		/// <summary>
		/// Each node attribute name is matched with dEU.R or by prefix, so any name starting with
		/// sep sets separator; unknown names throw. Settings stay as Tsk and are only evaluated at
		/// run time.
		/// </summary>
		public EnumKeyword(TXs node)
		{
			this.node = node;
			keywordName = Y.A(node);
			dQw attributes = this.node.ebl.A();
			while (attributes.VI())
			{
				TXl attribute = (TXl)attributes.eZ();
				string name = attribute.Q();
				string value = attribute.F();
				if (dEU.R(name, "item"))
				{
					item = new Tsk(value, this.node);
				}
				else if (dEU.R(name, "attr") || dEU.R(name, "prefix"))
				{
					attr = new Tsk(value, this.node);
				}
				else if (dEU.R(name, "ns"))
				{
					ns = new Tsk(value, this.node);
				}
				else if (name.StartsWith("sep"))
				{
					separator = new Tsk(value, this.node);
				}
				else if (name.StartsWith("listseparator"))
				{
					listSeparator = new Tsk(value, this.node);
				}
				else if (dEU.R(name, "range"))
				{
					range = new Tsk(value, this.node);
				}
				else if (dEU.R(name, "list"))
				{
					list = new Tsk(value, this.node);
				}
				else if (dEU.R(name, "recurse"))
				{
					this.recurse = new Tsk(value, this.node);
				}
				else if (dEU.R(name, "expand"))
				{
					expand = dEU.R(value, "true");
				}
				else
				{
					throw new TXk(eg(), "Unknown attribute " + name + ".", this.node);
				}
			}
			// ns excludes attr; list forbids item, attr, ns and range; range forbids item, attr
			// and ns.
			if (ns != null && attr != null)
			{
				throw new TXk(eg(), "An item can be enumerated based on a prefix OR a namespace, not both.", this.node);
			}
			if (list != null)
			{
				if (item != null || attr != null || ns != null || range != null)
				{
					throw new TXk(eg(), "Only list and separator may be specified when enumerating through a list.", this.node);
				}
			}
			if (range != null)
			{
				if (item != null || attr != null || ns != null)
				{
					throw new TXk(eg(), "Item, prefix or separator should not be specified while enumerating through a range", this.node);
				}
			}
		}

		/// <summary>
		/// Runs one step: picks the separator (comma by default, listseparator over separator),
		/// runs the first block before the first step and gives that step an empty _separator, then
		/// runs the children. A TXT from these calls is swallowed, ending only this step, so the
		/// loop goes on.
		/// </summary>
		private static void ExecuteIteration(EnumKeyword keyword, TNv context)
		{
			try
			{
				string sep = ",";
				if (keyword.separator != null)
				{
					sep = keyword.separator.G(context);
				}
				if (keyword.listSeparator != null)
				{
					sep = keyword.listSeparator.G(context);
				}
				if (!keyword.started)
				{
					keyword.G(context);
					sep = "";
				}
				keyword.started = true;
				keyword.enumItem.Yc("_separator", sep);
				keyword.m(context);
			}
			catch (TXT)
			{
			}
		}

		/// <summary>
		/// Splits the list text on any character of the separator, newline by default. _count
		/// counts every piece, blank ones included, and blank pieces are skipped without
		/// renumbering: "a,,b" with separator "," gives _count 3 and steps with _index 1 and 3.
		/// </summary>
		private static void EnumerateList(EnumKeyword keyword, TNv context)
		{
			string listText = keyword.list.G(context);
			string sep = "\n";
			if (keyword.separator != null)
			{
				sep = keyword.separator.G(context);
			}
			string[] entries = listText.Split(sep.ToCharArray());
			keyword.enumItem.Yc("_count", string.Concat(entries.Length));
			for (int index = 0; index < entries.Length; index++)
			{
				string entry = entries[index].Trim();
				if (!entry.Equals(""))
				{
					keyword.enumItem.Yc("_index", string.Concat(index + 1));
					keyword.enumItem.Yc("_value", entry);
					ExecuteIteration(keyword, context);
				}
			}
		}

		/// <summary>
		/// Accepts from..to, or a single end value whose start defaults to "1" or "a" depending on
		/// Tls.Ty. Both ends are included and direction follows their order: 5..3 gives 5, 4, 3 and
		/// z..x gives z, y, x. Single-character ends loop over characters; anything else throws.
		/// </summary>
		private static void EnumerateRange(EnumKeyword keyword, TNv context)
		{
			string rangeText = keyword.range.G(context);
			int dotPos = -1;
			string start = null;
			string end = null;
			if ((dotPos = rangeText.IndexOf("..")) != -1)
			{
				start = dEU.L(rangeText, 0, dotPos);
				end = dEU.s(rangeText, dotPos + 2);
			}
			else
			{
				end = rangeText;
				if (Tls.Ty(end))
				{
					start = "1";
				}
				else
				{
					start = "a";
				}
			}
			if (Tls.Ty(end))
			{
				int step = 1;
				int from = 0;
				int to = Tls.z(end);
				// When end passes Tls.Ty but start does not, as in a..5, the range is rejected.
				if (Tls.Ty(start))
				{
					from = Tls.z(start);
				}
				else
				{
					throw new TXk(keyword.eg(), "Invalid range, e.g of valid ranges are 1..20, a..z, A..z, z..a etc :", keyword.node);
				}
				if (to < from)
				{
					step = -1;
				}
				// The loop stops one step past to, so to itself is visited.
				for (int value = from; value != to + step; value += step)
				{
					keyword.enumItem.Yc("_value", string.Concat(value));
					ExecuteIteration(keyword, context);
				}
				return;
			}
			if (end.Length == 1 && start.Length == 1)
			{
				char first = start[0];
				char last = end[0];
				int charStep = 1;
				if (last < first)
				{
					charStep = -1;
				}
				for (int ch = first; ch != last + charStep; ch += charStep)
				{
					keyword.enumItem.Yc("_value", ((char)ch).ToString() ?? "");
					ExecuteIteration(keyword, context);
				}
				return;
			}
			throw new TXk(keyword.eg(), "Invalid range, e.g of valid ranges are 1..20, a..z, A..z, z..a etc :", keyword.node);
		}

		/// <summary>
		/// Entry point for a run: registers the node and this keyword with the context, runs H,
		/// reports an ENT through context.y before rethrowing it, and calls context.C(this) on
		/// every exit.
		/// </summary>
		public void oY(TNv context)
		{
			context.GN(node.ebo);
			context.D(this);
			try
			{
				H(this, context);
				return;
			}
			catch (ENT ex)
			{
				context.y(this, ex);
				throw;
			}
			finally
			{
				context.C(this);
			}
		}
		/// <summary>
		/// Resolves the target item and attribute pattern, prepares the shared enumeration item,
		/// then enumerates a range if one is set, else a list, else the target's attributes.
		/// </summary>
		public static void H(EnumKeyword keyword, TNv context)
		{
			// Reset on every run, so each run calls the first block again.
			keyword.started = false;
			string attrName = "*";
			string nsValue = null;
			string enumName = null;
			TNC target = null;
			// The enumeration item's name comes from the context's _enum value, read on the first
			// run only.
			if (keyword.enumItem == null)
			{
				enumName = context.GM("_enum");
				keyword.enumItem = context.x(enumName);
			}
			if (keyword.attr != null)
			{
				attrName = keyword.attr.G(context);
				// An attr of the form item.name selects the item from the part before the first
				// dot and lowercases the rest: doc.Title targets item doc with attribute title.
				int dotPos = attrName.IndexOf('.');
				if (keyword.item != null && dotPos != -1)
				{
					throw new TXk(keyword.eg(), "You can either specify an item name using the item parameter or as part of the attr parameter but not both. Item parameter specified is " + keyword.item.G(context) + " and attr parameter specified is " + attrName + ".", keyword.node);
				}
				if (dotPos != -1)
				{
					if (dotPos == attrName.Length - 1)
					{
						throw new TXk(keyword.eg(), "The attr parameter should not end in '.'", keyword.node);
					}
					target = context.Gu(dEU.L(attrName, 0, dotPos));
					attrName = dEU.s(attrName, dotPos + 1).ToLower();
				}
			}
			if (keyword.item != null)
			{
				string itemName = keyword.item.G(context);
				// "_" names the current item.
				if (itemName.Equals("_"))
				{
					target = context.C();
				}
				else
				{
					target = context.Gu(itemName);
				}
				if (target == null)
				{
					throw new TXk(keyword.eg(), "The item " + keyword.item.G(context) + " does not exist.", keyword.node);
				}
			}
			else if (target == null)
			{
				target = context.C();
			}
			if (keyword.ns != null)
			{
				nsValue = keyword.ns.G(context);
			}
			// The enumeration item is prepared and registered before the try, so the cleanup in
			// finally covers every way out of the loop.
			keyword.enumItem.A();
			keyword.enumItem.oe(target);
			try
			{
				dQo names = null;
				bool recurseItems = true;
				context.GT(keyword.enumItem);
				context.GS(keyword.enumItem);
				if (keyword.range != null)
				{
					EnumerateRange(keyword, context);
				}
				else if (keyword.list != null)
				{
					EnumerateList(keyword, context);
				}
				else
				{
					// Recursion stays on unless recurse evaluates to false, in any letter case.
					if (keyword.recurse != null && keyword.recurse.G(context).ToLower().Equals("false"))
					{
						recurseItems = false;
					}
					// A name ending in # or lacking a trailing * names one attribute whose values
					// are stepped through one by one, with _attr like tags#1, tags#2; a trailing #
					// is stripped first.
					if (attrName.EndsWith("#") || !attrName.EndsWith("*"))
					{
						if (attrName.EndsWith("#"))
						{
							attrName = dEU.L(attrName, 0, attrName.Length - 1);
						}
						Tlg parsedName = Tls.lB(attrName, target.Q());
						if (parsedName != null)
						{
							dQo values = target.Yb(parsedName.n, true);
							if (values != null)
							{
								for (int index = 0; index < values.B(); index++)
								{
									keyword.enumItem.Yc("_attr", string.Concat(attrName, "#", index + 1));
									keyword.enumItem.Yc("_value", (string)values.A(index));
									keyword.enumItem.Yc("_index", string.Concat(index + 1));
									ExecuteIteration(keyword, context);
								}
							}
						}
					}
					else
					{
						// Otherwise the pattern, or @ plus the namespace, selects attribute names,
						// which are sorted before the loop.
						if (nsValue != null)
						{
							names = target.Yr("@" + nsValue, recurseItems);
						}
						else
						{
							names = target.Yr(attrName, recurseItems);
						}
						names.Sort();
						string sep = "\n";
						if (keyword.separator != null)
						{
							sep = keyword.separator.G(context);
						}
						int count = 0;
						for (int nameIndex = 0; nameIndex < names.B(); nameIndex++)
						{
							string name = (string)names.A(nameIndex);
							string joined = "";
							// Names starting with '_' are skipped and do not advance count, so
							// _index numbers only the other attributes; count still advances for a
							// name that fails to parse or has no values.
							if (!name.StartsWith("_"))
							{
								count++;
								Tlg parsed = Tls.lB(name, target.Q());
								if (parsed != null)
								{
									dQo values = target.Yb(parsed.n, true);
									if (values != null)
									{
										// With expand, each value of a multi-valued attribute is
										// its own step sharing one _index; otherwise the values
										// are joined by the separator, newline by default, into a
										// single step.
										if (keyword.expand && values.B() > 1)
										{
											for (int valueIndex = 0; valueIndex < values.B(); valueIndex++)
											{
												keyword.enumItem.YY("_count", string.Concat(values.B()));
												keyword.enumItem.Yc("_attr", string.Concat(name, "#", valueIndex + 1));
												keyword.enumItem.Yc("_value", (string)values.A(valueIndex));
												keyword.enumItem.Yc("_index", string.Concat(count));
												ExecuteIteration(keyword, context);
											}
										}
										else
										{
											for (int valueIndex = 0; valueIndex < values.B(); valueIndex++)
											{
												if (valueIndex != 0)
												{
													joined += sep;
												}
												joined += (string)values.A(valueIndex);
											}
											keyword.enumItem.YY("_count", string.Concat(values.B()));
											keyword.enumItem.YY("_attr", name);
											keyword.enumItem.YY("_value", joined);
											keyword.enumItem.YY("_index", string.Concat(count));
											ExecuteIteration(keyword, context);
										}
									}
								}
							}
						}
					}
				}
			}
			catch (TYp)
			{
			}
			finally
			{
				// Runs after a normal end, after a TYp that stopped the whole enumeration, and
				// before any other exception propagates.
				keyword.enumItem.op(null);
				keyword.enumItem.A();
				context.QR();
				context.QQ();
			}
			// The last block runs only if at least one step began.
			if (keyword.started)
			{
				keyword.y(context);
			}
		}
		/// <summary>
		/// Runs the loop body: a handler, when set, replaces the default, which calls oY on each
		/// child node's q in order and skips null ones.
		/// </summary>
		protected internal void m(TNv context)
		{
			if (childrenHandler != null)
			{
				childrenHandler.Invoke(context);
				return;
			}
			if (node == null)
			{
				return;
			}
			dQw children = node.O().A();
			while (children.VI())
			{
				TNN child = (TNN)((TXs)children.eZ()).q;
				if (child != null)
				{
					child.oY(context);
				}
			}
		}
		/// <summary>
		/// The first block follows the same rule, handler first.
		/// </summary>
		protected internal void G(TNv context)
		{
			if (firstHandler != null)
			{
				firstHandler.Invoke(context);
				return;
			}
			if (firstBlock != null)
			{
				firstBlock.oY(context);
			}
		}
		protected internal void y(TNv context)
		{
			if (lastHandler != null)
			{
				lastHandler.Invoke(context);
				return;
			}
			if (lastBlock != null)
			{
				lastBlock.oY(context);
			}
		}
		/// <summary>
		/// Takes a Tsm child as the first block and a TNa child as the last, calling node.n on
		/// each; other children are left alone.
		/// </summary>
		public void oh(TXs child)
		{
			if (child.q is Tsm)
			{
				node.n(child);
				firstBlock = (Tsm)child.q;
				return;
			}
			if (child.q is TNa)
			{
				node.n(child);
				lastBlock = (TNa)child.q;
			}
		}
		public string eg()
		{
			return keywordName;
		}
		/// <summary>
		/// A Tlp writer gets generated code; any other writer just gets the keyword name.
		/// </summary>
		public void og(TlC writer)
		{
			if ((object)writer is Tlp)
			{
				WriteCode((Tlp)(object)writer);
				return;
			}
			writer.E(eg());
		}
		/// <summary>
		/// Emits a call carrying every setting, then bodies for the first block, the children and
		/// the last block, each replaced by a null placeholder when absent, or three placeholders
		/// when none exists. Marker comments in the strings are written as they stand.
		/// </summary>
		private void WriteCode(Tlp writer)
		{
			if (node != null)
			{
				writer.y(node).i();
			}
			writer.O("MIRORELEnumKeyWord.Exec(");
			writer.A("MIRORELEnumKeyWord", new object[]
			{
				eg(),
				item,
				attr,
				ns,
				separator,
				listSeparator,
				range,
				list,
				this.recurse,
				expand
			});
			dQo children = node.O();
			if (firstBlock != null || children.B() > 0 || lastBlock != null)
			{
				writer.H(1).O("/*@*/) {/*@*/").i().s();
				if (firstBlock != null)
				{
					writer.O("/*@*/protected void execFirst/*@*//*#, delegate#*/(MIRORELIntContext ").O(writer.k()).O(") throws MIRORELException {").i().s();
					firstBlock.og(writer);
					writer.L().O("}").i();
					writer.u();
				}
				else
				{
					writer.O("/*#, null#*/");
				}
				if (children.B() > 0)
				{
					writer.O("/*@*/protected void execChildren/*@*//*#, delegate#*/(MIRORELIntContext ").O(writer.k()).O(") throws MIRORELException {").i().s();
					dQw enumerator = children.A();
					while (enumerator.VI())
					{
						TNN child = (TNN)((TXs)enumerator.eZ()).q;
						if (child != null)
						{
							child.og(writer);
						}
					}
					writer.L().O("}").i();
					writer.u();
				}
				else
				{
					writer.O("/*#, null#*/");
				}
				if (lastBlock != null)
				{
					writer.O("/*@*/protected void execLast/*@*//*#, delegate#*/(MIRORELIntContext ").O(writer.k()).O(") throws MIRORELException {").i().s();
					lastBlock.og(writer);
					writer.L().O("}").i();
					writer.u();
				}
				else
				{
					writer.O("/*#, null#*/");
				}
				writer.L().O("/*@*/}/*@*//*#)#*/");
			}
			else
			{
				writer.H(1).O("/*#, null, null, null#*/)");
			}
			writer.O(", ");
			writer.P().O(")").v();
		}
	}

	/// <summary>
	/// Adapts an ENp to TNC: reads go through hK, writes through Tq, and operations it cannot
	/// support throw ENT or do nothing.
	/// </summary>
	internal sealed class Tsl : TNC
	{

		internal ENp v;
		/// <summary>
		/// Name used in error messages; replaced in the constructor by the source's Mf() value.
		/// </summary>
		public string E = "_dyntemp";
		public Tsl(ENp source)
		{
			v = source;
			E = source.Mf();
		}
		/// <summary>
		/// index is 0-based; a negative index means none was given and is allowed only for a single
		/// value, and an index past the end yields null.
		/// </summary>
		private object GetValue(string name, int index)
		{
			dQo values = ToList(v.hK(name));
			if (values == null)
			{
				return null;
			}
			if (values.B() > 1 && index < 0)
			{
				throw new ENT("mirorel:item", "More than one value is available for the attribute '" + name + "'. Please be explicit by using a name of the form attrname#1.");
			}
			if (index < 0)
			{
				index = 0;
			}
			if (index >= values.B())
			{
				return null;
			}
			return values.v(index);
		}
		public override void YI(TNC other, bool recurse)
		{
			throw new ENT("mirorel:item", "CopyFrom operation is not supported by " + E);
		}
		/// <summary>
		/// index is 1-based: rI(name, _, 2) reads GetValue index 1, and 0 or less throws.
		/// </summary>
		public override string rI(string name, bool recurse, int index)
		{
			if (index <= 0)
			{
				throw new ENT("mirorel:item", "Attribute value index cannot be 0. Attribute value index start from 1.");
			}
			index--;
			object value = GetValue(name, index);
			if (value == null)
			{
				return null;
			}
			return value.ToString();
		}
		public override int YU(string name, bool recurse)
		{
			System.Collections.ArrayList values = v.hK(name);
			if (values != null)
			{
				return values.Count;
			}
			return 0;
		}
		public override string YN(string name, bool recurse)
		{
			return rI(name, recurse, 1);
		}
		/// <summary>
		/// An ENT from the source is swallowed and reported as null.
		/// </summary>
		public override dQo Yb(string name, bool recurse)
		{
			try
			{
				return ToList(v.hK(name));
			}
			catch (ENT)
			{
			}
			return null;
		}
		/// <summary>
		/// Only the first value of the list is written.
		/// </summary>
		public override void Yc(string name, dQo values)
		{
			if (values != null && values.B() > 0)
			{
				try
				{
					v.Tq(name, (string)values.A(0));
				}
				catch (ENT)
				{
				}
			}
		}
		public override void Yc(string name, string value)
		{
			try
			{
				v.Tq(name, value);
			}
			catch (ENT)
			{
			}
		}
		/// <summary>
		/// A null pattern becomes "*"; each name is matched against it with Tls.lI.
		/// </summary>
		public override dQo Yr(string pattern, bool recurse)
		{
			if (pattern == null)
			{
				pattern = "*";
			}
			string[] names = v.MJ();
			dQo result = new dQo();
			for (int index = 0; names != null && index < names.Length; index++)
			{
				string name = names[index];
				if (Tls.lI(name, pattern))
				{
					result.Add(name);
				}
			}
			return result;
		}
		/// <summary>
		/// YT and Yw accept the call and change nothing.
		/// </summary>
		public override void YT(string name, string value)
		{
		}
		public override void Yw(string name, string value)
		{
		}
		/// <summary>
		/// Reports a failed write as false instead of throwing.
		/// </summary>
		public override bool YX(string name, string value)
		{
			try
			{
				v.Tq(name, value);
				return true;
			}
			catch (ENT)
			{
				return false;
			}
		}
		/// <summary>
		/// Unlike Yc, an ENT from the source propagates here.
		/// </summary>
		public override void YY(string name, string value)
		{
			v.Tq(name, value);
		}
		public override void Yg(string name, string value)
		{
			throw new ENT("mirorel:item", "appendAttr operation is not supported by " + E);
		}
		public override string oq(string name)
		{
			return null;
		}
		public override void op(string name)
		{
			v.Tq(name, null);
		}
		public override dQh ea()
		{
			return new dQh();
		}
		/// <summary>
		/// Reuses the list when it already is a dQo, otherwise wraps it in one.
		/// </summary>
		private static dQo ToList(System.Collections.ArrayList values)
		{
			if (values == null)
			{
				return null;
			}
			if ((object)values is dQo)
			{
				return (object)values as dQo;
			}
			return new dQo(values);
		}
	}

	/// <summary>
	/// Feature switches keyed by number, some of them depending on the server software the host
	/// reports.
	/// </summary>
	internal sealed class TsY
	{
		/// <summary>
		/// True only when an application is found and its SERVER_SOFTWARE value starts with the
		/// fixed prefix below.
		/// </summary>
		internal static bool P()
		{
			Tsa application = TmR.j();
			if (application != null && application.N().Q("SERVER_SOFTWARE").StartsWith("MelmeTro Desktop Server"))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Feature 1 is on except under that server and 9 only under it; 2, 3, 4, 5, 7, 8, 10 and
		/// 12 are always on, and every other number is off.
		/// </summary>
		internal static bool A(int feature)
		{
			bool result = false;
			switch (feature)
			{
			case 1:
				if (P())
				{
					result = false;
				}
				else
				{
					result = true;
				}
				break;
			case 2:
				result = true;
				break;
			case 8:
				result = true;
				break;
			case 3:
				result = true;
				break;
			case 4:
				result = true;
				break;
			case 5:
				result = true;
				break;
			case 7:
				result = true;
				break;
			case 10:
				result = true;
				break;
			case 12:
				result = true;
				break;
			case 9:
				if (P())
				{
					result = true;
				}
				else
				{
					result = false;
				}
				break;
			default:
				result = false;
				break;
			}
			return result;
		}
	}
}

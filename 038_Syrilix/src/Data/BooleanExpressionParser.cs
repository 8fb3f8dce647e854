/*
 * Turns a boolean expression string into a tree of NotOperator, AndOperator, OrOperator and
 * ConditionExpression elements. Parse has the tokenizer fill its token queue.
 * ConvertStackToSyntaxTree then runs a table-driven shift-reduce loop over a stack of tokens,
 * choosing each step from the topmost non-operand on the stack and the next input token. Each
 * reduction pops a run of tokens down to one flagged as expression bottom and pushes back a single
 * operand token that carries its children. CreateSyntaxElement finally walks that token tree
 * recursively and hands each Text token to ConditionParser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data;

namespace Syrilix.Data
{
	internal partial class BooleanExpressionParser
	{
		private readonly BooleanExpressionTokenizer _tokenizer;
		/// <summary>
		/// Action table: the row is chosen by the type of the topmost non-operand stack token and
		/// the column by the integer value of the incoming token's type. Each row holds seven
		/// entries, and None means the pair is a syntax error.
		/// </summary>
		private IDictionary<BooleanExpressionTokenType, StackOperation[]> LLTable;

		public BooleanExpressionParser()
		{
			_elementStack = new Stack<BooleanExpressionToken>();
			LLTable = new Dictionary<BooleanExpressionTokenType, StackOperation[]>()
			{
				{
					BooleanExpressionTokenType.Or,
					new[]
					{
						StackOperation.CreateLeftHandExpression,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.CreateLeftHandExpression,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.CreateLeftHandExpression
					}
				},
				{
					BooleanExpressionTokenType.And,
					new[]
					{
						StackOperation.CreateLeftHandExpression,
						StackOperation.CreateLeftHandExpression,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.CreateLeftHandExpression,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.CreateLeftHandExpression
					}
				},
				{
					BooleanExpressionTokenType.Not,
					new[]
					{
						StackOperation.CreateLeftHandExpression, 
						StackOperation.CreateLeftHandExpression, 
						StackOperation.HandleNotNot, 
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.CreateLeftHandExpression,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.CreateLeftHandExpression
					}
				},
				{
					BooleanExpressionTokenType.LeftBracket,
					new[]
					{
						StackOperation.PushAndSetExpressionBottom, 
						StackOperation.PushAndSetExpressionBottom, 
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.JustPush,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.None
					}
				},
				{
					BooleanExpressionTokenType.RightBracket,
					new[]
					{
						StackOperation.CreateLeftHandExpression, 
						StackOperation.CreateLeftHandExpression, 
						StackOperation.CreateLeftHandExpression,
						StackOperation.None,
						StackOperation.CreateLeftHandExpression,
						StackOperation.None,
						StackOperation.CreateLeftHandExpression
					}
				},
				{
					BooleanExpressionTokenType.Text,
					new[]
					{
						StackOperation.CreateLeftHandExpression, 
						StackOperation.CreateLeftHandExpression, 
						StackOperation.CreateLeftHandExpression,
						StackOperation.None,
						StackOperation.CreateLeftHandExpression,
						StackOperation.None,
						StackOperation.CreateLeftHandExpression
					}
				},
				{
					BooleanExpressionTokenType.End,
					new[]
					{
						StackOperation.PushAndSetExpressionBottom, 
						StackOperation.PushAndSetExpressionBottom, 
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.None,
						StackOperation.PushAndSetExpressionBottom,
						StackOperation.None
					}
				}
			};
			
			_tokenizer = new BooleanExpressionTokenizer();
		}

		public SyntaxTreeElement Parse(string expression)
		{
			if(string.IsNullOrEmpty(expression))
			{
				// Empty strings are rejected with the same exception as null.
				throw new ArgumentNullException("expression");
			}

			_tokenizer.Parse(expression);
			// Tokenizing must come first, because ConvertStackToSyntaxTree dequeues from the
			// tokenizer's queue.
			return CreateSyntaxElement(ConvertStackToSyntaxTree());
		}

		/// <summary>
		/// Not uses its only child, while And and Or take the first child as left and the last as
		/// right, which is the order CreateAndOrOrOperand adds them in.
		/// </summary>
		private static SyntaxTreeElement CreateSyntaxElement(BooleanExpressionToken token)
		{
			switch(token.Type)
			{
				case BooleanExpressionTokenType.Not:
					return new NotOperator(CreateSyntaxElement(token.Children.First()));
				case BooleanExpressionTokenType.And:
					return new AndOperator(CreateSyntaxElement(token.Children.First()), CreateSyntaxElement(token.Children.Last()));
				case BooleanExpressionTokenType.Or:
					return new OrOperator(CreateSyntaxElement(token.Children.First()), CreateSyntaxElement(token.Children.Last()));
				case BooleanExpressionTokenType.Text:
					return CreateConditionExpression(token);
				default:
					// Any other type lands here, such as a bracket or End token that was never
					// reduced.
					throw ErrorHandling.CreateException("Invalid token '{0}' of type '{1}!", token.Value, token.Type);
			}
		}

		private BooleanExpressionToken ConvertStackToSyntaxTree()
		{
			// The End marker is the stack's floor, so it is the row looked up while no other
			// non-operand token is on the stack.
			var endOfExpressionToken = new BooleanExpressionToken(BooleanExpressionTokenType.End);
			_elementStack.Push(endOfExpressionToken);

			var currentInput = _tokenizer.Tokens.Dequeue();
			var element = _elementStack.Peek();

			while (!(currentInput.Type == BooleanExpressionTokenType.End && element.Type == BooleanExpressionTokenType.End))
			{
				switch (GetStackOperation(element, currentInput))
				{
					case StackOperation.JustPush:
						_elementStack.Push(currentInput);
						currentInput = _tokenizer.Tokens.Dequeue();
						break;
					case StackOperation.PushAndSetExpressionBottom:
						// For a Stack, First() is the top. If the top is an already reduced
						// operand, that operand becomes the left edge of the expression the pushed
						// token starts; otherwise the pushed token is that edge. For a AND b, a is
						// flagged when And is pushed onto it, and b is flagged when it is pushed
						// onto the And.
						if (_elementStack.First().IsOperand)
						{
							_elementStack.First().IsExpressionBottom = true;
						} 
						else
						{
							currentInput.IsExpressionBottom = true;
						}
						_elementStack.Push(currentInput);
						currentInput = _tokenizer.Tokens.Dequeue();
						break;
					case StackOperation.CreateLeftHandExpression:
						 // A reduction consumes no input, so the same input token is looked up
						 // again against the changed stack.
						 CreateLeftHandExpression();
						break;
					case StackOperation.HandleNotNot:
                        // Discards the top stack token and the current input token without pushing
                        // anything; the table uses this operation only in the Not row.
                        _elementStack.Pop();
						currentInput = _tokenizer.Tokens.Dequeue();
						break;
					case StackOperation.None:
						throw new SyntaxErrorException();
				}

				// Reduced operands are never used as table rows; the lookup uses the nearest token
				// that is still an operator, bracket, unreduced Text or End.
				element = _elementStack.First(x => !x.IsOperand);
			}

			// The top token is returned; CreateSyntaxElement rejects it unless it is a Not, And,
			// Or or Text token.
			return _elementStack.Pop();
		}

		/// <summary>
		/// Tries the reductions in a fixed order on the popped run. The first one that matches
		/// pushes its result, and a run that none of them accepts is a syntax error.
		/// </summary>
		private void CreateLeftHandExpression()
		{
			var elementList = GetElementsDownToExpressionBottom();

			if (CreateSingleOperand(elementList))
			{
				return;
			}

			if (RemoveBracketsAroundSingleExpression(elementList))
			{
				return;
			}
			
			if (CreateNotOperand(elementList))
			{
				return;
			}

			if (CreateAndOrOrOperand(elementList))
			{
				return;
			}

			throw new SyntaxErrorException();
		}

		/// <summary>
		/// Pops recursively until it reaches a token flagged as expression bottom and returns the
		/// run with that token first, in push order. With End, a(bottom), And, b on the stack it
		/// returns [a, And, b] and leaves End in place.
		/// </summary>
		private List<BooleanExpressionToken> GetElementsDownToExpressionBottom()
		{
			var element = _elementStack.Pop();

			if (element.IsExpressionBottom)
			{
				return new List<BooleanExpressionToken>{element};
			}

			var returnValue = GetElementsDownToExpressionBottom();
			returnValue.Add(element);
			return returnValue;
		}

		private bool CreateSingleOperand(IEnumerable<BooleanExpressionToken> elementList)
		{
			elementList = elementList.ToList();
			var element = elementList.First();

			// A lone unreduced Text token becomes an operand. Clearing its bottom flag lets later
			// reductions pop past it.
			if (elementList.Count() == 1 && element.Type == BooleanExpressionTokenType.Text)
			{
				element.IsExpressionBottom = false;
				element.IsOperand = true;
				_elementStack.Push(element);
				return true;
			}

			return false;
		}

		private bool CreateNotOperand(IEnumerable<BooleanExpressionToken> elementList)
		{
			elementList = elementList.ToList();
			if(elementList.Count() != 2)
			{
				return false;
			}

			var first = elementList.ElementAt(0);
			var second = elementList.ElementAt(1);

			// Only a Not followed by an already reduced operand qualifies, and that operand
			// becomes the Not's only child.
			if (first.Type != BooleanExpressionTokenType.Not || !second.IsOperand)
			{
				return false;
			}

			first.AddChild(second);
			first.IsOperand = true;
			first.IsExpressionBottom = false;

			_elementStack.Push(first);
			return true;
		}

		private bool RemoveBracketsAroundSingleExpression(IEnumerable<BooleanExpressionToken> elementList)
		{
			elementList = elementList.ToList();
			// Matches the shape ( X ), drops both bracket tokens and pushes X back.
			if (elementList.Count() != 3 || elementList.ElementAt(0).Type != BooleanExpressionTokenType.LeftBracket || elementList.ElementAt(2).Type != BooleanExpressionTokenType.RightBracket)
			{
				return false;
			}

			elementList.ElementAt(1).IsExpressionBottom = false;
			_elementStack.Push(elementList.ElementAt(1));

			return true;
		}

		private bool CreateAndOrOrOperand(List<BooleanExpressionToken> elementList)
		{
			if (elementList.Count != 3)
			{
				return false;
			}

			var second = elementList[1];

			if (second.Type == BooleanExpressionTokenType.And || second.Type == BooleanExpressionTokenType.Or)
			{
				// Children are added in stack order, so the first child is the left operand.
				second.AddChild(elementList[0]);
				second.AddChild(elementList[2]);
				second.IsOperand = true;
				_elementStack.Push(second);
				return true;
			}
			 
			return false;
			
		}

		private static SyntaxTreeElement CreateConditionExpression(BooleanExpressionToken currentInput)
		{
			// ConditionParser parses the Text token's raw value; its LeftOperand, Operator and
			// RightOperand are read only after Parse has run.
			var parser = new ConditionParser(currentInput.Value);
			parser.Parse();
			return new ConditionExpression(parser.LeftOperand, parser.Operator, parser.RightOperand);
		}

		private StackOperation GetStackOperation(BooleanExpressionToken element, BooleanExpressionToken current)
		{
			// The enum value is used directly as the column index, so the seven entries of every
			// row must follow the numeric order of BooleanExpressionTokenType.
			var columnIndex = (int)current.Type;
			return LLTable[element.Type][columnIndex];
		}
	}
}

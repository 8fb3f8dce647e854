/*
 * Turns a boolean filter expression into a tree of NotOperator, AndOperator, OrOperator and
 * ConditionExpression nodes. Parse has the tokenizer fill its token queue, then
 * ConvertStackToSyntaxTree runs a table-driven shift-reduce loop. At each step, the type of the
 * topmost non-operand on _elementStack and the type of the incoming token pick a StackOperation
 * from LLTable. That operation either pushes the token or reduces the stack segment above the
 * nearest expression-bottom mark into one operand token. The remaining root operand is popped, and
 * CreateSyntaxElement walks its children recursively, handing each Text token to ConditionParser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
  internal class BooleanExpressionParser
  {
    /// <summary>
    /// Reused by every Parse call; ConvertStackToSyntaxTree consumes its Tokens queue with one
    /// Dequeue per consumed token.
    /// </summary>
    private readonly BooleanExpressionTokenizer _tokenizer;
    /// <summary>
    /// Working stack shared by the reduction helpers. Tokens flagged IsOperand are finished
    /// subtrees, and IsExpressionBottom marks where the next reduction stops popping.
    /// </summary>
    private readonly Stack<BooleanExpressionToken> _elementStack = new Stack<BooleanExpressionToken>();

    /// <summary>
    /// Rows are keyed by the type of the topmost non-operand stack element, and each row holds one
    /// operation per incoming token type, indexed by that type's integer value in
    /// GetStackOperation. Each row must therefore keep its slots in enum order; None entries raise
    /// a syntax error.
    /// </summary>
    private IDictionary<BooleanExpressionTokenType, StackOperation[]> LLTable =
      new Dictionary<BooleanExpressionTokenType, StackOperation[]>
      {
        {
          BooleanExpressionTokenType.Or,
          new[]
          {
            StackOperation.CreateLeftHandExpression, StackOperation.PushAndSetExpressionBottom,
            StackOperation.PushAndSetExpressionBottom, StackOperation.PushAndSetExpressionBottom,
            StackOperation.CreateLeftHandExpression, StackOperation.PushAndSetExpressionBottom,
            StackOperation.CreateLeftHandExpression
          }
        },
        {
          BooleanExpressionTokenType.And,
          new[]
          {
            StackOperation.CreateLeftHandExpression, StackOperation.CreateLeftHandExpression, StackOperation.PushAndSetExpressionBottom,
            StackOperation.PushAndSetExpressionBottom, StackOperation.CreateLeftHandExpression, StackOperation.PushAndSetExpressionBottom,
            StackOperation.CreateLeftHandExpression
          }
        },
        {
          BooleanExpressionTokenType.Not,
          new[]
          {
            StackOperation.CreateLeftHandExpression, StackOperation.CreateLeftHandExpression, StackOperation.HandleNotNot,
            StackOperation.PushAndSetExpressionBottom, StackOperation.CreateLeftHandExpression, StackOperation.PushAndSetExpressionBottom,
            StackOperation.CreateLeftHandExpression
          }
        },
        {
          BooleanExpressionTokenType.LeftBracket,
          new[]
          {
            StackOperation.PushAndSetExpressionBottom, StackOperation.PushAndSetExpressionBottom, StackOperation.PushAndSetExpressionBottom,
            StackOperation.PushAndSetExpressionBottom, StackOperation.JustPush, StackOperation.PushAndSetExpressionBottom,
            StackOperation.None
          }
        },
        {
          BooleanExpressionTokenType.RightBracket,
          new[]
          {
            StackOperation.CreateLeftHandExpression, StackOperation.CreateLeftHandExpression, StackOperation.CreateLeftHandExpression,
            StackOperation.None, StackOperation.CreateLeftHandExpression, StackOperation.None,
            StackOperation.CreateLeftHandExpression
          }
        },
        {
          BooleanExpressionTokenType.Text,
          new[]
          {
            StackOperation.CreateLeftHandExpression, StackOperation.CreateLeftHandExpression, StackOperation.CreateLeftHandExpression,
            StackOperation.None, StackOperation.CreateLeftHandExpression, StackOperation.None,
            StackOperation.CreateLeftHandExpression
          }
        },
        {
          BooleanExpressionTokenType.End,
          new[]
          {
            StackOperation.PushAndSetExpressionBottom, StackOperation.PushAndSetExpressionBottom, StackOperation.PushAndSetExpressionBottom,
            StackOperation.PushAndSetExpressionBottom, StackOperation.None, StackOperation.PushAndSetExpressionBottom,
            StackOperation.None
          }
        }
      };

    public BooleanExpressionParser()
    {
      _tokenizer = new BooleanExpressionTokenizer();
    }

    /// <summary>
    /// Null or empty input is rejected before tokenizing; the conversion loop only stops once an
    /// End token has been dequeued from the tokenizer's queue.
    /// </summary>
    public SyntaxTreeElement Parse(string expression)
    {
      if (string.IsNullOrEmpty(expression))
      {
        throw new ArgumentNullException("expression");
      }

      _tokenizer.Parse(expression);
      BooleanExpressionToken root = ConvertStackToSyntaxTree();
      return CreateSyntaxElement(root);
    }

    /// <summary>
    /// Recursive conversion of the reduced token tree: Not uses its first child, And and Or use the
    /// first and last child as left and right operands, Text becomes a parsed condition, and any
    /// other type throws.
    /// </summary>
    private static SyntaxTreeElement CreateSyntaxElement(BooleanExpressionToken token)
    {
      switch (token.Type)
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
          throw ErrorHandling.CreateException("Invalid token '{0}' of type '{1}!", token.Value, token.Type);
      }
    }

    private BooleanExpressionToken ConvertStackToSyntaxTree()
    {
      // Sentinel for the stack bottom; being a non-operand, peek falls back to it once everything
      // above has been reduced.
      var bottom = new BooleanExpressionToken(BooleanExpressionTokenType.End);
      _elementStack.Push(bottom);

      BooleanExpressionToken current = _tokenizer.Tokens.Dequeue();
      BooleanExpressionToken peek = _elementStack.Peek();

      // Runs until the incoming token and the nearest pending stack element are both End, i.e.
      // input is exhausted and nothing but operands sits above the sentinel.
      while (current.Type != BooleanExpressionTokenType.End || peek.Type != BooleanExpressionTokenType.End)
      {
        StackOperation op = GetStackOperation(peek, current);

        switch (op)
        {
          case StackOperation.PushAndSetExpressionBottom:
            // Stack.First() is the top element. If the top is a finished operand, it becomes the
            // left boundary of the segment now being started, so a later reduction collects
            // operand, operator and right side together; otherwise the pushed token itself opens
            // the segment. For example, with operand a on top, an incoming And marks a, and a
            // later reduction pops [a, And, b].
            if (_elementStack.First().IsOperand)
            {
              _elementStack.First().IsExpressionBottom = true;
            }
            else
            {
              current.IsExpressionBottom = true;
            }

            _elementStack.Push(current);
            current = _tokenizer.Tokens.Dequeue();
            break;

          // Pushes without marking a boundary, so the token joins the segment of the elements
          // below it.
          case StackOperation.JustPush:
            _elementStack.Push(current);
            current = _tokenizer.Tokens.Dequeue();
            break;

          // Reduces without consuming input; current is checked again against the new peek on the
          // next pass.
          case StackOperation.CreateLeftHandExpression:
            CreateLeftHandExpression();
            break;

          // Drops the top stack element and the incoming token together without pushing anything.
          case StackOperation.HandleNotNot:
            _elementStack.Pop();
            current = _tokenizer.Tokens.Dequeue();
            break;

          // A None entry means this token cannot follow the current stack state.
          case StackOperation.None:
            throw new SyntaxErrorException();
        }

        // Operands are skipped so the table is consulted with the nearest pending operator,
        // bracket or sentinel; Stack enumeration runs from the top down.
        peek = _elementStack.First(x => !x.IsOperand);
      }

      // Pops the element above the sentinel as the root of the reduced tree.
      return _elementStack.Pop();
    }

    /// <summary>
    /// Patterns are tried in a fixed order on the popped segment: a lone Text, a bracketed single
    /// element, Not plus operand, then operand-operator-operand. Each success pushes exactly one
    /// replacement element. A segment matching none of them throws, and its tokens are already off
    /// the stack at that point.
    /// </summary>
    private void CreateLeftHandExpression()
    {
      List<BooleanExpressionToken> elementList = GetElementsDownToExpressionBottom();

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
    /// Pops recursively until an element flagged IsExpressionBottom is popped, then appends
    /// elements while unwinding. The list is thus ordered bottom to top, which is input order: a
    /// stack a(bottom), And, b with b on top gives [a, And, b].
    /// </summary>
    private List<BooleanExpressionToken> GetElementsDownToExpressionBottom()
    {
      BooleanExpressionToken element = _elementStack.Pop();

      List<BooleanExpressionToken> elementList;
      if (element.IsExpressionBottom)
      {
        elementList = new List<BooleanExpressionToken> { element };
      }
      else
      {
        elementList = GetElementsDownToExpressionBottom();
        elementList.Add(element);
      }

      return elementList;
    }

    /// <summary>
    /// Only a single Text token qualifies; it becomes an operand, and its boundary flag is cleared
    /// so a later reduction can pass through it.
    /// </summary>
    private bool CreateSingleOperand(IEnumerable<BooleanExpressionToken> elementList)
    {
      elementList = elementList.ToList();

      BooleanExpressionToken element0 = elementList.First();

      if (elementList.Count() == 1 && element0.Type == BooleanExpressionTokenType.Text)
      {
        element0.IsExpressionBottom = false;
        element0.IsOperand = true;
        _elementStack.Push(element0);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Needs exactly [Not, operand]; the operand becomes the Not's only child, and the Not itself
    /// becomes an operand.
    /// </summary>
    private bool CreateNotOperand(IEnumerable<BooleanExpressionToken> elementList)
    {
      elementList = elementList.ToList();

      if (elementList.Count() != 2)
      {
        return false;
      }

      BooleanExpressionToken element0 = elementList.ElementAt(0);
      BooleanExpressionToken element1 = elementList.ElementAt(1);

      if (element0.Type != BooleanExpressionTokenType.Not || !element1.IsOperand)
      {
        return false;
      }

      element0.AddChild(element1);
      element0.IsOperand = true;
      element0.IsExpressionBottom = false;

      _elementStack.Push(element0);
      return true;
    }

    /// <summary>
    /// For [LeftBracket, x, RightBracket], both bracket tokens are discarded and the middle element
    /// is pushed back with its IsOperand flag unchanged.
    /// </summary>
    private bool RemoveBracketsAroundSingleExpression(IEnumerable<BooleanExpressionToken> elementList)
    {
      elementList = elementList.ToList();

      if (elementList.Count() != 3 ||
          elementList.ElementAt(0).Type != BooleanExpressionTokenType.LeftBracket ||
          elementList.ElementAt(2).Type != BooleanExpressionTokenType.RightBracket)
      {
        return false;
      }

      elementList.ElementAt(1).IsExpressionBottom = false;

      _elementStack.Push(elementList.ElementAt(1));
      return true;
    }

    /// <summary>
    /// Matches any three-element segment whose middle is And or Or, attaching the outer elements as
    /// left and right children; the outer elements are not checked for being operands here.
    /// </summary>
    private bool CreateAndOrOrOperand(List<BooleanExpressionToken> elementList)
    {
      if (elementList.Count != 3)
      {
        return false;
      }

      BooleanExpressionToken element = elementList[1];

      if (element.Type == BooleanExpressionTokenType.And || element.Type == BooleanExpressionTokenType.Or)
      {
        element.AddChild(elementList[0]);
        element.AddChild(elementList[2]);
        element.IsOperand = true;

        _elementStack.Push(element);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Hands the token's text to ConditionParser and builds a ConditionExpression from the parsed
    /// left operand, operator and right operand.
    /// </summary>
    private static SyntaxTreeElement CreateConditionExpression(BooleanExpressionToken currentInput)
    {
      var parser = new ConditionParser(currentInput.Value);
      parser.Parse();

      return new ConditionExpression(parser.LeftOperand, parser.Operator, parser.RightOperand);
    }

    /// <summary>
    /// The row is chosen by the stack element's type and the column by the incoming token's enum
    /// value. A type without a row would throw KeyNotFoundException, and a value beyond the row's
    /// length would throw IndexOutOfRangeException.
    /// </summary>
    private StackOperation GetStackOperation(BooleanExpressionToken element, BooleanExpressionToken current)
    {
      var x = (int)current.Type;
      return LLTable[element.Type][x];
    }
  }
}

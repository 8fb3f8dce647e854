/*
 * A select-list column that stands for a constant value: it keeps the value expression and its
 * text, and it evaluates to that value.
 */
using EvdeFen.Sql;

namespace ehp220I {
  using System;
  using EvdeFen.Sql;
  
  sealed class LiteralColumn : EvdeFen.Sql.SqlGeneralColumn {
      private readonly SqlValueExpression valueExpression = null;
      private String valueText = null;

      /// <summary>
      /// The name serves as both column name and alias. The value text is read only once, here, so
      /// K returns the text as it was at construction.
      /// </summary>
      public LiteralColumn(string name, EvdeFen.Sql.SqlValueExpression value) : base(name, name) {
          valueExpression = value; valueText = valueExpression.GetParameterValueAsString();
      }

      public string K() {
          String result;
          result = valueText;
          return result;
      }

      public override SqlExpression GetExpr() {
          SqlExpression result;
          result = valueExpression;
          
          return result;
      }

      /// <summary>
      /// An empty name never matches; otherwise the result of AQz.R on the name and the column name
      /// decides.
      /// </summary>
      public override bool Equals(string name) {
          bool isEmpty;
          isEmpty = FS.iS(name);
          if( isEmpty ) {
              return false;
          }
          Boolean result;
          result = AQz.R(name, GetColumnName());
          return result;
      }

      public override object Clone() {
          LiteralColumn copy;
          // The copy is built from the alias and the same value expression object, and then
          // Copy(this) is applied to it.
          copy = new LiteralColumn(GetAlias(), valueExpression);
          copy.Copy(this);
          System.Object result;
          result = copy;
          return result;
      }

      public override bool IsEvaluatable() {
          return valueExpression != null;
      }

      public override SqlValue Evaluate() {
          if(valueExpression != null)
              return valueExpression.Evaluate();
          else
              return SqlValue.GetNullValueInstance();
      }

      public override bool HasAlias() {
          Boolean result;
          result = GetAlias() != null;
          return result;
      }
  }
}

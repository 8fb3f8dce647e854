/*
 * Reads the WHERE clause of a SELECT into filter values. An equality on BatchId, TransId,
 * CustomerProfileId or CustomerPaymentProfileId goes into a case-insensitive map,
 * IncludeStatistics goes into a string, and comparisons on SettlementTime become a lower and an
 * upper bound. Set the column table with T before calling V, since column sides are resolved
 * against it; the results are then read through q, R, c and D. Only comparisons joined by AND are
 * visited, and a later SettlementTime or IncludeStatistics match replaces an earlier one.
 */
using System;
using EvdeFen.Sql;

namespace ixmerio { 
  internal class SettlementFilterReader {
    /// <summary>
    /// Holds the statement last given to V.
    /// </summary>
    public EvdeFen.Sql.SqlQueryStatement dpv;
    public IgnoreCaseMap q() {
      return this.filters;
    }
    public void T(ixmerio.ColumnTable value) {
      this.dpu = value;
    }
    public SettlementFilterReader.TimeBound R() {
      return this.settlementFrom;
    }
    public SettlementFilterReader.TimeBound c() {
      return this.settlementTo;
    }
    /// <summary>
    /// A statement without criteria leaves all results at their defaults.
    /// </summary>
    public void V(EvdeFen.Sql.SqlQueryStatement statement) {
      this.dpv = statement;
      bool noCriteria = statement.GetCriteria() == null;
      if (!noCriteria) {
        this.ParseCriteria(statement.GetCriteria());
      }
    }

    /// <summary>
    /// Recurses through AND nodes only. A node with any other logical operator is skipped along
    /// with everything under it, and a comparison whose operator is not =, &lt;, &gt;, &lt;= or
    /// &gt;= is ignored.
    /// </summary>
    private void ParseCriteria(EvdeFen.Sql.SqlExpression expression) {
      bool matches = expression is EvdeFen.Sql.SqlCondition;
      if (matches) {
        EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)(expression);
        EvdeFen.Sql.SqlLogicalOperator logicOp = condition.GetLogicOp();
        matches = logicOp == EvdeFen.Sql.SqlLogicalOperator.And;
        if (matches) {
          this.ParseCriteria(condition.GetLeft());
          this.ParseCriteria(condition.GetRight());
        }
      }
      else {
        matches = expression is EvdeFen.Sql.SqlCriteria;
        if (matches) {
          EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)(expression);
          EvdeFen.Sql.ComparisonType op = criteria.GetOperator();
          bool supported = this.IsSupportedOperator(op);
          if (supported) {
            ixmerio.NamedComparisonSide left = new ixmerio.NamedComparisonSide();
            ixmerio.NamedComparisonSide right = new ixmerio.NamedComparisonSide();
            try {
              matches = criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn;
              if (matches) {
                left = (ixmerio.NamedComparisonSide)(ixmerio.StatementHelpers.y((EvdeFen.Sql.SqlGeneralColumn)(criteria.GetLeft()), left, this.dpu, (string)(null)));
              }
              else {
                matches = criteria.GetLeft() is EvdeFen.Sql.SqlValueExpression;
                if (matches) {
                  left = (ixmerio.NamedComparisonSide)(ixmerio.StatementHelpers.Xd((EvdeFen.Sql.SqlValueExpression)(criteria.GetLeft()), left));
                }
              }
              matches = criteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn;
              if (matches) {
                right = (ixmerio.NamedComparisonSide)(ixmerio.StatementHelpers.y((EvdeFen.Sql.SqlGeneralColumn)(criteria.GetRight()), right, this.dpu, (string)(null)));
              }
              else {
                matches = criteria.GetRight() is EvdeFen.Sql.SqlValueExpression;
                if (matches) {
                  right = (ixmerio.NamedComparisonSide)(ixmerio.StatementHelpers.Xd((EvdeFen.Sql.SqlValueExpression)(criteria.GetRight()), right));
                }
              }
            }
            catch (ixmerio.ws ex) {
              throw ex;
            }
            ixmerio.NamedComparisonSide column = new ixmerio.NamedComparisonSide();
            ixmerio.NamedComparisonSide value = new ixmerio.NamedComparisonSide();
            // The side of kind A is taken as the column and the other side as the value. When both
            // sides or neither side are of that kind, the comparison is ignored. So "7 = BatchId"
            // is read the same as "BatchId = 7".
            matches = left.Oi() == ixmerio.StatementHelpers.SideKind.A;
            if (matches) {
              matches = right.Oi() == ixmerio.StatementHelpers.SideKind.A;
              if (matches) {
                return;
              }
              column = left;
              value = right;
            }
            else {
              matches = right.Oi() == ixmerio.StatementHelpers.SideKind.A;
              if (!matches) {
                return;
              }
              column = right;
              value = left;
            }
            // A comparison whose value side rW flags is dropped.
            matches = !ixmerio.ValueHelpers.rW(value.Op());
            if (matches) {
              matches = !column.Op().ToLower().Equals("settlementtime");
              if (matches) {
                // A key id is sent only from an equality; a range on it is left to the rows.
                matches = op != EvdeFen.Sql.ComparisonType.EQUAL || !column.Op().ToLower().Equals("batchid") && !column.Op().ToLower().Equals("transid") && !column.Op().ToLower().Equals("customerprofileid") && !column.Op().ToLower().Equals("customerpaymentprofileid");
                if (matches) {
                  // IncludeStatistics is taken with any supported operator, and its value, such as
                  // "true", replaces the "false" default as written.
                  matches = column.Op().ToLower().Equals("includestatistics");
                  if (matches) {
                    this.includeStatistics = value.Op();
                  }
                }
                else {
                  // For BatchId = 7, uN stores "7" under "batchid".
                  this.filters.uN(column.Op().ToLower(), value.Op());
                }
              }
              else {
                string time = value.Op();
                // The operator is flipped when the column is on the right, so "value <
                // SettlementTime" becomes ">" and sets the lower bound. An equality on
                // SettlementTime sets neither bound.
                string opText = this.OperatorText(this.NormalizeOperator(left, op));
                matches = opText.Equals(">=") || opText.Equals(">");
                if (matches) {
                  this.settlementFrom = new SettlementFilterReader.TimeBound(time, opText);
                }
                else {
                  matches = opText.Equals("<=") || opText.Equals("<");
                  if (matches) {
                    this.settlementTo = new SettlementFilterReader.TimeBound(time, opText);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Mirrors an inequality when the given side is not the column: &gt; and &lt; swap, &gt;= and
    /// &lt;= swap, and any other operator, such as =, is returned unchanged.
    /// </summary>
    private EvdeFen.Sql.ComparisonType NormalizeOperator(ixmerio.ComparisonSide operand, EvdeFen.Sql.ComparisonType op) {
      EvdeFen.Sql.ComparisonType result;
      bool isColumn = operand.Oi() == ixmerio.StatementHelpers.SideKind.A;
      if (isColumn) {
        result = op;
      }
      else {
        bool matches = op == EvdeFen.Sql.ComparisonType.BIGGER;
        if (matches) {
          result = EvdeFen.Sql.ComparisonType.SMALLER;
        }
        else {
          matches = op == EvdeFen.Sql.ComparisonType.SMALLER;
          if (matches) {
            result = EvdeFen.Sql.ComparisonType.BIGGER;
          }
          else {
            matches = op == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL;
            if (matches) {
              result = EvdeFen.Sql.ComparisonType.SMALLER_EQUAL;
            }
            else {
              matches = op == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL;
              if (matches) {
                result = EvdeFen.Sql.ComparisonType.BIGGER_EQUAL;
              }
              else {
                result = op;
              }
            }
          }
        }
      }

      return result;
    }

    private bool IsSupportedOperator(EvdeFen.Sql.ComparisonType op) {
      switch (op) {
          case EvdeFen.Sql.ComparisonType.BIGGER:
          case EvdeFen.Sql.ComparisonType.SMALLER:
          case EvdeFen.Sql.ComparisonType.BIGGER_EQUAL:
          case EvdeFen.Sql.ComparisonType.SMALLER_EQUAL:
          case EvdeFen.Sql.ComparisonType.EQUAL:
            return true;
      }

      return false;
    }

    /// <summary>
    /// Gives the SQL symbol for the five supported operators and null for any other; the caller
    /// acts only on the four inequality symbols.
    /// </summary>
    private string OperatorText(EvdeFen.Sql.ComparisonType op) {
      string result;
      bool matches = EvdeFen.Sql.ComparisonType.EQUAL == op;
      if (matches) {
        result = "=";
      }
      else {
        matches = EvdeFen.Sql.ComparisonType.BIGGER_EQUAL == op;
        if (matches) {
          result = ">=";
        }
        else {
          matches = EvdeFen.Sql.ComparisonType.BIGGER == op;
          if (matches) {
            result = ">";
          }
          else {
            matches = EvdeFen.Sql.ComparisonType.SMALLER_EQUAL == op;
            if (matches) {
              result = "<=";
            }
            else {
              matches = EvdeFen.Sql.ComparisonType.SMALLER == op;
              if (matches) {
                result = "<";
              }
              else {
                result = null;
              }
            }
          }
        }
      }

      return result;
    }
    public string D() {
      return this.includeStatistics;
    }
    /// <summary>
    /// Column table used to resolve column sides; T replaces it.
    /// </summary>
    public ixmerio.ColumnTable dpu = new ixmerio.ColumnTable();
    /// <summary>
    /// Each bound stays an empty TimeBound, with X and E both "", until a SettlementTime comparison
    /// fills it.
    /// </summary>
    private SettlementFilterReader.TimeBound settlementFrom = new SettlementFilterReader.TimeBound();
    private SettlementFilterReader.TimeBound settlementTo = new SettlementFilterReader.TimeBound();
    private ixmerio.IgnoreCaseMap filters = new ixmerio.IgnoreCaseMap();
    /// <summary>
    /// Kept as text; it stays "false" unless an IncludeStatistics comparison sets another value.
    /// </summary>
    private string includeStatistics = "false";
    /// <summary>
    /// Holds one SettlementTime bound: X is the compared value and E is the operator text, such as
    /// "&gt;=" or "&lt;".
    /// </summary>
    public sealed class TimeBound {
      public TimeBound() {
      }
      public TimeBound(string value, string op) {
        this.X = value;
        this.E = op;
      }

      public string X = "";
      public string E = "";
    }
  }
}

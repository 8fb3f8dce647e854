namespace ft220W {
  using System;

  internal class ModificationStatementParser {
    private oXN m_connection;
    private EvdeFen.Sql.SqlParser m_sqlParser;
    private int m_mappedIndex;
    private dQB<string, osa> m_tableCache;
    private bool m_bLocked;
    private dQh m_dictConditions = new dQh();
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="connection">connection object</param>
    public ModificationStatementParser(oXN connection) {
      m_connection = connection;
    }
    public void A(bool locked) {
      m_bLocked = locked;
    }
    /// <summary>
    /// Parse INSERT/UPDATE/DELETE statement and retrieve the columns and WHERE conditions with their values
    /// </summary>
    public dQh R(EvdeFen.Sql.SQLQuery query, EvdeFen.Sql.QueryParameterCollection parameters)
    {
      m_sqlParser = query.GetQuery();
      m_mappedIndex = 1;
      m_dictConditions = new dQh();
      m_tableCache = null;
      int statementKind = 0;
      if (query.GetCommandType() != 4 && !m_sqlParser.IsStoredProcedure()) {
        if (m_sqlParser.GetStatementType() == EvdeFen.Sql.StatementType.UNDEFINED) {
          if (!oYo.kO(m_connection, query) || TzI.o.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.ParseSql, true)) {
            throw oNz.C("ConnectionException", "Invalid statement for the command type specified.");
          }
        }
        if (m_sqlParser.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE) {
          statementKind = 2;
        } else if (m_sqlParser.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || m_sqlParser.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT) {
          statementKind = 1;
        } else if (m_sqlParser.GetStatementType() == EvdeFen.Sql.StatementType.DELETE) {
          statementKind = 3;
        } else if (m_sqlParser.GetStatementType() == EvdeFen.Sql.StatementType.GETDELETED) {
          statementKind = 4;
        }
        if (m_sqlParser.GetStatement() != null) {
          CollectConditions(m_dictConditions, m_sqlParser.GetStatement(), parameters, statementKind);
        }
      }
      return m_dictConditions;
    }
    /// <summary>
    /// retrieve criteria from SqlStatement
    /// </summary>
    private void CollectConditions(dQh dictCondition, EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.QueryParameterCollection parameters, int statementKind) {
      bool isInsertSelect = statement is EvdeFen.Sql.SqlInsertStatement && ((EvdeFen.Sql.SqlInsertStatement)statement).GetSelect() != null;
      bool isUpdateSelect = statement is EvdeFen.Sql.SqlUpdateStatement && ((EvdeFen.Sql.SqlUpdateStatement)statement).GetSelect() != null;
      bool isDeleteSelect = statement is EvdeFen.Sql.SqlDeleteStatement && ((EvdeFen.Sql.SqlDeleteStatement)statement).GetSelect() != null;
      if (isInsertSelect || isUpdateSelect || isDeleteSelect) {
        return;
      }
      if (statement.GetColumns() != null && statementKind != 0) {
        osa tableSchema = null;
        foreach (EvdeFen.Sql.SqlColumn column in statement.GetColumns()) {
          if (statementKind == 2 && !TzI.o.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.FlexibleSchema, false)) {
            if (tableSchema == null) {
              EvdeFen.Sql.SqlTable table = statement.GetTable();
              tableSchema = m_connection.k(table.GetCatalog(), table.GetSchema(), table.GetName(), false, true);
            }
            ValidateUpdateColumn(m_connection, column, tableSchema);
          }
          if (column is EvdeFen.Sql.SqlGeneralColumn) {
            RegisterColumnCondition(dictCondition, (EvdeFen.Sql.SqlGeneralColumn)column, null, parameters, true);
          }
        }
      }
      if (statement.GetCriteria() != null) {
        if (m_connection.Nd("EnableLooseCriteriaEvaluation", false)) {
          CollectLooseConditions(dictCondition, statement.GetCriteria(), parameters);
        } else {
          CollectStrictConditions(dictCondition, (EvdeFen.Sql.SqlExpression)statement.GetCriteria(), parameters);
        }
      }
    }
    private void CollectLooseConditions(dQh dictCondition, EvdeFen.Sql.SqlExpression expression, EvdeFen.Sql.QueryParameterCollection paramValues) {
      if (expression is EvdeFen.Sql.SqlConditionNot) {
        CollectLooseConditions(dictCondition, ((EvdeFen.Sql.SqlConditionNot)expression).GetCondition(), paramValues);
        return;
      }
      if (expression is EvdeFen.Sql.SqlCriteria) {
        if (((EvdeFen.Sql.SqlCriteria)expression).GetLeft() is EvdeFen.Sql.SqlGeneralColumn) {
          RegisterColumnCondition(dictCondition, (EvdeFen.Sql.SqlGeneralColumn)((EvdeFen.Sql.SqlCriteria)expression).GetLeft(), ((EvdeFen.Sql.SqlCriteria)expression).GetRight(), paramValues, false);
        }
        return;
      }
      if (expression is EvdeFen.Sql.SqlCondition) {
        CollectLooseConditions(dictCondition, ((EvdeFen.Sql.SqlCondition)expression).GetLeft(), paramValues);
        CollectLooseConditions(dictCondition, ((EvdeFen.Sql.SqlCondition)expression).GetRight(), paramValues);
      }
    }
    private bool CollectStrictConditions(dQh dictCondition, EvdeFen.Sql.SqlExpression expression, EvdeFen.Sql.QueryParameterCollection paramValues) {
      if (expression is EvdeFen.Sql.SqlCriteria) {
        EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)expression;
        if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL && criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn) {
          RegisterColumnCondition(dictCondition, (EvdeFen.Sql.SqlGeneralColumn)((EvdeFen.Sql.SqlCriteria)expression).GetLeft(), ((EvdeFen.Sql.SqlCriteria)expression).GetRight(), paramValues, false);
        }
        return true;
      }
      if (expression is EvdeFen.Sql.SqlCondition) {
        EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
        if (condition.GetLogicOp() != EvdeFen.Sql.SqlLogicalOperator.And) {
          dictCondition.Clear();
          return false;
        }
        if (!CollectStrictConditions(dictCondition, condition.GetLeft(), paramValues)) {
          return false;
        }
        if (!CollectStrictConditions(dictCondition, condition.GetRight(), paramValues)) {
          return false;
        }
      }
      return true;
    }
    private void RegisterColumnCondition(dQh dictCondition, EvdeFen.Sql.SqlGeneralColumn column, EvdeFen.Sql.SqlExpression valueExpr, EvdeFen.Sql.QueryParameterCollection paramValues, bool allowMultiple) {
      string tableName = m_sqlParser.GetStatement().GetTableName().ToLower();
      string columnName = column.GetColumnName();
      if (valueExpr == null) {
        valueExpr = column.GetValueExpr();
      }
      string targetName = columnName;
      if (TzI.o.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.UseInternalName)) {
        osa internalSchema = m_connection.k(null, null, tableName, false, true);
        string strippedName = StripColumnSuffix(columnName);
        if (internalSchema.W(strippedName)) {
          targetName = internalSchema.wr(strippedName, "internalcolumnname");
        }
        if (targetName == null || targetName.Length <= 0) {
          targetName = columnName;
        }
      }
      ogQ valueFormatter = m_connection.Xc();
      ogQ valueConverter = m_connection.Xb();
      osa tableSchema = null;
      if (column.GetTable() != null) {
        tableSchema = GetTableSchemas().A(column.GetTable().GetValidName());
      } else {
        tableSchema = GetTableSchemas().A(tableName);
      }
      EvdeFen.Sql.ColumnInfo columnInfo = new EvdeFen.Sql.ColumnInfo(column.GetColumnName(), 16, 2000);
      if (tableSchema != null && tableSchema.W(column.GetColumnName())) {
        columnInfo = tableSchema.x(column.GetColumnName());
      }
      if (m_bLocked && oCm.Ah(columnInfo.GetExtraInfo("info:value"))) {
        return;
      }
      if (Tvh.F(valueExpr)) {
        EvdeFen.Sql.QueryParameter parameter = FindParameter(paramValues, ((EvdeFen.Sql.SqlValueExpression)valueExpr).GetParameterName());
        if (parameter != null && parameter.GetOriginalValue() != null && !dictCondition.ContainsKey(columnName)) {
          object originalValue = parameter.GetOriginalValue();
          String formatted;
          if (originalValue is string) {
            if (columnInfo.GetDataType() == 7 || columnInfo.GetDataType() == 8 || columnInfo.GetDataType() == 15 || columnInfo.GetDataType() == 6 || columnInfo.GetDataType() == 5) {
              object converted = valueConverter.C((string)originalValue, columnInfo.GetDataType(), columnInfo.GetScale());
              formatted = valueFormatter.Dy(converted);
            } else {
              formatted = (string)originalValue;
            }
          } else {
            formatted = valueFormatter.Dy(parameter.GetOriginalValue());
          }
          if (formatted != null) {
            AddCondition(dictCondition, targetName, formatted, allowMultiple);
          }
        }
      } else if (valueExpr is EvdeFen.Sql.SqlExpressionList) {
        dEB list = new dEB();
        foreach (EvdeFen.Sql.SqlExpression item in ((EvdeFen.Sql.SqlExpressionList)valueExpr).GetExprList()) {
          if (list.i() > 0) {
            list.lT(",");
          }
          EvdeFen.Sql.SqlValueType valueType = EvdeFen.Sql.SqlValueType.UNKNOWN;
          string itemValue = "";
          if (Tvh.F(item)) {
            EvdeFen.Sql.QueryParameter itemParameter = FindParameter(paramValues, ((EvdeFen.Sql.SqlValueExpression)item).GetParameterName());
            if (itemParameter != null && itemParameter.GetOriginalValue() != null && !dictCondition.ContainsKey(columnName)) {
              valueType = oYo.EQ(columnInfo.GetDataType());
              object value = itemParameter.GetOriginalValue();
              if (value is string) {
                if (columnInfo.GetDataType() == 7 || columnInfo.GetDataType() == 8 || columnInfo.GetDataType() == 15 || columnInfo.GetDataType() == 6 || columnInfo.GetDataType() == 5) {
                  object convertedItem = valueConverter.C((string)value, columnInfo.GetDataType(), columnInfo.GetScale());
                  itemValue = valueFormatter.Dy(convertedItem);
                } else {
                  itemValue = (string)value;
                }
              } else {
                itemValue = valueFormatter.Dy(value);
              }
            }
          } else {
            EvdeFen.Sql.SqlValue sqlValue = item.Evaluate();
            valueType = sqlValue.GetValueType();
            var text = sqlValue.GetValueAsString("");
            if (valueType == EvdeFen.Sql.SqlValueType.NUMBER) {
              object number = ogQ.S.C(text, columnInfo.GetDataType(), columnInfo.GetScale());
              itemValue = valueFormatter.Dy(number);
            } else {
              itemValue = text;
            }
          }
          if (valueType == EvdeFen.Sql.SqlValueType.STRING || valueType == EvdeFen.Sql.SqlValueType.DATETIME) {
            list.lT("'").lT(itemValue).lT("'");
          } else {
            list.lT(itemValue);
          }
        }
        AddCondition(dictCondition, targetName, "(" + list.ToString() + ")", allowMultiple);
      } else if (valueExpr is EvdeFen.Sql.SqlValueExpression) {
        EvdeFen.Sql.SqlValue literal = (valueExpr == null) ? null : valueExpr.Evaluate();
        if (literal != null && literal.GetValueType() != EvdeFen.Sql.SqlValueType.NULL) {
          String literalText;
          if (columnInfo.GetDataType() == 7 || columnInfo.GetDataType() == 8 || columnInfo.GetDataType() == 15) {
            if (literal.GetValueType() == EvdeFen.Sql.SqlValueType.NUMBER) {
              object numberValue = ogQ.S.C(literal.GetValueAsString(null), columnInfo.GetDataType(), columnInfo.GetScale());
              literalText = valueFormatter.Dy(numberValue);
            } else {
              object convertedValue = valueConverter.C(literal.GetValueAsString(null), columnInfo.GetDataType(), columnInfo.GetScale());
              literalText = valueFormatter.Dy(convertedValue);
            }
          } else if (columnInfo.GetDataType() == 6 || columnInfo.GetDataType() == 5) {
            object dateValue;
            string dateText = literal.GetValueAsString(null);
            try {
              dateValue = valueConverter.C(dateText, columnInfo.GetDataType(), columnInfo.GetScale());
            } catch (ENT ex) {
              if (m_connection.Np(EvdeFen.Sql.DbOptions.SupportsDateLiterals, false)) {
                dateValue = dateText;
              } else {
                throw ex;
              }
            }
            literalText = valueFormatter.Dy(dateValue);
          } else {
            literalText = literal.GetValueAsString(null);
          }
          if (literalText != null) {
            AddCondition(dictCondition, targetName, literalText, allowMultiple);
          }
        }
      }
    }
    private dQB<string, osa> GetTableSchemas() {
      if (m_tableCache == null) {
        m_tableCache = new dQB<string, osa>();
        if (m_sqlParser.GetStatement() != null) {
          try {
            m_tableCache = m_connection.TY(m_sqlParser.GetStatement());
          } catch (System.Exception) {
          }
        }
      }
      return m_tableCache;
    }
    private static void ValidateUpdateColumn(oXN connection, EvdeFen.Sql.SqlColumn column, osa tableSchema) {
      if (!tableSchema.W(column.GetColumnName())) {
        throw oNz.C("ColumnDoesNotExistException", "The column [{0}] does not exist", new object[1] { column.GetColumnName() });
      }
      if (!connection.Nd("allowreadonlycolumnsinupdate", false) && tableSchema.t(column.GetColumnName())) {
        throw oNz.C("ReadOnlyException", "Column [{0}] could not be updated. This column is read-only.", new object[1] { column.GetColumnName() });
      }
    }
    private static EvdeFen.Sql.QueryParameter FindParameter(EvdeFen.Sql.QueryParameterCollection parameters, string name) {
      return oYo.n(parameters, name);
    }
    private static string StripColumnSuffix(string name) {
      if (name.Contains("#")) {
        string text = dEU.L(name, 0, name.IndexOf('#'));
        if (oCm.Ah(text)) {
          text = oCm.Rp(name, "#", "_");
        }
        return text;
      }
      return name;
    }
    private void AddCondition(dQh conditions, string name, string value, bool allowMultiple) {
      string key = (!TzI.o.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.FlexibleSchema)) ? StripColumnSuffix(name) : name;
      if (TzI.o.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.UseMappedInput)) {
        conditions.i("map:mappedname" + m_mappedIndex, key);
        key = "mappedname" + m_mappedIndex++;
      }
      if (conditions.ContainsKey(key) && allowMultiple) {
        object existing = conditions.Q(key);
        if (existing is dQC<string>) {
          ((dQC<string>)existing).Add(value);
          return;
        }
        string previous = (string)existing;
        conditions.Remove(key);
        dQC<string> values = new dQC<string>();
        values.Add(previous);
        values.Add(value);
        conditions.i(key, values);
      } else {
        conditions.i(key, value);
      }
    }
  }
}

using System;
using System.Collections.Generic;
using System.Data.CData.Twitter;
using EvdeFen.Sql;

namespace rto220B {
	/* Builds a convenient structure of common WHERE clause types that
	   can be used to quickly perform the remote API request. */
	class CriteriaParameterBuilder {

		public void e(bool supportEnhancedSql) {

			_supportEnhancedSql = supportEnhancedSql;
		}

		public void f(bool doNotLiftCriteria) {
			_doNotLiftCriteria = doNotLiftCriteria;
		}

      	/// <summary>
      	/// Entry point that turns the statement's WHERE clause into request parameters. With
      	/// DoNotLiftCriteria set, each criterion is written once under its plain column name;
      	/// otherwise keys take an operator suffix and repeated keys are joined.
      	/// </summary>
      	public OrderedNameMap u(SqlStatement stmt, TableColumns attributeInfo) {
         
        	OrderedNameMap attributeQueryMap = new OrderedNameMap();
              
         	if(_doNotLiftCriteria) {
               
               	this.BuildAttributes(stmt.GetCriteria(), attributeQueryMap, attributeInfo);
            } else {
               
               this.j(stmt.GetCriteria(), attributeQueryMap, attributeInfo);
            }
              
         	return attributeQueryMap;
      	}

      	/// <summary>
      	/// Recursively lifts criteria into destAttributeMap. Returns true only if every criterion
      	/// under root was turned into a parameter, so the caller knows the API did all of the
      	/// filtering. Returns false for null, for unliftable parts and for any branch that is left
      	/// to client-side evaluation.
      	/// </summary>
      	public virtual bool j(SqlExpression root, OrderedNameMap destAttributeMap, TableColumns attributeInfo) {
        	
        	bool bLiftedCondition;            
         	if(root == null) {
            	bLiftedCondition = false;
         	} else {
            	if(root is SqlCondition) {
                  
               		SqlCondition scRoot = (SqlCondition)root;
               		SqlExpression leftExpr = scRoot.GetLeft();

               		// Walks down the right side of a nested left condition to reach the criterion
               		// next to this operator. For "a AND b AND c" parsed as "(a AND b) AND c", this
               		// is b.
               		while(leftExpr is SqlCondition) {
                  		leftExpr = ((SqlCondition)leftExpr).GetRight();
               		}

               		// A NOT on the left, as on the right below, leaves the whole condition unlifted.
               		if(leftExpr is SqlConditionNot) {
                  		return false;
               		}

               		string sLeftColumn = "";

               		// A condition may be written with the column on either side ("id = 5" or "5 =
               		// id"), so both sides are checked. If neither side is a column, the name stays
               		// empty.
               		if(((SqlCriteria)leftExpr).GetLeft() is SqlColumn) {
                  		sLeftColumn = ((SqlCriteria)leftExpr).GetResolvedLeftName();
               		} else if(((SqlCriteria)leftExpr).GetRight() is SqlColumn) {
                  		sLeftColumn = ((SqlCriteria)leftExpr).GetResolvedRightName();
               		}

               		SqlExpression rightExpr = scRoot.GetRight();

               		// Mirrors the left-side walk: it takes the leftmost criterion of a nested
               		// right condition.
               		while(rightExpr is SqlCondition) {
                  		rightExpr = ((SqlCondition)rightExpr).GetLeft();
               		}

               		// A NOT on the right cannot be expressed as parameters, so the whole condition
               		// is left unlifted.
               		if(rightExpr is SqlConditionNot) {
                  		bLiftedCondition = false;
                  		return bLiftedCondition;
               		}

               		string sRightColumn = "";

               		if(((SqlCriteria)rightExpr).GetLeft() is SqlColumn) {
                  		sRightColumn = ((SqlCriteria)rightExpr).GetResolvedLeftName();
               		} else if(((SqlCriteria)rightExpr).GetRight() is SqlColumn) {
                  		sRightColumn = ((SqlCriteria)rightExpr).GetResolvedRightName();
               		}

                  	switch(scRoot.GetLogicOp()) {
                        
                     	case SqlLogicalOperator.And: {
                              
                        		// Two criteria on the same column can only be combined if they
                        		// form a range such as "x > 1 AND x < 5". Identical operators, or
                        		// an equality on either side, would yield conflicting values for
                        		// one parameter, so the condition is rejected.
                        		if(sRightColumn.Length > 0 && sLeftColumn.ToLower().Equals(sRightColumn.ToLower())) {
                              
                           			string leftOp = ((SqlCriteria)leftExpr).GetOperatorAsString();
                           			string rightOp = ((SqlCriteria)rightExpr).GetOperatorAsString();

                           			if(leftOp.Equals(rightOp) || leftOp.Equals("=") || rightOp.Equals("=")) {
                              				throw new ProviderException("TwitterAttributeBuilder", "Invalid use of AND operator.  An AND cannot be performed on the same column using the specified operators: " + sLeftColumn + " AND " + sRightColumn);
                           			}
                        		}

                        		break;
                     		}

                     		case SqlLogicalOperator.Or: {
                              
                        		// OR cannot be sent to the API. With enhanced SQL the condition is
                        		// left for client-side evaluation; without it the query fails.
                        		if(_supportEnhancedSql) {
                           
                              	bLiftedCondition = false;
                              	return bLiftedCondition;
                        		}

                        		throw new ProviderException("TwitterAttributeBuilder", "The OR operator is not supported unless the SupportEnhancedSql option is enabled.");
                     		}

                     		default: {
                        
                        		if(_supportEnhancedSql) {
                              
                              	bLiftedCondition = false;
                              	return bLiftedCondition;
                        		}
                        
                        		throw new ProviderException("TwitterAttributeBuilder", "Invalid logical operator.  Only the AND operator is supported unless the SupportEnhancedSql option is enabled.");
                     		}
                  	}
                   
               		// Both sides are always visited, even if the left side fails to lift, so every
               		// liftable criterion still reaches the map.
               		bool leftResult = this.j(scRoot.GetLeft(), destAttributeMap, attributeInfo);
               		bool rightResult = this.j(scRoot.GetRight(), destAttributeMap, attributeInfo);
               
               		bLiftedCondition = leftResult && rightResult;
            	
            	} else if(root is SqlCriteria) {
                
               		SqlCriteria criteria = (SqlCriteria)root;

               		SqlColumn fieldColExpr;
               		SqlExpression filterExpr;

               		if(criteria.GetLeft() is SqlColumn) {
                  		fieldColExpr = (SqlColumn)criteria.GetLeft();
                  		filterExpr = criteria.GetRight();
               		} else if(criteria.GetRight() is SqlColumn) {
                  		fieldColExpr = (SqlColumn)criteria.GetRight();
                  		filterExpr = criteria.GetLeft();
               		} else {
                  		bLiftedCondition = false;
                  		return bLiftedCondition;
               		}

               		if(fieldColExpr is SqlFormulaColumn) {
                  		if(_supportEnhancedSql) {
                     		bLiftedCondition = false;
                     		return bLiftedCondition;
                  		}
                  		throw new ProviderException("TwitterAttributeBuilder", "The Twitter API does not support functions in the filter.");
               		}

               		string sCriterionColumn = fieldColExpr.GetColumnName().ToLower();

               		// The id column is always lifted, whatever its metadata says. The key carries
               		// the operator, e.g. "id IN (1,2)" gives the key "id[IN]" with the value "[…]"
               		// list form.
               		if(sCriterionColumn.Equals("id")) {
                     	includeAllIds = true;
                  		string sExprValue = "";

                  		if(filterExpr is SqlExpressionList) {
                    		SqlExpressionList expressionList = (SqlExpressionList)filterExpr;              
                    		sExprValue = this.FormatValueList(expressionList, false); 
                  		} else {
                     		try {
                        		// A NULL literal becomes an empty value, not the text of a null.
                        		if(filterExpr.Evaluate().GetValueType() == SqlValueType.NULL) {
                           			sExprValue = "";
                        		} else {
                           			SqlValue value = filterExpr.Evaluate();
                           			sExprValue = value.GetValueAsString("");
                        		}
                     		} catch (Exception e) {
                        		// Any evaluation failure is rethrown as the driver's own exception
                        		// type, carrying the message from ErrorText.y.
                        		throw new ProviderException("", ErrorText.y(e));
                     		}
                  		}
            
                  		string usersApiParamKey = sCriterionColumn;
                           
                  		usersApiParamKey = usersApiParamKey + "[" + criteria.GetOperatorAsString() + "]";
                  		this.AddAttribute(destAttributeMap, usersApiParamKey, sExprValue);
            	    	bLiftedCondition = true;
                  		return bLiftedCondition;
               		}

               		// Only columns marked filterable in the table metadata are lifted. Other
               		// columns fall through to the enhanced SQL check below.
               		if(TextHelpers.vx(attributeInfo.hA(attributeInfo.HJ(sCriterionColumn), "other:filterable"), false)) {
                  		string remoteFilterName = attributeInfo.hA(attributeInfo.HJ(sCriterionColumn), "other:filterName");
                  		string supOps = attributeInfo.hA(attributeInfo.HJ(sCriterionColumn), "other:supportedoperators");
                  		bool bSupportedOperators = StatementHelpers.uB(supOps, criteria.GetOperator());
                  				  
                  		if(!bSupportedOperators) {
                    			bLiftedCondition = false;
                     			return bLiftedCondition;
                  		}
                           
                  		// A subquery in an IN clause cannot be evaluated here, so that criterion
                  		// is left to the client.
                  		if(criteria.GetOperator() == ComparisonType.IN && filterExpr is SqlSubQueryExpression) {
                     			bLiftedCondition = false;
                     			return bLiftedCondition;
                  		}
                           
                		// A filterable column with no remote filter name still counts as lifted,
                		// but no parameter is added for it.
                		if(!TextHelpers.lk(remoteFilterName)) {
                     			string usersApiParamKey = remoteFilterName;
                     			usersApiParamKey = usersApiParamKey + "[" + criteria.GetOperatorAsString() + "]";
                     			// Lists are sent comma-separated with no brackets, e.g. IN (1, 2)
                     			// gives "1,2".
                     			this.AddAttribute(destAttributeMap, usersApiParamKey, (((filterExpr is SqlExpressionList) ? this.FormatValueList((SqlExpressionList)filterExpr, true) : filterExpr.Evaluate().GetValueAsString(""))));
                    	}
                     
                  		bLiftedCondition = true;
                  		return bLiftedCondition;
               		}

               		// Without enhanced SQL, an unsupported criterion falls through and returns
               		// false instead of throwing. Only the OR, function and logical-operator cases
               		// raise errors here.
               		if(_supportEnhancedSql) {
                  		bLiftedCondition = false;
                  		return bLiftedCondition;
               		}
            	}
            	bLiftedCondition = false;
         	}
         	return bLiftedCondition;
      	}

      	/// <summary>
      	/// Joins evaluated list items. With bCSV set, the output is "a,b"; otherwise it is "[x,y]",
      	/// with each item passed through TextHelpers.xh. An empty list gives an empty string, with no
      	/// brackets.
      	/// </summary>
      	private string FormatValueList(SqlExpressionList exprList, bool bCSV) {
        	
        	string result = "";
         
         	for(int i = 0; i < exprList.GetExprList().Length; ++i) {
            
            		SqlValue sValue;
            		try {
               		sValue = exprList.GetExprList()[i].Evaluate();
            	} catch (Exception ex) {
            		throw new ProviderException("", ErrorText.y(ex));
            	}
            
            	string sInValue;
            
            	if(sValue.GetValueType() == SqlValueType.NULL) {
               		sInValue = "";
            	} else {
               		// Non-null values are trimmed. A NULL becomes an empty item, so (1, NULL)
               		// gives "1,".
               		sInValue = sValue.GetValueAsString("").Trim();
            	}
            
            	if(result.Equals("")) {
               		result += (bCSV) ? "" : "[";
            	} else {
               		result += ",";
            	}
            	result += (bCSV) ? sInValue : TextHelpers.xh(sInValue);
         	}
            
	        if(!result.Equals("")) {
    	      
    	      	result += (bCSV) ? "" : "]";
        	}
      		return result;
   		}

   		/// <summary>
   		/// A repeated key has its values joined by commas instead of being overwritten. For
   		/// example, "x" set to "1" and then "2" ends up as "1,2".
   		/// </summary>
   		private void AddAttribute(OrderedNameMap attributeMap, string key, string value) {
      			if (attributeMap.ContainsKey((object)key)) {
         				string existingValue = (string)attributeMap.j(key);
         				attributeMap.Remove(key);
         				attributeMap.P(key, existingValue + "," + value);
      			} else {
         				attributeMap.P(key, value);
      			}
   		}

      	/// <summary>
      	/// Non-lifting variant: each criterion becomes a parameter named after the column itself,
      	/// and a later criterion on the same column overwrites an earlier one.
      	/// </summary>
      	private void BuildAttributes(SqlExpression root, OrderedNameMap destAttributeMap, TableColumns attributeInfo) {
        	if(root == null) {
            	return;
        	}

        	if(root is SqlCondition) {
                
             	SqlCondition scRoot = (SqlCondition)root;
             	SqlExpression exprLeft = scRoot.GetLeft();
             
             	while(exprLeft is SqlCondition) {
                	exprLeft = ((SqlCondition)exprLeft).GetRight();
             	}
             
             	SqlExpression exprRight = scRoot.GetRight();
             
             	while(exprRight is SqlCondition) {
                	exprRight = ((SqlCondition)exprRight).GetLeft();
             	}
             
             	switch(scRoot.GetLogicOp()) {
                
                 	case SqlLogicalOperator.And: {
                     break;
                  	}
                  	case SqlLogicalOperator.Or: {
                     
                     	if(_supportEnhancedSql) {
                        	return;
                     	}
                     
                     	throw new ProviderException("TwitterAttributeBuilder", "The OR operator is not supported unless the SupportEnhancedSql option is enabled.");
                  	}
                  	default: {
                     	
                     	if(_supportEnhancedSql) {
                        
                        	return;
                     	}
                     
                     	throw new ProviderException("TwitterAttributeBuilder", "Invalid logical operator. Only the AND operator is supported unless the SupportEnhancedSql option is enabled.");
                    }
             	}

             	this.BuildAttributes(scRoot.GetLeft(), destAttributeMap, attributeInfo);
             	this.BuildAttributes(scRoot.GetRight(), destAttributeMap, attributeInfo);
        	} else if(root is SqlCriteria) {
                
             	SqlCriteria criteria = (SqlCriteria)root;
             
             	SqlColumn sCol;
             	SqlExpression filterValueExpr;
             
             	if(criteria.GetLeft() is SqlColumn) {
                	sCol = (SqlColumn)criteria.GetLeft();
                	filterValueExpr = criteria.GetRight();
             	} else {
                 	if(!(criteria.GetRight() is SqlColumn)) {
                        
                    	return;
                	}
                 sCol = (SqlColumn)criteria.GetRight();
                 filterValueExpr = criteria.GetLeft();
             	}

             	if(sCol is SqlFormulaColumn) {
                
                	if(_supportEnhancedSql) {
                    	return;
                	}
                
                	throw new ProviderException("TwitterAttributeBuilder", "The Twitter API does not support functions in the filter.");
             	}

             	string sCriterionColumn = sCol.GetColumnName().ToLower();
             	string strOp = criteria.GetOperatorAsString();
             	// The operator check uses the column name before the BackfillCount rename, so the
             	// metadata of the original column decides.
             	bool isOpSupported = this.IsOperatorSupported(StatementHelpers.O(sCriterionColumn, attributeInfo), strOp);

                if(TextHelpers.vs(sCriterionColumn, "BackfillCount"))
                {
                    // BackfillCount is sent to the API under the parameter name "count".
                    sCriterionColumn = "count";
                }

             	if(isOpSupported) {
                	
                 	string sExprValue = "";
                 	
                 	try {
                  		if(filterValueExpr.Evaluate().GetValueType() == SqlValueType.NULL) {
                     		sExprValue = "";
                  		} else {
                     		SqlValue value = filterValueExpr.Evaluate();
                     		sExprValue = value.GetValueAsString("");
                  		}
                 	} catch (Exception e) {
                     	throw new ProviderException("", ErrorText.y(e));
                 	}
                 	destAttributeMap.P(sCriterionColumn, sExprValue);
             	} else {
                 if(_supportEnhancedSql) {
                    
                    return;
                 }
                 throw new ProviderException("TwitterAttributeBuilder", "The " + sCriterionColumn + " column does not support the " + strOp + " operator unless the SupportEnhancedSql option is enabled.");
             	}
        	}
      	}

      	/// <summary>
      	/// Reads the column's comma-separated supported-operator list from its metadata. Matching
      	/// is exact and case-sensitive, and a column with no list supports no operator.
      	/// </summary>
      	private bool IsOperatorSupported(EvdeFen.Sql.ColumnInfo colInfo, string op) {
        
        	string supOps = colInfo.GetExtraInfo("other:supportedoperators");

         	if(!TextHelpers.lk(supOps)) {
            
            	string[] supOpsArr = TextHelpers.TY(supOps, ",");
            	foreach(string s in supOpsArr) {
               		if(s.Equals(op)) {
                  		return true;
               		}
                }
           }

      	return false;
   }

   private bool _supportEnhancedSql = true;
   private bool _doNotLiftCriteria = false;
   private bool includeAllIds = false;
}
}

/*
 * Decides which WHERE expressions the IMAP search translator can take over from the row filter. vB
 * builds a fresh MailSearchTranslator for each query before the base evaluation runs, in Gmail
 * mode when the EmailService property matches "Gmail". vM then records in criteriaSupported
 * whether the translator accepted the expression, and vg reads that flag, so vM must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;

namespace dlo220J
{
	internal class MailQueryEvaluation : QueryEvaluationBase
	{
		protected internal MailSearchTranslator F;

		private bool criteriaSupported = true;

		protected internal override IQueryEvaluationResult vB(SqlQueryStatement query)
		{
			try
			{
				TableColumns tableInfo = OperationHelpers.C(beo, query.GetTableName());
				bool isGmail = TextHelpers.Lr(beo.GetConnectionProperty("EmailService"), "Gmail");
				F = new MailSearchTranslator(isGmail);
				F.r(tableInfo);
			}
			catch (Exception)
			{
			}
			return base.vB(query);
		}

		protected internal override bool vM(SqlExpression expression)
		{
			try
			{
				criteriaSupported = F.o(expression, new TextBuilder(), false);
			}
			catch (Exception)
			{
				criteriaSupported = false;
			}
			if (!criteriaSupported)
			{
				e();
			}
			return criteriaSupported;
		}

		protected internal override bool vg(SqlExpression expression)
		{
			if (!criteriaSupported)
			{
				D(ResultInfo.None);
			}
			return criteriaSupported;
		}

		protected internal void e()
		{
			IEnumerator enumerator = F.b().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					object action = current;
					if (current is SqlCriteria sqlCriteria && (sqlCriteria is SqlConditionInSelect || sqlCriteria.GetRight() is SqlExpressionList))
					{
						action = sqlCriteria.GetRight();
					}
					f(action, OperationRank.Where);
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
	}
}

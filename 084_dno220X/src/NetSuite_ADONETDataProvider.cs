/*
 * Decides how much of a parsed SQL SELECT the NetSuite provider can run itself. It also builds a
 * wrapped provider operation and prepares OAuth refresh-token requests. NetSuiteQueryEvaluation
 * needs SetConnection called before CanExecute, because every table lookup goes through that
 * stored connection. BBl is configured through its setters and then run by ft.
 * RefreshOAuthAccessTokenOperation fills an OAuthRequest in Vc.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using mgn220X;
using dno220X;
using EvdeFen.Sql;

namespace dno220X {
#region NetSuite_Evaluation

  internal class NetSuiteQueryEvaluation : EvdeFen.Sql.IQueryEvaluation {
    /// <summary>
    /// Only SetConnection assigns this field. It casts the value to GA, so passing any other
    /// IDataConnection type throws InvalidCastException there.
    /// </summary>
    private GA connection;

    /// <summary>
    /// Starts at Complete and passes weaker ResultInfo values to result.n as checks match. Later
    /// stages run only while the level is still Complete, so an early None or Partial skips the
    /// metadata lookups.
    /// </summary>
    public EvdeFen.Sql.IQueryEvaluationResult CanExecute(EvdeFen.Sql.SQLQuery query) {
      pw result = new pw(EvdeFen.Sql.ResultInfo.Complete);
      // A null query or a query with no SELECT returns None at once, before select is dereferenced
      // below.
      if (query == null || query.GetQuery().GetSelect() == null) {
        result.n(EvdeFen.Sql.ResultInfo.None);
        return result;
      }
      EvdeFen.Sql.SqlQueryStatement select = query.GetQuery().GetSelect();
      // Only the first matching case applies. Unions and subquery sources give None. GROUP BY,
      // ORDER BY, DISTINCT or an offset above zero give Partial.
      if (select is EvdeFen.Sql.SqlSelectUnionStatement)
        result.n(EvdeFen.Sql.ResultInfo.None);
      else if (select.GetTable().GetQuery() != null)
        result.n(EvdeFen.Sql.ResultInfo.None);
      else if (select.GetGroupBy().Size() > 0)
        result.n(EvdeFen.Sql.ResultInfo.Partial);
      else if (select.GetOrderBy().Size() > 0)
        result.n(EvdeFen.Sql.ResultInfo.Partial);
      else if (select.IsDistinct())
        result.n(EvdeFen.Sql.ResultInfo.Partial);
      else if (select.GetOffset() > 0)
        result.n(EvdeFen.Sql.ResultInfo.Partial);
      BBu evaluator = new BBu();
      evaluator.d(connection);
      EvdeFen.Sql.TableInfo table = null;
      if (result.GetResultInfo() == EvdeFen.Sql.ResultInfo.Complete) {
        try {
          table = table = uA.e(connection, null, null, select.GetTableName(), true, true);
          if (select.IsJoinQuery()) {
            evaluator.A(select.GetTable().GetAlias(), uA.e(connection, null, null, select.GetTableName(), true, true));
            evaluator.W(select.GetTable().GetAlias(), uA.U(connection, select.GetTableName()));
            foreach (EvdeFen.Sql.SqlJoin join in select.GetJoins()) {
              // A join over a subquery sets Partial and stops registering the remaining joins.
              // Because the level is then no longer Complete, evaluator.p is never consulted.
              if (join.GetTable().GetQuery() != null) {
                result.n(EvdeFen.Sql.ResultInfo.Partial);
                break;
              }
              EvdeFen.Sql.TableInfo joinTable = uA.e(connection, null, null, join.GetTableName(), true, true);
              evaluator.A(join.GetTable().GetAlias().ToLower(), joinTable);
              evaluator.W(join.GetTable().GetAlias(), uA.U(connection, join.GetTableName()));
            }
          } else {
            // This is the single-table path. Its decisions depend on the table's extra info keys
            // namespaceuri, searchname and listname.
            if (xG.AI(table.GetExtraInfo("other:namespaceuri")))
              result.n(EvdeFen.Sql.ResultInfo.Partial);
            else if (select.GetCriteria() != null && xG.AI(table.GetExtraInfo("other:searchname")) == false && ("GetAll").Equals(table.GetExtraInfo("other:searchname"))) {
              result.n(EvdeFen.Sql.ResultInfo.None);
            }
            evaluator.A(select.GetTable().GetAlias().ToLower(), table);
            evaluator.W(select.GetTable().GetAlias(), uA.U(connection, select.GetTableName()));
            evaluator.U(select);
            // Even after evaluator.U has seen the select, the result becomes Partial when xG.AI is
            // false for both evaluator.h() and the listname info.
            if (result.GetResultInfo() == EvdeFen.Sql.ResultInfo.Complete && xG.AI(evaluator.h()) == false && xG.AI(table.GetExtraInfo("other:listname")) == false)
              result.n(EvdeFen.Sql.ResultInfo.Partial);
          }
        } catch (Exception ex) {
          // Failures whose text contains any of the three listed error codes are rethrown to the
          // caller. Every other failure during lookup turns the result into None.
          string message = xG.kS(ex);
          if (message.Contains("INVALID_LOGIN_CREDENTIALS") || message.Contains("WS_CONCUR_SESSION_DISALLWD") || message.Contains("WS_REQUEST_BLOCKED")) {
            throw ex;
          } else {
            result.n(EvdeFen.Sql.ResultInfo.None);
          }
        }
      }
      // evaluator.p gets the final say only while the result is still Complete.
      if (result.GetResultInfo() == EvdeFen.Sql.ResultInfo.Complete)
        result.n(evaluator.p(select));
      // For example, a single-table query with LIMIT 10 ends as Partial when xG.AI is false for
      // listname. Any table whose iscustomtable info satisfies xG.AI also ends as Partial.
      if (result.GetResultInfo() == EvdeFen.Sql.ResultInfo.Complete && (select.GetJoins() == null || select.GetJoins().Size() == 0) && ((select.GetLimit() > 0 && xG.AI(table.GetExtraInfo("other:listname")) == false) || xG.AI(table.GetExtraInfo("other:iscustomtable"))))
        result.n(EvdeFen.Sql.ResultInfo.Partial);
      if (result.GetResultInfo() == EvdeFen.Sql.ResultInfo.Complete && table != null && xG.AI(table.GetExtraInfo("other:listname")) == false && (query.GetQuery().GetSelect().GetCriteria() != null))
        result.n(EvdeFen.Sql.ResultInfo.Partial);
      return result;
    }

    /// <summary>
    /// Insert, update and delete statements are always reported as None by this evaluator.
    /// </summary>
    public EvdeFen.Sql.IQueryEvaluationResult CanExecuteCUD(EvdeFen.Sql.SQLQuery query) {
      EvdeFen.Sql.IQueryEvaluationResult result = new pw(EvdeFen.Sql.ResultInfo.None);
      return result;
    }

    public EvdeFen.Sql.IDataConnection GetConnection() {
      EvdeFen.Sql.IDataConnection current = connection;
      return current;
    }

    public void SetConnection(EvdeFen.Sql.IDataConnection value) {
      connection = (GA)value;
    }
  }

#endregion

#region NetSuite_Argument

  internal class BBl : IProviderOperation {
    private IProviderOperation target = null;
    private IRowReceiver settings = null;
    private SessionPool handler = null;
    private string connectionId = "";
    /// <summary>
    /// Defaults to 5 unless O is called; it is passed unchanged to OperationBase.s.
    /// </summary>
    private int level = 5;
    private fiB<xb> tokens = new fiB<xb>();

    /// <summary>
    /// Takes parent from encoder.Da and runs xG.tl under lock X. It then adds each stored pair to
    /// parent in insertion order, followed by connectionid. Finally it delegates to OperationBase.s
    /// with the encoder's "connection" value cast to GA.
    /// </summary>
    public void ft(qAx encoder) {
      qKl parent = encoder.Da();
			lock (X) {
			 xG.tl(encoder.DP(), parent, true);
			}

      foreach (xb token in tokens) {
        parent.Hs(token.Name, token.Value);
      }
      parent.HD("connectionid", connectionId);
      OperationBase.s(target, encoder, parent, settings, 0, false, handler, this.level, (GA)encoder.DI("connection"));
    }

    public void T(string value) {
      connectionId = value;
    }

    public void Q(IProviderOperation value) {
      target = value;
    }

    public void K(IRowReceiver value) {
      settings = value;
    }

    public void i(SessionPool value) {
      handler = value;
    }

    public void O(int value) {
      this.level = value;
    }

    /// <summary>
    /// Appends without checking names, so a duplicate name is forwarded once per call.
    /// </summary>
    public void n(string name, string value) {
      tokens.Add(new xb(name, value));
    }

    public string fI() {
      return "";
    }

    /// <summary>
    /// Static, so ft calls on every BBl instance are serialized around xG.tl.
    /// </summary>
    internal static object X = new object();

    internal sealed class xb {
      public string Name;
      public string Value;

      public xb(string name, string value) {
        this.Name = name;
        Value = value;
      }
    }
  }

#endregion

#region NetSuite_Authentication

  internal class RefreshOAuthAccessTokenOperation : OAuthFlowBase {

    /// <summary>
    /// The request version comes from Bqq.T. Only version 2.0 configures the token call, and the
    /// SuiteTalk schema is rejected there with Ew.
    /// </summary>
    public override void Vc(qAx encoder, OAuthRequest request) {
      EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)encoder.DI("connection");
      string version = Bqq.T(connection);
      request.C(version);
      if (xG.RA(version, "2.0")) {
        if (xG.RA(connection.GetSchemaName(), "SuiteTalk")) {
          throw new Ew("OAuth", "OAuth 2.0 is not available for the SuiteTalk schema.");
        }
        request.wq("useBasicAuthToGetToken");
        if (xG.AI(connection.GetConnectionProperty("oauthclientid")))
          request.Z("https://oauth.vendor.example/oauth/");
        // The encoder's oauthrefreshtoken is used unless xG.AI flags it. In that case the
        // connection property is used instead, and Ew is thrown if xG.AI flags that too.
        if (xG.AI(encoder.Do("oauthrefreshtoken"))) {
          if (xG.AI(connection.GetConnectionProperty("oauthrefreshtoken")))
            throw new Ew("OAuth", "attribute oauthrefreshtoken is required to generate RefreshOAuthAccessToken");
          request.wG(connection.GetConnectionProperty("oauthrefreshtoken"));
          // The same token goes both to wG and into the refresh_token parameter.
          request.GI().O("refresh_token", connection.GetConnectionProperty("oauthrefreshtoken"));
        } else {
          request.wG(encoder.Do("oauthrefreshtoken"));
          request.GI().O("refresh_token", encoder.Do("oauthrefreshtoken"));
        }

        if (xG.AI(encoder.Do("authtoken")) == false) {
          request.yy(encoder.Do("authtoken"));
        }

        request.yq("HMAC-SHA256");
      }
      // Any state parameter is removed, whatever the version.
      if (request.GI().ContainsKey("state") == true) {
        request.GI().Remove("state");
      }
    }

    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    public override void VY(qAx encoder, OAuthRequest request) {
      base.VY(encoder, request);
    }
  }

#endregion
}

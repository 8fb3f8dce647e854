using System;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace bp220M
{
    /// <summary>An operation a script calls: qT runs it on a context.</summary>
    internal interface IOperation
    {
        void qT(OperationContext context);

        string qX();
    }

    /// <summary>Receives each row a response parser reads (the row is the context's current item, HJ).</summary>
    internal interface IRowHandler
    {
        void B(OperationContext context);

        void W(vbm<ScriptItem> items);
    }

    /// <summary>Receives each item an operation pushes.</summary>
    internal interface IItemReceiver
    {
        void qn(ScriptItem item);
    }

    /// <summary>The names of an item's attributes, in the order they were added.</summary>
    internal sealed class AttributeNames : vbm<string>
    {
    }

    /// <summary>
    /// An item of a script: named attributes, each with one or more values (names compare ignoring case; a name
    /// ending in "#" adds a value instead of replacing them).
    /// </summary>
    internal sealed class ScriptItem
    {
        private OrderedMap values = new OrderedMap();
        private AttributeNames names = new AttributeNames();

        /// <summary>The first value of the attribute; null when it has none.</summary>
        public string HF(string name)
        {
            return mo(name, 0);
        }

        /// <summary>The value of the attribute at index; null when there is none.</summary>
        public string mo(string name, int index)
        {
            vbm<string> list = (vbm<string>)values.S(name.ToLowerInvariant());
            return list != null && index < list.mP() ? list.sH(index) : null;
        }

        /// <summary>How many values the attribute has.</summary>
        public int Count(string name)
        {
            vbm<string> list = (vbm<string>)values.S(name.ToLowerInvariant());
            return list == null ? 0 : list.mP();
        }

        public void mH(string name, string value)
        {
            bool append = name.EndsWith("#");
            if (append) name = name.Substring(0, name.Length - 1);
            vbm<string> list = (vbm<string>)values.S(name.ToLowerInvariant());
            if (list == null || !append)
            {
                if (list == null) names.Add(name);
                list = new vbm<string>();
                values.b(name.ToLowerInvariant(), list);
            }
            list.Add(value);
        }

        /// <summary>Replaces the attribute values.</summary>
        public void DG(OrderedMap store)
        {
            values = store;
        }

        /// <summary>Replaces the attribute names.</summary>
        public void DT(AttributeNames store)
        {
            names = store;
        }

        internal IEnumerable<KeyValuePair<string, List<string>>> Attributes()
        {
            foreach (string name in names)
            {
                vbm<string> list = (vbm<string>)values.S(name.ToLowerInvariant());
                if (list != null) yield return new KeyValuePair<string, List<string>>(name, new List<string>(list));
            }
        }

        internal void Set(string name, List<string> list)
        {
            bool known = values.ContainsKey(name.ToLowerInvariant());
            vbm<string> copy = new vbm<string>();
            foreach (string value in list) copy.Add(value);
            if (!known) names.Add(name);
            values.b(name.ToLowerInvariant(), copy);
        }
    }

    /// <summary>
    /// The context an operation runs in: its input item (HD), the item it writes (HJ) and pushes (Hr) to its output,
    /// and the connection, query and columns of the statement it serves.
    /// </summary>
    internal sealed class OperationContext
    {
        private readonly ScriptItem input;
        private readonly Action<ScriptItem> output;
        private ScriptItem current = new ScriptItem();
        internal readonly PayPalConnection Connection;
        internal readonly EvdeFen.Sql.SqlParser Query;
        internal readonly TableColumns Columns;

        public OperationContext(ScriptItem input, PayPalConnection connection, EvdeFen.Sql.SqlParser query, TableColumns columns, Action<ScriptItem> output)
        {
            this.input = input;
            this.Connection = connection;
            this.Query = query;
            this.Columns = columns;
            this.output = output;
        }

        public ScriptItem HD()
        {
            return input;
        }

        /// <summary>A new, empty item.</summary>
        public ScriptItem HP()
        {
            return new ScriptItem();
        }

        public string Hm(string name)
        {
            return input.HF(name);
        }

        public int Hs(string name)
        {
            return input.Count(name);
        }

        public string sJ(string name, int index)
        {
            return input.mo(name, index);
        }

        public ScriptItem HJ()
        {
            return current;
        }

        /// <summary>Makes item the current one (a parser hands each row it reads so).</summary>
        internal void HJ(ScriptItem item)
        {
            current = item;
        }

        public void sn(string name, string value)
        {
            current.mH(name, value);
        }

        /// <summary>Pushes the current item to the output and starts a new one.</summary>
        public void Hr()
        {
            output(current);
            current = new ScriptItem();
        }

        /// <summary>Runs operation on item; what it pushes goes to this context's output.</summary>
        public void sr(IOperation operation, ScriptItem item)
        {
            operation.qT(new OperationContext(item, Connection, Query, Columns, output));
        }

        /// <summary>Runs operation on item; each item it pushes becomes this context's current item and goes to sink.</summary>
        public void Em(IOperation operation, ScriptItem item, IItemReceiver sink)
        {
            operation.qT(new OperationContext(item, Connection, Query, Columns, pushed =>
            {
                current = pushed;
                sink.qn(pushed);
            }));
        }
    }

    /// <summary>The columns of the table a statement names.</summary>
    internal sealed class TableColumns
    {
        private readonly EvdeFen.Sql.ColumnInfo[] columns;

        public TableColumns(EvdeFen.Sql.ColumnInfo[] columns)
        {
            this.columns = columns;
        }

        /// <summary>The column named name (any letter case); an error when the table has none.</summary>
        public EvdeFen.Sql.ColumnInfo N(string name)
        {
            foreach (EvdeFen.Sql.ColumnInfo column in columns)
            {
                if (Ad.su(column.GetColumnName(), name)) return column;
            }
            throw ErrorMessageCatalog.K("500", "The column '{0}' does not exist.", name);
        }

        public EvdeFen.Sql.ColumnInfo[] qB()
        {
            return columns;
        }
    }

    /// <summary>One side of a criteria: a column (d, request name a) or a value (a).</summary>
    internal sealed class ComparisonOperand
    {
        public string a;
        public EvdeFen.Sql.ColumnInfo d;
        internal StatementReader.fL kind = StatementReader.fL.Unknown;

        public StatementReader.fL uT()
        {
            return kind;
        }

        public string uG()
        {
            return a;
        }

        public EvdeFen.Sql.ColumnInfo ul()
        {
            return d;
        }
    }

    /// <summary>Reads statements into request values.</summary>
    internal static class StatementReader
    {
        public enum fL
        {
            Unknown,
            Column,
            Value
        }

        /// <summary>The value of the expression as text into value.a.</summary>
        public static void t(EvdeFen.Sql.SqlValueExpression expression, ComparisonOperand value)
        {
            value.kind = fL.Unknown;
            if (expression == null) return;
            EvdeFen.Sql.SqlValue evaluated = expression.Evaluate();
            value.a = evaluated == null ? null : evaluated.GetValueAsString(null);
            value.kind = fL.Value;
        }

        /// <summary>
        /// Splits the criteria into its column (left) and its value (right), whichever side each stands on; the
        /// column's request name is its internalNameInfo extra info, else its name.
        /// </summary>
        public static void U(EvdeFen.Sql.SqlCriteria criteria, ComparisonOperand left, ComparisonOperand right, TableColumns columns, EvdeFen.Sql.ComparisonType comparison, string internalNameInfo)
        {
            EvdeFen.Sql.SqlExpression columnSide = criteria.GetLeft();
            EvdeFen.Sql.SqlExpression valueSide = criteria.GetRight();
            if (!(columnSide is EvdeFen.Sql.SqlColumn))
            {
                columnSide = criteria.GetRight();
                valueSide = criteria.GetLeft();
            }
            left.kind = fL.Unknown;
            right.kind = fL.Unknown;
            if (columnSide is EvdeFen.Sql.SqlColumn && valueSide is EvdeFen.Sql.SqlValueExpression)
            {
                left.d = columns.N(((EvdeFen.Sql.SqlColumn)columnSide).GetColumnName());
                left.a = left.d.GetExtraInfo(internalNameInfo) ?? left.d.GetColumnName();
                left.kind = fL.Column;
                t((EvdeFen.Sql.SqlValueExpression)valueSide, right);
            }
        }

        /// <summary>
        /// Collects the values that every row meeting the criteria has in column (from =, IN, an AND with such a side,
        /// an OR of such sides); false, with none collected, where the criteria does not bound the column so.
        /// </summary>
        public static bool Q(EvdeFen.Sql.SqlConditionNode criteria, vbm<string> values, string column)
        {
            EvdeFen.Sql.SqlCondition condition = criteria as EvdeFen.Sql.SqlCondition;
            if (condition != null)
            {
                vbm<string> leftValues = new vbm<string>(), rightValues = new vbm<string>();
                bool and = condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And;
                bool leftBound = Q(condition.GetLeft(), leftValues, column), rightBound = Q(condition.GetRight(), rightValues, column);
                if (and ? !(leftBound || rightBound) : !(leftBound && rightBound)) return false;
                foreach (string value in (leftBound ? leftValues : rightValues)) if (!values.Contains(value)) values.Add(value);
                if (!and) foreach (string value in rightValues) if (!values.Contains(value)) values.Add(value);
                return true;
            }
            EvdeFen.Sql.SqlCriteria comparison = criteria as EvdeFen.Sql.SqlCriteria;
            if (comparison == null || (comparison.GetOperator() != EvdeFen.Sql.ComparisonType.EQUAL && comparison.GetOperator() != EvdeFen.Sql.ComparisonType.IN)) return false;
            EvdeFen.Sql.SqlColumn left = comparison.GetLeft() as EvdeFen.Sql.SqlColumn;
            EvdeFen.Sql.SqlExpressionList list = comparison.GetRight() as EvdeFen.Sql.SqlExpressionList;
            EvdeFen.Sql.SqlExpression[] rights = list != null ? list.GetExprList().ToArray(typeof(EvdeFen.Sql.SqlExpression)) : new[] { comparison.GetRight() };
            if (left == null || !Ad.su(left.GetColumnName(), column) || !System.Array.TrueForAll(rights, right => right is EvdeFen.Sql.SqlValueExpression)) return false;
            foreach (EvdeFen.Sql.SqlExpression right in rights)
            {
                ComparisonOperand value = new ComparisonOperand();
                t((EvdeFen.Sql.SqlValueExpression)right, value);
                if (!values.Contains(value.a)) values.Add(value.a);
            }
            return true;
        }

        /// <summary>
        /// Of the paths whose {names} the parameters all give, the one with the most (the first of equals), with the
        /// values put in (escaped); an error naming the missing ones when no path has them all.
        /// </summary>
        public static string Y(vbm<PathParameter> parameters, string[] paths)
        {
            string missing = "", best = null;
            int bestCount = -1;
            foreach (string path in paths)
            {
                string result = path;
                missing = "";
                int open;
                while ((open = result.IndexOf('{')) >= 0)
                {
                    int close = result.IndexOf('}', open);
                    string name = result.Substring(open + 1, close - open - 1);
                    string value = null;
                    foreach (PathParameter parameter in parameters)
                    {
                        if (Ad.su(parameter.j, name)) value = parameter.n;
                    }
                    if (value == null)
                    {
                        missing = name;
                        break;
                    }
                    result = result.Substring(0, open) + Uri.EscapeDataString(value) + result.Substring(close + 1);
                }
                if (missing.Length == 0 && path.Split('{').Length > bestCount)
                {
                    best = result;
                    bestCount = path.Split('{').Length;
                }
            }
            if (best != null) return best;
            throw ErrorMessageCatalog.K("500", "Those columns are required : {0}", missing);
        }

        /// <summary>Adds the column's info path (as a response path) and its response key to the item.</summary>
        public static void h(EvdeFen.Sql.ColumnInfo column, ScriptItem item, string info, string pathsName, string namesName)
        {
            string path = column.GetExtraInfo(info);
            item.mH(pathsName, path);
            item.mH(namesName, path.ToLowerInvariant().TrimStart('/').Replace("/", "_"));
        }
    }

    /// <summary>
    /// Base of the operations that turn a statement into a request: the connection (Q), the service's base URL (j),
    /// the statement (y), its request builder (V) and the request item (a, the inputs with the access token).
    /// </summary>
    internal abstract class RequestOperationBase
    {
        /// <summary>The date format of request parameters.</summary>
        public static string b = "yyyy-MM-dd'T'HH:mm:ss'Z'";
        /// <summary>The date format of the disputes endpoint (with milliseconds).</summary>
        public static string D = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";
        /// <summary>The extra info that marks a column given in the request path.</summary>
        public static string C = "other:pathparameter";

        protected internal PayPalConnection Q;
        protected internal string j;
        protected internal EvdeFen.Sql.SqlParser y;
        protected internal RequestUrlBuilder V;
        protected internal ScriptItem a;
        protected internal OperationContext cpy;

        /// <summary>Prepares a statement's request: L, then the request builder over the statement.</summary>
        protected void p(OperationContext context)
        {
            L(context);
            y = context.Query;
            V = new RequestUrlBuilder();
            V.i(context.Columns);
            V.R(y.GetStatement());
        }

        /// <summary>
        /// Prepares the request item from the inputs: the base URL (BaseURL, ending in "/") and, for the REST schema,
        /// the access token (OAuthAccessToken, else one got with the client id and secret).
        /// </summary>
        protected void L(OperationContext context)
        {
            cpy = context;
            Q = context.Connection;
            a = context.HP();
            Ad.kX(context.HD(), a, false);
            j = Ad.sb(a.HF("baseurl"), "https://api-m.paypal.com/");
            if (!j.EndsWith("/")) j += "/";
            a.mH("baseurl", j);
            if (Ad.su(Q.GetSchemaName(), "SOAP")) return;
            if (!Ad.dw(a.HF("oauthaccesstoken")))
            {
                a.mH("accesstoken", a.HF("oauthaccesstoken"));
                return;
            }
            if (Ad.dw(a.HF("oauthclientid")) || Ad.dw(a.HF("oauthclientsecret")))
                throw ErrorMessageCatalog.K("500", "Those columns are required : {0}", "OAuthAccessToken or OAuthClientId and OAuthClientSecret");
            a.mH("client_id", a.HF("oauthclientid"));
            a.mH("client_secret", a.HF("oauthclientsecret"));
            a.mH("access_token_url", j + "v1/oauth2/token");
            TokenSink token = new TokenSink();
            context.Em(new GetOAuthAccessTokenOperation(), a, token);
            a.mH("accesstoken", token.Value);
        }

        /// <summary>
        /// The classic (SOAP) request for the table: TransactionSearch, or GetTransactionDetails for TransactionDetails and TransactionItems,
        /// with the credentials (User, Password, Signature) and the parameters as elements; GetBalance for Balance,
        /// which takes no parameters and asks for every currency's balance.
        /// </summary>
        protected string w(OperationContext context, vbm<RequestUrlBuilder.UrlQueryParameter> parameters, string table)
        {
            string method = Ad.su(table, "TransactionDetails") || Ad.su(table, "TransactionItems") ? "GetTransactionDetails" : Ad.su(table, "Balance") ? "GetBalance" : "TransactionSearch";
            StringBuilder body = new StringBuilder();
            body.Append("<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:urn=\"urn:ebay:api:PayPalAPI\" xmlns:ebl=\"urn:ebay:apis:eBLBaseComponents\">");
            body.Append("<soapenv:Header><urn:RequesterCredentials><ebl:Credentials>");
            body.Append("<ebl:Username>").Append(SecurityElement.Escape(a.HF("user") ?? "")).Append("</ebl:Username>");
            body.Append("<ebl:Password>").Append(SecurityElement.Escape(a.HF("password") ?? "")).Append("</ebl:Password>");
            body.Append("<ebl:Signature>").Append(SecurityElement.Escape(a.HF("signature") ?? "")).Append("</ebl:Signature>");
            body.Append("</ebl:Credentials></urn:RequesterCredentials></soapenv:Header><soapenv:Body>");
            body.Append("<urn:").Append(method).Append("Req><urn:").Append(method).Append("Request><ebl:Version>124.0</ebl:Version>");
            if (method == "GetBalance") body.Append("<urn:ReturnAllCurrencies>1</urn:ReturnAllCurrencies>");
            else foreach (RequestUrlBuilder.UrlQueryParameter parameter in parameters)
                body.Append("<urn:").Append(parameter.G).Append('>').Append(SecurityElement.Escape(parameter.T)).Append("</urn:").Append(parameter.G).Append('>');
            body.Append("</urn:").Append(method).Append("Request></urn:").Append(method).Append("Req></soapenv:Body></soapenv:Envelope>");
            return body.ToString();
        }

        /// <summary>
        /// The statement's LIMIT where the service's rows are the statement's rows, else -1 (all pages are read): a
        /// WHERE, ORDER BY, OFFSET, DISTINCT or COUNT is applied to the rows after (RowFilter).
        /// </summary>
        protected internal static int Limit(EvdeFen.Sql.SqlQueryStatement select)
        {
            bool counted = false;
            foreach (EvdeFen.Sql.SqlColumn column in select.GetColumns()) counted |= column is EvdeFen.Sql.SqlFormulaColumn && Ad.su(column.GetColumnName(), "COUNT");
            return select.GetCriteria() == null && select.GetOrderBy().Count == 0 && select.GetOffset() <= 0 && !select.IsDistinct() && !counted ? select.GetLimit() : -1;
        }

        /// <summary>Keeps the access token GetOAuthAccessTokenOperation pushes.</summary>
        private sealed class TokenSink : IItemReceiver
        {
            public string Value;

            public void qn(ScriptItem item)
            {
                Value = item.HF("OAuthAccessToken");
            }
        }
    }

    /// <summary>
    /// Runs a stored procedure (the script's operationName): CreatePayouts (CreatePayoutsOperation), SendInvoice (SendInvoiceOperation), GetOAuthAccessToken
    /// and RefreshOAuthAccessToken (GetOAuthAccessTokenOperation, a client-credentials token).
    /// </summary>
    internal class ExecuteOperationProcedure : RequestOperationBase, IOperation
    {
        public void qT(OperationContext context)
        {
            L(context);
            string operation = a.HF("operationName");
            IOperation target;
            if (Ad.su(operation, "CreatePayouts")) target = new CreatePayoutsOperation();
            else if (Ad.su(operation, "SendInvoice")) target = new SendInvoiceOperation();
            else if (Ad.su(operation, "GetOAuthAccessToken") || Ad.su(operation, "RefreshOAuthAccessToken")) target = new GetOAuthAccessTokenOperation();
            else throw ErrorMessageCatalog.K("500", "The operation '{0}' is not supported.", operation);
            context.sr(target, a);
        }

        public string qX()
        {
            return null;
        }
    }
}

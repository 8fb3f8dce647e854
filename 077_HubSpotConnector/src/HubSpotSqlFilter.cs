using System;
using EvdeFen.Sql;
namespace HubSpotConnector {
internal class HubSpotSqlFilter : SafeQueryEvaluator
{
private int maxUrlLength;
private SqlQueryStatement currentStatement;
protected internal readonly LookupDictionary<string, string[]> TableColumns = new LookupDictionary<string, string[]>();
public HubSpotSqlFilter(){LookupDictionary<string,string[]> f=TableColumns;string i="emailsubscriptions";string[] d=new string[1];d[0]="email";f.t(i,d);LookupDictionary<string,string[]> o=TableColumns;string q="contactsinlist";d=new string[1];d[0]="listid";o.t(q,d);LookupDictionary<string,string[]> z=TableColumns;string ab="formfields";d=new string[1];d[0]="formguid";z.t(ab,d);LookupDictionary<string,string[]> ac=TableColumns;string ad="formsubmissions";d=new string[1];d[0]="formguid";ac.t(ad,d);LookupDictionary<string,string[]> ae=TableColumns;string af="crmassociations";d=new string[1];d[0]="fromobjectid";ae.t(af,d);LookupDictionary<string,string[]> ag=TableColumns;string ah="emailcampaigns";d=new string[1];d[0]="id";ag.t(ah,d);LookupDictionary<string,string[]> aj=TableColumns;string al="contactpropertieshistory";d=new string[1];d[0]="vid";aj.t(al,d);LookupDictionary<string,string[]> au=TableColumns;string aw="contacts";d=new string[2];d[0]="email";d[1]="listid";au.t(aw,d);LookupDictionary<string,string[]> ax=TableColumns;string ba="enrollments";d=new string[1];d[0]="id";ax.t(ba,d);}
/// <summary>Creates the request builder and configures it from the connection properties.</summary>
public override void InitializeTranslator(){this.Translator=new CrmRequestBuilder();this.Translator.SetMapper(base.Mapper);bool d=((DataConnection)brd).GetBoolProperty("ShowListMemberships",true);((CrmRequestBuilder)this.Translator).SetPrimaryQuery(d);((CrmRequestBuilder)this.Translator).SetReferenceTimestamp(StringHelper.ox(brd.GetConnectionProperty("AttributeBuilderCurrentTimestamp"),0L));}
/// <summary>
/// Attempts to push as much of the statement as possible down to HubSpot.
/// </summary>
/// <param name="d">The SqlQueryStatement to evaluate.</param>
protected internal override IQueryEvaluationResult EvaluateQuery(SqlQueryStatement d){this.currentStatement=d;IQueryEvaluationResult f=base.EvaluateQuery(d);return f;}
/// <summary>
/// Attempts to push down a single criteria to HubSpot.
/// </summary>
protected internal override object ResolveCriteria(SqlCriteria d,SqlTable f,string i){string o=f.GetName().ToLower();object q;bool z=!TableColumns.ContainsKey(o)||!StringHelper.bY(TableColumns.C(o),i.ToLower(),true);
	// The column is a required key for this table. Only ContactPropertiesHistory and the email
	// column of Contacts take an IN list of up to 25 values; other key columns only accept key
	// lookups.
	if (!z) {X(ResultInfo.Partial);z=!StringHelper.oE(o,"ContactPropertiesHistory")&&(!StringHelper.oE(o,"Contacts")||!StringHelper.oE(i,"email"));
	if (!z) {q=new LimitResult(LimitResult.LimitKind.IN,25);} else {q=new LimitResult(LimitResult.LimitKind.CONTAINS_KEY,-1);}} else {q=base.ResolveCriteria(d,f,i);}return q;}
/// <summary>
/// Attempts to push the WHERE clause to HubSpot.
/// </summary>
/// <param name="d">The WHERE clause.</param>
/// <param name="f">The function-resolver for resolving functions.</param>
/// <returns>True if the WHERE clause is able to be pushed down in its entirety, otherwise false.</returns>
protected internal override bool EvaluateWhere(SqlExpression d,IFunctionResolver f){LookupDictionary<string,SqlExpression> i,o;LookupDictionary<string,FilterEntry> q;string z;MapEntryEnumerator ab;bool ac,ad;bool af=base.EvaluateWhere(d,f);
	if (!af) {return false;}
	// More than one primary expression is only accepted when neither id nor vid is among them;
	// otherwise every primary expression is handed back for local WHERE evaluation.
	i=((CrmRequestBuilder)this.Translator).GetPrimaryExpressions();o=((CrmRequestBuilder)this.Translator).GetSecondaryExpressions();q=this.Translator.GetCriteria();z=this.Translator.GetAlias();af=i.j()<=1||!i.ContainsKey("id")&&!i.ContainsKey("vid");
	if (!af) {ab=i.C();while (ab.SU()) {g(i.C((string)ab.Sf()),OperationRank.Where);}return false;}
	af=o.j()<=0;
	// A createdat filter on the secondary side only counts when it is an equality.
	if (!af) {ac=o.ContainsKey("id");ad=o.ContainsKey("createdat")&&((SqlCriteria)o.C("createdat")).GetOperator()==ComparisonType.EQUAL;af=!ac&&!ad;
	if (!af) {af=!ac||!ad;
	// When both id and an equal createdat are present, they are taken out and the rest is handed
	// back. The WHERE is fully pushed only if nothing else remained.
	if (!af) {o.t("id");o.t("createdat");ab=o.C();while (ab.SU()) {g(o.C((string)ab.Sf()),OperationRank.Where);}return o.j()==0;}
	// With only one of id or createdat, both are handed back and the WHERE is not fully pushed.
	g(o.t("id"),OperationRank.Where);g(o.t("createdat"),OperationRank.Where);return false;}} else {string[] ag=new string[4];ag[0]="Contacts";ag[1]="Companies";ag[2]="Deals";ag[3]="Engagements";af=!StringHelper.bY(ag,z,true)||!q.ContainsKey("hs_lastmodifieddate")&&!q.ContainsKey("createdate");
// Date filters on the main CRM objects only narrow the request, so the result is marked partial.
if (!af) {X(ResultInfo.Partial);}}return true;}
/// <summary>
/// Attempts to push the ORDER BY clause to HubSpot.
/// </summary>
/// <param name="d">The ORDER BY clause.</param>
/// <param name="f">The function-resolver for resolving functions.</param>
/// <returns>True if the ORDER BY clause is able to be pushed down in its entirety, otherwise false.</returns>
protected internal override bool EvaluateOrder(SqlOrderSpec d,IFunctionResolver f){string i;bool o;LookupDictionary<string,FilterEntry> z;string ab;try {bool ae=this.currentStatement.GetOrderBy().Size()!=1||this.currentStatement.GetJoins().Size()!=0||!StringHelper.bb(this.currentStatement.GetTableName(),"analytics",true);
	if (!ae) {i=d.GetResolvedColumnName();o=false;
	foreach (SqlColumn q in this.currentStatement.GetColumns()) {ae=!StringHelper.oE(q.GetColumnName(),i);
	if (!ae) {o=true;}}
	z=this.Translator.GetCriteria();ab=null;ae=!z.ContainsKey("granularity");
	// The sort column must be selected, the granularity must not be a summarize/ form, and the
	// column must be neither a pseudo column nor a dimension.
	if (!ae) {ab=z.C("granularity").GetValue();}bool ah;if (o&&(StringHelper.Qj(ab)||!StringHelper.bb(ab,"summarize/",true))) {ah=!StringHelper.ob(base.Mapper.Uy(d.GetResolvedColumnName(),"ISPSEUDOCOLUMN"),false)&&!StringHelper.ob(base.Mapper.Uy(d.GetResolvedColumnName(),"other:isdimension"),false);
	} else {ah=false;}
return ah;
}}catch (Exception){}return base.EvaluateOrder(d,f);}
/// <summary>
/// Check to see if the top or limit can be pushed down.
/// </summary>
/// <param name="d">The Query being analyzed.</param>
protected internal override void ApplyUrlLimit(SqlQueryStatement d){SqlTable f=d.GetTable();maxUrlLength=((DataConnection)brd).GetIntProperty("MaxURLLength",16000);int i;bool o=!SupportsLimitPushdown(f.GetName());
// A cap of 0 or less leaves the query without a pushed limit.
if (!o) {i=ComputePropertyLimit();o=i<=0;if (!o) {this.m(f,new LimitResult(LimitResult.LimitKind.SET_LIMIT,i));X(ResultInfo.Partial);}}}
private int ComputePropertyLimit(){int d=0;ItemList<ColumnInfo> f=((CrmRequestBuilder)this.Translator).GetSelectedColumns();ColumnInfo i;string o;ItemList<string> q;int z,ab;HubSpotEndpoints.EndpointKind ac;string ad;int ae;bool af=!(f==null);
if (!af) {ae=-1;} else {q=new ItemList<string>();
for (z=0;z<f.Eh();z++) {i=f.IQ(z);af=i.GetIsKey();
if (!af) {o=i.GetExtraInfo("other:selectname");af=StringHelper.Qj(o);
	if (!af) {q.Add(o);}}}
af=q.Eh()<=0;
	// Sorting by length puts the shortest properties first, so the most properties fit in the URL
	// before the cap is reached.
	if (!af) {q.Th(new LengthComparer());}ab=this.Translator.GetOutput().Length;ac=((CrmRequestBuilder)this.Translator).GetCurrentObjectKind();af=!(ac==HubSpotEndpoints.EndpointKind.LIST);
	// LIST endpoints take no property cap, so 0 is returned and ApplyUrlLimit sets no limit.
	if (!af) {ae=0;} else {ab+=(HubSpotEndpoints.GetLimitParameter(ac)+HubSpotEndpoints.GetPageSize(ac)).Length+2;ad=HubSpotEndpoints.GetPropertiesKey(ac);
// Each property adds its key plus name and 2 more characters. The limit is the index before the
// first property that reaches maxUrlLength, so with properties of lengths 10, 20 and 30 and room
// for only the first two, the limit is 0. If all fit, it stays 0 and no limit is set.
for (z=0;z<q.Eh();z++) {ab+=(ad+q.IQ(z)).Length+2;af=ab<maxUrlLength;
	if (!af) {d=z-1;break;}}
ae=d;}}return ae;}
/// <summary>Determines whether a row limit on the specified table can be handled by HubSpot.</summary>
private bool SupportsLimitPushdown(string d){bool f,o;string[] q=new string[6];q[0]="Contacts";q[1]="Companies";q[2]="Tickets";q[3]="Deals";q[4]="LineItems";q[5]="Products";f=StringHelper.bY(q,d,true);bool z=!f;if (!z) {
				// An ApiException while building the request means the limit cannot be pushed
				// down.
				try { this.Translator.BuildOutput();o=((CrmRequestBuilder)this.Translator).GetRequiresFullScan();} catch (ApiException) {o=false;}} else {o=false;}
return o;}}
}

/*
 * Builds XML requests for a payment gateway's reporting and transaction calls, sends them through
 * XmlRequestReader with POST and text/xml, and turns the returned rows into output values.
 * ReportingOperation parses the SQL-style query and sets the response XPaths and repeat elements.
 * It then sends one request for most operations; for getsettledbatchlist it splits the queried
 * settlement window into date ranges and sends one request per range. It passes itself as the row
 * receiver, so its Hf and the fields at the bottom of the class hold the paging and batch state
 * shared with Hk and carried to later calls through rows@next. PaymentTransactionOperation sends
 * one charge or capture request, and UnsettledTransactionListOperation presets settings and hands
 * them to a new ReportingOperation.
 */
namespace ixmerio
{
   /// <summary>
   /// Hk builds and sends the requests, and Hf handles each returned row. The fields declared near
   /// the end of the class carry row counts, the range index and batch ids between the two.
   /// </summary>
   internal class ReportingOperation : IScriptOperation, IRowReceiver
   {
      private OperationContext context;

      /// <summary>
      /// Filter reader built by ParseQuery. Its batchid, transid and customerprofileid values and
      /// its start and end date conditions feed the request builders.
      /// </summary>
      private SettlementFilterReader query;

      /// <summary>
      /// Pairs added by the list request builders (BatchId, CustomerProfileId) and copied onto
      /// every row in Hf under a "pxml:" prefix.
      /// </summary>
      private nZX<string,string> extraValues;

      /// <summary>
      /// Lower-cased operation name. It picks the request builder in BuildRequest and the branch of
      /// row handling in Hf.
      /// </summary>
      private string operation;

      private ScriptItem settings;

      public string Hr() 
      {
         string name="";
         return name;
      }

      /// <summary>
      /// Order matters. ParseQuery must run before tableName and includeStatistics are read from
      /// query, and every settings value must be in place before the first XmlRequestReader call,
      /// because each request reads them.
      /// </summary>
      public void Hk(OperationContext input) 
      {
         context=input;
         settings=context.lf();
         ValueHelpers.JT(input.lt(),settings,false);
         EndpointSettings.q(context,settings);
         ParseQuery(input);
         limit=-1; // WHERE, ORDER BY, OFFSET and LIMIT go to the row filter: every row is read
         // Lower-cased so the "transactiondetailitems" comparison in Hf matches whatever case the
         // statement used.
         tableName=query.dpv.GetTableName().ToLower();
         includeStatistics=ValueHelpers.ak(query.D(),false);
         // query:table gets the parsed table name in one branch and the raw "test" input in the
         // other.
         if(ValueHelpers.rW(input.li("test")))
         {
            settings.ul("query:table",tableName);
         }
         else
         {
            settings.ul("query:table",input.li("test"));
         }
         settings.ul("useIRSBXmlBase","TRUE");
         settings.ul("getallelements","TRUE");
         settings.ul("useArrays","TRUE");
         extraValues=new nZX<string,string>();
         // An operation name is required. Without one, Hk stops here with an error before any
         // request is built.
         operation=ValueHelpers.ax(context.li("operation"),"").ToLower();
         if(operation.Length==0)
         {
            throw new ws("AuthorizeDotNetOps","An Operation must be specified within the rsd file.");
         }
         // The result code and error text paths are built under the configured ResponseXpath, and
         // "Ok" is given as the success code.
         settings.ul("resultcodexpath",context.li("ResponseXpath")+"/messages/resultCode");
         settings.ul("errormsgxpath",context.li("ResponseXpath")+"/messages/message/text");
         settings.ul("resultsuccesscode","Ok");
         settings.kX("RepeatElement","/ErrorResponse/messages",1);
         settings.ul("method","POST");
         settings.ul("contenttype","text/xml");
         settings.ul("pushrowifmissingsubrepeat","false");
         // SubRepeatElementItem is a ';'-separated list numbered from 1. For example, "a;b" yields
         // subrepeatelement#1=a and subrepeatelement#2=b.
         if(!ValueHelpers.rW(context.li("SubRepeatElementItem")))
         {
            string[] elements=ValueHelpers.Ec(context.li("SubRepeatElementItem"),";");
            for(int index=0;index<elements.Length;index++)
            {
               settings.ul("subrepeatelement#"+(index+1),elements[index]);
            }
         }
         try
         {
            // Every operation except getsettledbatchlist sends exactly one request, with a null
            // date range.
            if(!operation.Equals("getsettledbatchlist"))
            {
               settings.ul("data",BuildRequest(operation,settings,null));
               new XmlRequestReader().G(context,query.dpu,settings,this);
            }
            else
            {
               // Settled batch lists are requested per date range. rows@next holds
               // "rangeIndex|rowCount" written by Hf in an earlier call; for example, "3|120"
               // resumes at the range with index 3, the fourth one.
               nBB<ReportingOperation.DateRange> ranges=GetDateRanges();
               if(!ValueHelpers.rW(context.li("rows@next")))
               {
                  string[] next=ValueHelpers.Ec(context.li("rows@next"),"|");
                  rangeIndex=ValueHelpers.aN(next[0],0);
                  int rows=ValueHelpers.aN(next[1],0);
                  if(rows>=limit&&limit>0)
                  {
                     return;
                  }
               }
               // Requests go out range by range until the list ends or Hf sets pageComplete.
               // rangeIndex is advanced before each request, so the value Hf records into
               // rows@next is the index of the next range to request.
               if(rangeIndex<ranges.uf())
               {
                  do
                  {
                     settings.ul("data",BuildRequest(operation,settings,ranges.Yg(rangeIndex)));
                     rangeIndex++;
                     new XmlRequestReader().G(context,query.dpu,settings,this);
                  }
                  while(rangeIndex<ranges.uf()&&!pageComplete);
                  // Batch ids gathered in this call become the reference set for the next call,
                  // and a fresh set starts collecting.
                  previousBatchIds=currentBatchIds;
                  currentBatchIds=new nZX<string,string>();
               }
               // At the first range or after the last one, the reference set is cleared. An empty
               // range list leaves rangeIndex and the count both at 0, so it lands here too.
               if(rangeIndex==0||rangeIndex==ranges.uf())
               {
                  previousBatchIds=new nZX<string,string>();
               }
               // Reset so that the loop in the next call is not cut short.
               pageComplete=false;
            }
         }
         catch(ws ex)
         {
            // An error whose text matches "The record cannot be found." ends the call with no rows
            // instead of failing. Any other ws error is rethrown.
            if(!ValueHelpers.ai("The record cannot be found.",ValueHelpers.jP(ex)))
            {
               throw new ws(ex.w(),ValueHelpers.jP(ex));
            }
         }
      }

      /// <summary>
      /// Takes the parser from the "query" input. If there is none, it builds "Select * from " plus
      /// the "test" value and fails when that value is empty. Statements of a type other than
      /// SELECT are rejected, and query is replaced by a new filter reader built from the
      /// statement's table and select.
      /// </summary>
      protected internal void ParseQuery(OperationContext input) 
      {
         EvdeFen.Sql.SqlParser parser=(EvdeFen.Sql.SqlParser)input.lu("query");
         if(parser==null)
         {
            string table=input.li("test");
            if(ValueHelpers.rW(table))
            {
               throw OperationErrors.c("500","The SQL statement must not be empty.",new object[0]);
            }
            parser=EvdeFen.Sql.SqlParser.Parse("Select * from "+table);
         }
         if(parser.GetStatement()!=null&&parser.GetStatementType()!=EvdeFen.Sql.StatementType.SELECT)
         {
            throw OperationErrors.c("500","The SQL statement '{0}' is not supported.",new object[]{parser.GetOriginal()});
         }
         query=new SettlementFilterReader();
         query.T(StatementHelpers.A(input,parser.GetStatement().GetTableName()));
         query.V(parser.GetSelect());
      }

      /// <summary>
      /// A row whose resultCode matches "Error" throws with its message code and text. Any other
      /// row is counted, given the extraValues pairs, and then handled by the getsettledbatchlist
      /// branch or the general branch.
      /// </summary>
      public void Hf(ScriptItem row) 
      {
         if(ValueHelpers.ai(row.lt("resultCode"),"Error"))
         {
            throw new ws("AuthorizeDotNetOps",row.lt("message_code")+" "+row.lt("message_text"));
         }
         rowCount++;
         SnapshotWalker keys=extraValues.J();
         while(keys.Sl())
         {
            string key=ValueHelpers.nU(keys.SX());
            row.ul("pxml:"+key,extraValues.M(key));
         }
         // Hk sets limit to -1, so this lets every row through. A positive limit would pass only
         // rows up to that count.
         if((limit>0&&rowCount<=limit)||limit==-1)
         {
            if(operation.Equals("getsettledbatchlist"))
            {
               // Totals add up the refund and charge amounts of each statistics entry. The first
               // entry has no index in its keys and later ones do: index 0 reads
               // statistics_statistic_refundamount, and index 1 reads
               // statistics_statistic_1_refundamount. The entry count comes from the wildcard
               // accounttype key.
               if(includeStatistics)
               {
                  double totalCharge=0d;
                  double totalRefund=0d;
                  string refundKey="statistics_statistic_{0}refundamount";
                  string chargeKey="statistics_statistic_{0}chargeamount";
                  for(int index=0;index<row.le("statistics_statistic*_accounttype").Length;index++)
                  {
                     string suffix=index==0?"":index+"_";
                     totalRefund+=ValueHelpers.@as(row.lt(ValueHelpers.Ev(refundKey,"{0}",suffix)),0d);
                     totalCharge+=ValueHelpers.@as(row.lt(ValueHelpers.Ev(chargeKey,"{0}",suffix)),0d);
                  }
                  context.Yj("TotalRefund",totalRefund.ToString());
                  context.Yj("TotalCharge",totalCharge.ToString());
               }
               // The previousBatchIds lookup for this BatchId decides where the page continues.
               // When the check passes, rows@next records the next range index and the row count,
               // and pageComplete stops the range loop in Hk once the current request is done.
               // Every batch id is then added to currentBatchIds for the next call.
               string batchId=row.lt("BatchId");
               if(ValueHelpers.rW(previousBatchIds.M(batchId)))
               {
                  context.Yj("rows@next",rangeIndex+"|"+rowCount);
                  pageComplete=true;
                  context.lN();
               }
               currentBatchIds.HC(batchId,batchId);
            }
            else
            {
               // For transactiondetailitems, when the row's ItemId passes the check,
               // returneditemid is output as ItemId.
               if(tableName.Equals("transactiondetailitems")&&ValueHelpers.rW(row.lt("ItemId")))
               {
                  context.Yj("ItemId",row.lt("returneditemid"));
               }
               // The query's batchid, when present, is copied onto each output row.
               if(!ValueHelpers.rW((string)query.q().n("batchid")))
               {
                  context.Yj("batchid",(string)query.q().n("batchid"));
               }
               // For transaction lists, every 1000th row sets rows@next to the next page number:
               // row 1000 gives "2" and row 2000 gives "3". Paging then sends that number as the
               // offset.
               if(operation.Contains("transactionlist")&&rowCount%1000==0)
               {
                  context.Yj("rows@next",(rowCount/1000+1).ToString());
               }
               context.lN();
            }
         }
      }

      /// <summary>
      /// Maps the lower-cased name to its request builder, and an unrecognised name leaves the
      /// request empty. Only BuildSettledBatchListRequest uses range, which is null on the
      /// single-request path.
      /// </summary>
      private string BuildRequest(string name,ScriptItem values,ReportingOperation.DateRange range)
      {
         string request="";
         if(name.ToLower().Equals("getbatchstatistics"))
         {
            request=BuildBatchStatisticsRequest(values);
         }
         if(name.ToLower().Equals("getsettledbatchlist"))
         {
            request=BuildSettledBatchListRequest(values,range);
         }
         else if(name.ToLower().Equals("gettransactiondetails"))
         {
            request=BuildTransactionDetailsRequest(values);
         }
         else if(name.ToLower().Equals("gettransactionlist"))
         {
            request=BuildTransactionListRequest(values);
         }
         else if(name.ToLower().Equals("getunsettledtransactionlist"))
         {
            request=BuildUnsettledTransactionListRequest(values);
         }
         else if(name.ToLower().Equals("getcustomerprofileids"))
         {
            request=BuildCustomerProfileIdsRequest(values);
         }
         else if(name.ToLower().Equals("getcustomerprofile"))
         {
            request=BuildCustomerProfileRequest(values);
         }
         else if(name.ToLower().Equals("gettransactionlistforcustomer"))
         {
            request=BuildCustomerTransactionListRequest(values);
         }
         return request;
      }

      /// <summary>
      /// The merchantAuthentication block shared by every request. It takes loginid and
      /// transactionkey from settings, and each value is XML-escaped.
      /// </summary>
      private string BuildAuthentication(ScriptItem values)
      {
         TextBuilder builder=new TextBuilder();
         builder.SY("<merchantAuthentication>");
         builder.SY("<name>"+EscapeXml(values.lt("loginid"))+"</name>");
         builder.SY("<transactionKey>"+EscapeXml(values.lt("transactionkey"))+"</transactionKey>");
         builder.SY("</merchantAuthentication>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// SecurityElement.Escape replaces the five XML special characters. Null stays null, and C#
      /// string concatenation then adds nothing in its place.
      /// </summary>
      private static string EscapeXml(string value)
      {
         return value==null?null:System.Security.SecurityElement.Escape(value);
      }

      /// <summary>
      /// A batchid in the query filter is required, and it is checked before any XML is built.
      /// </summary>
      private string BuildBatchStatisticsRequest(ScriptItem values)
      {
         if(ValueHelpers.ax((string)query.q().n("batchid"),"").Length==0)
         {
            throw new ws("AuthorizeDotNetOps","BatchId must be specified to retrieve the statistics for a batch.");
         }
         TextBuilder builder=new TextBuilder();
         builder.SY("<getBatchStatisticsRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY("<batchId>"+EscapeXml((string)query.q().n("batchid"))+"</batchId>");
         builder.SY("</getBatchStatisticsRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// A customerprofileid in the query filter is required.
      /// </summary>
      private string BuildCustomerProfileRequest(ScriptItem values)
      {
         if(ValueHelpers.ax((string)query.q().n("customerprofileid"),"").Length==0)
         {
            throw new ws("AuthorizeDotNetOps","CustomerProfileId must be specified to retrieve CustomerProfile.");
         }
         TextBuilder builder=new TextBuilder();
         builder.SY("<getCustomerProfileRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY("<customerProfileId>"+EscapeXml((string)query.q().n("customerprofileid"))+"</customerProfileId>");
         builder.SY("</getCustomerProfileRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// This request needs nothing but authentication.
      /// </summary>
      private string BuildCustomerProfileIdsRequest(ScriptItem values)
      {
         TextBuilder builder=new TextBuilder();
         builder.SY("<getCustomerProfileIdsRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY("</getCustomerProfileIdsRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// A transid in the query filter is required, and it is checked before any XML is built.
      /// </summary>
      private string BuildTransactionDetailsRequest(ScriptItem values)
      {
         if(ValueHelpers.ax((string)query.q().n("transid"),"").Length==0)
         {
            throw new ws("AuthorizeDotNetOps","TransId must be specified to retrieve the details for a transaction.");
         }
         TextBuilder builder=new TextBuilder();
         builder.SY("<getTransactionDetailsRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY("<transId>"+EscapeXml((string)query.q().n("transid"))+"</transId>");
         builder.SY("</getTransactionDetailsRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// Besides building the request, this records BatchId in extraValues, so every returned
      /// transaction row carries it as pxml:BatchId.
      /// </summary>
      private string BuildTransactionListRequest(ScriptItem values)
      {
         if(ValueHelpers.ax((string)query.q().n("batchid"),"").Length==0)
         {
            throw new ws("AuthorizeDotNetOps","BatchId must be specified to retrieve transaction list for a batch.");
         }
         extraValues.HC("BatchId",(string)query.q().n("batchid"));
         TextBuilder builder=new TextBuilder();
         builder.SY("<getTransactionListRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY("<batchId>"+EscapeXml((string)query.q().n("batchid"))+"</batchId>");
         builder.SY(Paging());
         builder.SY("</getTransactionListRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// Also records CustomerProfileId in extraValues, so each returned row carries it as
      /// pxml:CustomerProfileId.
      /// </summary>
      private string BuildCustomerTransactionListRequest(ScriptItem values)
      {
         if(ValueHelpers.ax((string)query.q().n("customerprofileid"),"").Length==0)
         {
            throw new ws("AuthorizeDotNetOps","CustomerProfileId must be specified to retrieve transaction list for a customer profile.");
         }
         extraValues.HC("CustomerProfileId",(string)query.q().n("customerprofileid"));
         TextBuilder builder=new TextBuilder();
         builder.SY("<getTransactionListForCustomerRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY("<customerProfileId>"+EscapeXml((string)query.q().n("customerprofileid"))+"</customerProfileId>");
         builder.SY(Paging());
         builder.SY("</getTransactionListForCustomerRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// No filter value is needed; only the paging from rows@next varies between calls.
      /// </summary>
      private string BuildUnsettledTransactionListRequest(ScriptItem values)
      {
         TextBuilder builder=new TextBuilder();
         builder.SY("<getUnsettledTransactionListRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY(Paging());
         builder.SY("</getUnsettledTransactionListRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>The page of a transaction list to read (1000 rows a page, by id; "rows@next" gives the next page).</summary>
      private string Paging()
      {
         return "<sorting><orderBy>id</orderBy><orderDescending>false</orderDescending></sorting><paging><limit>1000</limit><offset>"+ValueHelpers.aN(context.li("rows@next"),1)+"</offset></paging>";
      }

      /// <summary>
      /// Called once per DateRange from the loop in Hk, with the bounds already formatted by
      /// SplitDateRange. includeStatistics, taken from the query, adds the element whose totals Hf
      /// adds up.
      /// </summary>
      private string BuildSettledBatchListRequest(ScriptItem values,ReportingOperation.DateRange range)
      {
         TextBuilder builder=new TextBuilder();
         builder.SY("<getSettledBatchListRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         if(includeStatistics)
         {
            builder.SY("<includeStatistics>true</includeStatistics>");
         }
         builder.SY("<firstSettlementDate>").SY(range.Start).SY("</firstSettlementDate>");
         builder.SY("<lastSettlementDate>").SY(range.End).SY("</lastSettlementDate>");
         builder.SY("</getSettledBatchListRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// Reads the start and end conditions from query (value X and operator E) and parses each
      /// value that passes the check with ParseDate. A side that fails the check is passed to
      /// BuildDateRanges as null with an empty operator.
      /// </summary>
      private nBB<ReportingOperation.DateRange> GetDateRanges()
      {
         OperationDateTime start=null;
         OperationDateTime end=null;
         string startOperator="";
         string endOperator="";
         if(!ValueHelpers.rW(query.R().X))
         {
            start=ParseDate(query.R().X);
            startOperator=query.R().E;
         }
         if(!ValueHelpers.rW(query.c().X))
         {
            end=ParseDate(query.c().X);
            endOperator=query.c().E;
         }
         return BuildDateRanges(start,end,startOperator,endOperator);
      }

      /// <summary>
      /// Limits the window to run from earliest to now and splits it into pieces. earliest is 1
      /// January, 00:00:00Z, of the year two before the current year. The four cases depend on
      /// which ends are given; a missing start becomes earliest, a missing end becomes now, and an
      /// adjusted end later than now is cut to now.
      /// </summary>
      private nBB<ReportingOperation.DateRange> BuildDateRanges(OperationDateTime start,OperationDateTime end,string startOperator,string endOperator)
      {
         OperationDateTime now=OperationDateTime.q();
         OperationDateTime earliest=OperationDateTime.G((OperationDateTime.q().D()-2)+"-01-01T00:00:00Z").d();
         nBB<ReportingOperation.DateRange> ranges=new nBB<ReportingOperation.DateRange>();
         if(start==null&&end==null)
         {
            SplitDateRange(ranges,earliest,now);
         }
         else if(start!=null&&end==null)
         {
            // A start at or after now is rejected. A start before earliest is raised to earliest
            // without any operator adjustment.
            if(start.d().tt(now)>=0)
            {
               throw OperationErrors.c("DateTime","Start date cannot be higher than current date",new object[0]);
            }
            if(start.d().tt(earliest)<0)
            {
               start=earliest;
            }
            else
            {
               start=AdjustDate(start,startOperator);
            }
            SplitDateRange(ranges,start,now);
         }
         else if(start==null)
         {
            // An end before earliest is rejected. Otherwise the end is adjusted for its operator
            // and capped at now.
            if(end.d().tt(earliest)<0)
            {
               throw OperationErrors.c("DateTime","End date cannot be older than the year of "+earliest.D(),new object[0]);
            }
            end=AdjustDate(end,endOperator);
            if(end.tt(now)>0)
            {
               end=now;
            }
            SplitDateRange(ranges,earliest,end);
         }
         else
         {
            if(ValueHelpers.rW(settings.lt("")))
            {
               if(end.tt(start)<0)
               {
                  throw OperationErrors.c("DateTime","First date cannot be greater than last date",new object[0]);
               }
               if(start.d().tt(earliest)<0)
               {
                  throw OperationErrors.c("DateTime","Start date cannot be older than the year of "+earliest.D(),new object[0]);
               }
            }
            start=AdjustDate(start,startOperator);
            end=AdjustDate(end,endOperator);
            if(end.tt(now)>0)
            {
               end=now;
            }
            // If adjustment leaves the end before the start, no range is added, and Hk then sends
            // no request.
            if(end.tt(start)>=0)
            {
               SplitDateRange(ranges,start,end);
            }
         }
         return ranges;
      }

      /// <summary>
      /// Cuts the window into consecutive pieces. While end.y(start,3) is 2592000 or more, a piece
      /// begins at start and ends at start after start.D(2592000). When the remainder is shorter,
      /// it becomes the last piece through the two-argument constructor. The loop also stops once
      /// start is no longer before end.
      /// </summary>
      private void SplitDateRange(nBB<ReportingOperation.DateRange> ranges,OperationDateTime start,OperationDateTime end)
      {
         ReportingOperation.DateRange range;
         do
         {
            range=new ReportingOperation.DateRange();
            if(end.y(start,3)<2592000L)
            {
               ranges.Add(new ReportingOperation.DateRange(start,end));
               break;
            }
            // Bounds use the pattern yyyy-MM-dd'T'HH:mm:ss'Z', the same one the DateRange
            // constructor uses.
            range.Start=start.@if("yyyy-MM-dd'T'HH:mm:ss'Z'");
            start.D(2592000);
            // When UN, UB and Ut all read zero after the step, a further start.D(1) is applied
            // before the end bound is formatted.
            if(start.UN()==0&&start.UB()==0&&start.Ut()==0)
            {
               start.D(1);
            }
            range.End=start.@if("yyyy-MM-dd'T'HH:mm:ss'Z'");
            ranges.Add(range);
         }
         while(start.tt(end)<0);
      }

      /// <summary>
      /// A parse failure becomes an error that quotes the WHERE-clause value; the inner error is
      /// not kept.
      /// </summary>
      private static OperationDateTime ParseDate(string value)
      {
         OperationDateTime date=null;
         try
         {
            date=OperationDateTime.P(value,false,true);
         }
         catch(ws)
         {
            throw new ws("AuthorizeNet","Invalid Datetime format specified in WHERE clause (' {0} ')",value);
         }
         return date;
      }

      /// <summary>
      /// Shifts a bound according to its comparison operator. It branches on whether UN, UB and Ut
      /// sum to zero and on offset, the y difference between date and date.d(). Then date is
      /// replaced by date.d(), and a final correction applies to "&lt;" and "&lt;=" when the sum is
      /// zero and offset is nonzero. Any other operator, such as "=" or an empty one, only goes
      /// through date.d().
      /// </summary>
      private OperationDateTime AdjustDate(OperationDateTime date,string comparison)
      {
         long offset=date.y(date.d(),1);
         if(date.UN()+date.UB()+date.Ut()==0)
         {
            if(offset==0L)
            {
               if(comparison.Equals("<"))
               {
                  date.D(-1);
               }
               else if(comparison.Equals(">"))
               {
                  date.D(1);
               }
            }
            else
            {
               if(comparison.Equals(">"))
               {
                  date.q(1);
               }
               else if(comparison.Equals("<"))
               {
                  date.D(-1);
               }
               else if(comparison.Equals("<="))
               {
                  date.q(1);
               }
               else if(comparison.Equals(">="))
               {
                  date.q(-1);
               }
            }
         }
         else
         {
            if(comparison.Equals(">"))
            {
               date.D(1);
            }
            else if(comparison.Equals("<="))
            {
               // For "<=", the step is 2 when UN, UB and Ut are 23, 59 and 59, and 1 otherwise.
               date.D(date.UN()==23&&date.UB()==59&&date.Ut()==59?2:1);
            }
         }
         date=date.d();
         if(date.UN()+date.UB()+date.Ut()==0&&offset!=0L)
         {
            if(comparison.Equals("<"))
            {
               date.q(-1);
            }
            else if(comparison.Equals("<="))
            {
               date.D(1);
            }
         }
         return date;
      }

      /// <summary>
      /// Rows counted by Hf across the whole call. The count feeds the 1000-row paging and the
      /// rows@next value.
      /// </summary>
      private int rowCount=0;

      private int limit=-1;

      /// <summary>
      /// Index of the next date range to request. Hk resumes it from rows@next.
      /// </summary>
      private int rangeIndex=0;

      /// <summary>
      /// Batch ids returned in this call. They become previousBatchIds once the range loop ends.
      /// </summary>
      private nZX<string,string> currentBatchIds=new nZX<string,string>();

      /// <summary>
      /// Batch ids from the previous call. Hf checks each new BatchId against them to decide where
      /// a page continues.
      /// </summary>
      private nZX<string,string> previousBatchIds=new nZX<string,string>();

      /// <summary>
      /// Set by Hf to stop the range loop in Hk, and cleared again at the end of Hk.
      /// </summary>
      private bool pageComplete=false;

      private string tableName="";

      /// <summary>
      /// Taken from query.D(). It adds includeStatistics to each settled batch request and turns on
      /// the totals in Hf.
      /// </summary>
      private bool includeStatistics=false;

      public ReportingOperation()
      {
      }

      /// <summary>
      /// One request window held as two formatted strings. SplitDateRange fills the fields of the
      /// empty-constructor form one at a time.
      /// </summary>
      public sealed class DateRange
      {
         public string Start;

         public string End;

         public DateRange()
         {
         }

         public DateRange(OperationDateTime start,OperationDateTime end)
         {
            this.Start=start.@if("yyyy-MM-dd'T'HH:mm:ss'Z'");
            End=end.@if("yyyy-MM-dd'T'HH:mm:ss'Z'");
         }
      }
   }

   /// <summary>
   /// Sends a single createTransactionRequest for chargecreditcard or capturetransaction and
   /// outputs the response messages. Any other operation name is rejected before a request is
   /// built.
   /// </summary>
   internal class PaymentTransactionOperation : IScriptOperation, IRowReceiver
   {
      private OperationContext context;

      public string Hr() 
      {
         string name=null;
         return name;
      }

      public void Hk(OperationContext input) 
      {
         context=input;
         ScriptItem settings=context.lf();
         ValueHelpers.JT(input.lt(),settings,false);
         EndpointSettings.q(context,settings);
         string request=null;
         string operation=settings.lt("operation");
         if(ValueHelpers.ai(operation,"chargecreditcard"))
         {
            request=BuildChargeRequest(settings);
         }
         else if(ValueHelpers.ai(operation,"capturetransaction"))
         {
            request=BuildCaptureRequest(settings);
         }
         else
         {
            throw new ws("AuthorizeDotNetOps","An Operation must be specified within the rsd file.");
         }
         settings.ul("data",request);
         // The error-text path joins two XPaths with '|': one under ResponseXpath and one under
         // /createTransactionResponse/messages.
         settings.ul("errormsgxpath",context.li("ResponseXpath")+"/errors/error/errorText|/createTransactionResponse/messages/message/text");
         settings.ul("resultcodexpath","/createTransactionResponse/messages/resultCode");
         settings.ul("resultsuccesscode","Ok");
         settings.ul("RepeatElement",context.li("ResponseXpath"));
         settings.ul("method","POST");
         settings.ul("contenttype","text/xml");
         // A new, empty ColumnTable is passed along with the settings.
         new XmlRequestReader().G(context,new ColumnTable(),settings,this);
      }

      /// <summary>
      /// Copies the row into a fresh item and walks its message entries. The first entry's keys
      /// carry no index (messages_message_description); later ones are
      /// messages_message_1_description, messages_message_2_description and so on. The loop ends at
      /// the first key that fails the description check, and each pass repeats the transaction
      /// fields with that message's code and description.
      /// </summary>
      public void Hf(ScriptItem row) 
      {
         if(!ValueHelpers.rW(row.lt("")))
         {
            throw new ws("AuthorizeDotNetOps",row.lt(""));
         }
         ScriptItem values=context.lf();
         ValueHelpers.JT(row,values,false);
         context.lW("*");
         string descriptionKey="messages_message_description";
         string codeKey="messages_message_code";
         int index=0;
         while(!ValueHelpers.rW(values.lt(descriptionKey)))
         {
            index++;
            if(!ValueHelpers.rW(values.lt(descriptionKey)))
            {
               context.Yj("ResponseCode",values.lt("ResponseCode"));
               context.Yj("AvsResultCode",values.lt("AvsResultCode"));
               context.Yj("TransId",values.lt("TransId"));
               context.Yj("RefTransID",values.lt("RefTransID"));
               context.Yj("Code",values.lt(codeKey));
               context.Yj("Description",values.lt(descriptionKey));
            }
            descriptionKey="messages_message_"+index+"_description";
            codeKey="messages_message_"+index+"_code";
         }
         context.lN();
      }

      /// <summary>
      /// The same merchantAuthentication block as ReportingOperation builds, taken from loginid and
      /// transactionkey.
      /// </summary>
      private string BuildAuthentication(ScriptItem values)
      {
         TextBuilder builder=new TextBuilder();
         builder.SY("<merchantAuthentication>");
         builder.SY("<name>"+EscapeXml(values.lt("loginid"))+"</name>");
         builder.SY("<transactionKey>"+EscapeXml(values.lt("transactionkey"))+"</transactionKey>");
         builder.SY("</merchantAuthentication>");
         string result=builder.ToString();
         return result;
      }

      private static string EscapeXml(string value)
      {
         return value==null?null:System.Security.SecurityElement.Escape(value);
      }

      /// <summary>
      /// Checks that the input has TransId and Amount, then builds a priorAuthCaptureTransaction
      /// that refers to that transaction id. The order block appears only when an invoice number or
      /// description is non-null, and each child only when its own value is.
      /// </summary>
      private string BuildCaptureRequest(ScriptItem values)
      {
         if(ValueHelpers.rW(context.lt().lt("TransId")))
         {
            throw new ws("AuthorizeDotNetOps","TransId must be specified to capture a transaction.");
         }
         if(ValueHelpers.rW(context.lt().lt("Amount")))
         {
            throw new ws("AuthorizeDotNetOps","Amount must be specified to capture a transaction.");
         }
         TextBuilder builder=new TextBuilder();
         builder.SY("<createTransactionRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY("<transactionRequest>");
         builder.SY("<transactionType>priorAuthCaptureTransaction</transactionType>");
         builder.SY("<amount>"+EscapeXml(values.lt("amount"))+"</amount>");
         builder.SY("<refTransId>"+EscapeXml(values.lt("transid"))+"</refTransId>");
         string invoiceNumber=values.lt("InvoiceNumber");
         string description=values.lt("Orderdescription");
         if(!(invoiceNumber==null&&description==null))
         {
            builder.SY("<order>");
            if(invoiceNumber!=null)
            {
               builder.SY("<invoiceNumber>"+EscapeXml(invoiceNumber)+"</invoiceNumber>");
            }
            if(description!=null)
            {
               builder.SY("<description>"+EscapeXml(description)+"</description>");
            }
            builder.SY("</order>");
         }
         builder.SY("</transactionRequest>");
         builder.SY("</createTransactionRequest>");
         string result=builder.ToString();
         return result;
      }

      /// <summary>
      /// Each card field is required, and the fields are checked in the order listed, so the first
      /// missing one names the error. TransId is sent as refId. Optional blocks follow in order:
      /// order, lineItems, customer, billTo, shipTo. Each block appears only when one of its values
      /// is non-null, and each child only when its own value is.
      /// </summary>
      private string BuildChargeRequest(ScriptItem values)
      {
         string transId=context.li("TransId");
         string amount=context.li("Amount");
         string cardNumber=context.li("CardNumber");
         string expirationMonth=context.li("ExpirationMonth");
         string expirationYear=context.li("ExpirationYear");
         string cardCode=context.li("CardCode");
         if(ValueHelpers.rW(transId))
         {
            throw new ws("AuthorizeDotNetOps","TransId must be specified to capture a transaction.");
         }
         if(ValueHelpers.rW(amount))
         {
            throw new ws("AuthorizeDotNetOps","Amount must be specified to capture a transaction.");
         }
         if(ValueHelpers.rW(cardNumber))
         {
            throw new ws("AuthorizeDotNetOps","CardNumber must be specified to capture a transaction.");
         }
         if(ValueHelpers.rW(expirationMonth))
         {
            throw new ws("AuthorizeDotNetOps","ExpirationMonth must be specified to capture a transaction.");
         }
         if(ValueHelpers.rW(expirationYear))
         {
            throw new ws("AuthorizeDotNetOps","ExpirationYear must be specified to capture a transaction.");
         }
         if(ValueHelpers.rW(cardCode))
         {
            throw new ws("AuthorizeDotNetOps","CardCode must be specified to capture a transaction.");
         }
         TextBuilder builder=new TextBuilder();
         builder.SY("<createTransactionRequest xmlns=\"AnetApi/xml/v1/schema/AnetApiSchema.xsd\">");
         builder.SY(BuildAuthentication(values));
         builder.SY("<refId>"+EscapeXml(transId)+"</refId>");
         builder.SY("<transactionRequest>");
         builder.SY("<transactionType>authCaptureTransaction</transactionType>");
         builder.SY("<amount>"+EscapeXml(amount)+"</amount>");
         builder.SY("<payment>");
         builder.SY("<creditCard>");
         builder.SY("<cardNumber>"+EscapeXml(cardNumber)+"</cardNumber>");
         // The expiration is written year first and joined by '-', giving YYYY-MM from
         // ExpirationYear and ExpirationMonth.
         builder.SY("<expirationDate>"+EscapeXml(expirationYear)+"-"+EscapeXml(expirationMonth)+"</expirationDate>");
         builder.SY("<cardCode>"+EscapeXml(cardCode)+"</cardCode>");
         builder.SY("</creditCard>");
         builder.SY("</payment>");
         string invoiceNumber=values.lt("InvoiceNumber");
         string description=values.lt("TransactionDescription");
         if(!(invoiceNumber==null&&description==null))
         {
            builder.SY("<order>");
            if(invoiceNumber!=null)
            {
               builder.SY("<invoiceNumber>"+EscapeXml(invoiceNumber)+"</invoiceNumber>");
            }
            if(description!=null)
            {
               builder.SY("<description>"+EscapeXml(description)+"</description>");
            }
            builder.SY("</order>");
         }
         // Line items are numbered from 1. With context.lp("ItemId") at 2, the loop reads
         // ItemId#1, Name#1, Description#1, Quantity#1 and UnitPrice#1, then the same keys with
         // #2.
         if(context.lp("ItemId")>0)
         {
            builder.SY("<lineItems>");
            for(int index=0;index<context.lp("ItemId");index++)
            {
               builder.SY("<lineItem>");
               builder.SY("<itemId>"+EscapeXml(context.li("ItemId#"+(index+1)))+"</itemId>");
               builder.SY("<name>"+EscapeXml(context.li("Name#"+(index+1)))+"</name>");
               builder.SY("<description>"+EscapeXml(context.li("Description#"+(index+1)))+"</description>");
               builder.SY("<quantity>"+EscapeXml(context.li("Quantity#"+(index+1)))+"</quantity>");
               builder.SY("<unitPrice>"+EscapeXml(context.li("UnitPrice#"+(index+1)))+"</unitPrice>");
               builder.SY("</lineItem>");
            }
            builder.SY("</lineItems>");
         }
         string customerId=values.lt("CustomerId");
         if(customerId!=null)
         {
            builder.SY("<customer>");
            builder.SY("<id>"+EscapeXml(customerId)+"</id>");
            builder.SY("</customer>");
         }
         if(!(values.lt("CustomerAddress")==null&&values.lt("CustomerFirstName")==null&&values.lt("CustomerLastName")==null&&values.lt("CustomerState")==null&&values.lt("CustomerZip")==null&&values.lt("CustomerCountry")==null&&values.lt("CustomerCity")==null))
         {
            builder.SY("<billTo>");
            if(values.lt("CustomerFirstName")!=null)
            {
               builder.SY("<firstName>"+EscapeXml(values.lt("CustomerFirstName"))+"</firstName>");
            }
            if(values.lt("CustomerLastName")!=null)
            {
               builder.SY("<lastName>"+EscapeXml(values.lt("CustomerLastName"))+"</lastName>");
            }
            if(values.lt("CustomerAddress")!=null)
            {
               builder.SY("<address>"+EscapeXml(values.lt("CustomerAddress"))+"</address>");
            }
            if(values.lt("CustomerCity")!=null)
            {
               builder.SY("<city>"+EscapeXml(values.lt("CustomerCity"))+"</city>");
            }
            if(values.lt("CustomerState")!=null)
            {
               builder.SY("<state>"+EscapeXml(values.lt("CustomerState"))+"</state>");
            }
            if(values.lt("CustomerZip")!=null)
            {
               builder.SY("<zip>"+EscapeXml(values.lt("CustomerZip"))+"</zip>");
            }
            if(values.lt("CustomerCountry")!=null)
            {
               builder.SY("<country>"+EscapeXml(values.lt("CustomerCountry"))+"</country>");
            }
            builder.SY("</billTo>");
         }
         // shipTo writes country before zip, while billTo writes zip before country.
         if(!(values.lt("ShippingFirstName")==null&&values.lt("ShippingLastName")==null&&values.lt("ShippingAddress")==null&&values.lt("ShippingCity")==null&&values.lt("ShippingCountry")==null&&values.lt("ShippingState")==null&&values.lt("ShippingZip")==null))
         {
            builder.SY("<shipTo>");
            if(values.lt("ShippingFirstName")!=null)
            {
               builder.SY("<firstName>"+EscapeXml(values.lt("ShippingFirstName"))+"</firstName>");
            }
            if(values.lt("ShippingLastName")!=null)
            {
               builder.SY("<lastName>"+EscapeXml(values.lt("ShippingLastName"))+"</lastName>");
            }
            if(values.lt("ShippingAddress")!=null)
            {
               builder.SY("<address>"+EscapeXml(values.lt("ShippingAddress"))+"</address>");
            }
            if(values.lt("ShippingCity")!=null)
            {
               builder.SY("<city>"+EscapeXml(values.lt("ShippingCity"))+"</city>");
            }
            if(values.lt("ShippingState")!=null)
            {
               builder.SY("<state>"+EscapeXml(values.lt("ShippingState"))+"</state>");
            }
            if(values.lt("ShippingCountry")!=null)
            {
               builder.SY("<country>"+EscapeXml(values.lt("ShippingCountry"))+"</country>");
            }
            if(values.lt("ShippingZip")!=null)
            {
               builder.SY("<zip>"+EscapeXml(values.lt("ShippingZip"))+"</zip>");
            }
            builder.SY("</shipTo>");
         }
         builder.SY("</transactionRequest>");
         builder.SY("</createTransactionRequest>");
         string result=builder.ToString();
         return result;
      }

      public PaymentTransactionOperation()
      {
      }
   }

   /// <summary>
   /// Preset for unsettled transaction lists. It fills the settings ReportingOperation reads and
   /// hands them, together with a new ReportingOperation, to input.Yd.
   /// </summary>
   internal class UnsettledTransactionListOperation : IScriptOperation
   {
      public void Hk(OperationContext input) 
      {
         ScriptItem settings=input.lf();
         // test serves as the table name: ReportingOperation uses it for query:table and for its
         // fallback "Select * from" statement.
         settings.ul("test","unsettledtransactionlist");
         settings.ul("Operation","getUnsettledTransactionList");
         settings.ul("ResponseXpath","/getUnsettledTransactionListResponse");
         settings.ul("RepeatElement","/getUnsettledTransactionListResponse/transactions/transaction");
         input.Yd(new ReportingOperation(),settings);
      }

      public string Hr() 
      {
         string name="";
         return name;
      }

      public UnsettledTransactionListOperation()
      {
      }
   }
}

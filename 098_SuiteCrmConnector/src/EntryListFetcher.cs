/*
 * Runs a SELECT against the service and turns each returned row into record values, fetching
 * further pages by rewriting the request it sent. Execute builds the request, or reuses one saved
 * by an earlier page, and hands itself to the executor as the row handler. HandleResponse then
 * runs per row, first calling AdvancePage, which decides from the row's pagination fields whether
 * a next request is needed. The fields limit, offset and pageCount carry the LIMIT and OFFSET
 * bookkeeping across rows; pageCount counts every row handled, not pages.
 */
using System;

namespace SuiteCrmConnector {
    internal class EntryListFetcher: SuiteCrmOperation, IOperation, IRecordHandler {
        /// <summary>
        /// -1 means the statement has no LIMIT; every comparison with limit checks for it first.
        /// </summary>
        private int limit=-1;
        private int pageCount=0;
        private ClaimCollection columnMap=new ClaimCollection();
        private ClaimCollection fieldMap=new ClaimCollection();
        private int offset;

        public EntryListFetcher()
        {
        }

        public void Execute(ImportRequest request)
        {
            this.Initialize(request,true);

            // The page size is set before BuildParameters, which writes pageSize into max_results.
            this.queryBuilder.pageSize=StringUtil.lJ(requestSettings.KN("pagesize"),0);

            limit=this.queryBuilder.GetLimit2();

            this.offset=Math.Max(this.queryBuilder.GetOffset2(),0);

            // A LIMIT below the page size becomes the page size: LIMIT 30 with page size 100 asks
            // for 30 rows.
            bool cond=limit>=this.queryBuilder.pageSize||limit==-1;

            if(!cond) {
                this.queryBuilder.pageSize=limit;
            }

            // A request saved under rows@next by AdvancePage is reused as the body as it stands,
            // so BuildParameters does not run again for later pages.
            string nextRequest=executionContext.Kv("rows@next");

            cond=StringUtil.sk(nextRequest);

            if(!cond) {
                this.requestBuilder=new JsonBuilder(nextRequest);
            }
            else {
                // BuildParameters must run before WriteMethod, because it can switch methodName
                // from get_entry_list to get_entry when the WHERE names a key.
                this.queryBuilder.BuildParameters();

                this.WriteMethod(this.queryBuilder.methodName);

                this.restParameters.k(this.queryBuilder.parameters);

                this.requestBuilder.mf(this.CreateRestParameters().Serialize());
            }

            // The column maps are filled before the request goes out, since HandleResponse reads
            // fieldMap for every row.
            this.MapColumns(this.columnMap,this.fieldMap);

            requestSettings.dK("postdata",this.requestBuilder.ToString());
            requestSettings.dK("url",this.endpointUrl);
            requestSettings.dK("repeatelementxpath","/json/entry_list");
            request.Td(new RestPostExecutor(),this.requestSettings,this);
        }

        public void HandleResponse(ListRecord record)
        {
            // A row whose first name_value_list entry is named "warning" is a service-side error
            // and is raised with its value as the message; get_entry's warning that the entry was
            // deleted or does not exist gives no row.
            bool cond=!StringUtil.lp(record.dX("name_value_list_name",0),"warning");

            if(!cond) {
                if(StringUtil.lp(this.queryBuilder.methodName,"get_entry")) {
                    return;
                }

                throw new ValidationException(record.dX("name_value_list_value",0));
            }

            // rowCount holds the offset written in the request that produced this row, as
            // AdvancePage returns it.
            int rowCount=this.AdvancePage(record);

            ClaimCollection indexes=(ClaimCollection)record.KB();

            qvT values=(qvT)record.Kz();

            JsonBuilder builder=new JsonBuilder();

            ClaimEnumerator keys=this.fieldMap.F();

            while(keys.mX()) {
                string key=(string)keys.mR();

                string columnName=(string)this.fieldMap.y(key);

                int dataType=this.columnInfos.n(columnName);

                bool found=false;

                // Columns are looked up in the row's index map by lower-case name; a column absent
                // from the row gets no value at all.
                cond=!indexes.ContainsKey(columnName.ToLower());

                if(!cond) {
                    found=true;

                    int index=(int)indexes.y(columnName.ToLower());

                    object value=values.P(index);

                    cond=value==null;

                    if(!cond) {
                        cond=!(value is string);

                        if(!cond) {
                            // Types 5 and 6 are the ones FormatValue writes as date and date-time.
                            // For them, a text of false or true, or one StringUtil.sk accepts, is
                            // stored as null instead of being passed through.
                            cond=dataType!=5&&!(dataType==6);

                            if(!cond) {
                                cond=!StringUtil.lp(value.ToString(),"false")&&!StringUtil.lp(value.ToString(),"true")&&!StringUtil.sk(value.ToString());

                                if(!cond) {
                                    record.dK(columnName,(string)null);

                                    continue;
                                }
                            }
                        }

                        builder.mf(value);
                    }
                    else {
                        record.dK(columnName,(string)null);

                        continue;
                    }
                }

                cond=!found;

                if(!cond) {
                    string text=builder.ToString();

                    // Text made only of white space is stored as an empty string.
                    cond=!(builder.ToString().Trim().Length==0);

                    if(!cond) {
                        text="";
                    }

                    record.dK(columnName.ToLower(),text);
                }

                builder.b(0);
            }

            // Ke is called for a row only while the row lies within LIMIT once OFFSET is taken
            // off; when criteria were not pushed, every row reaches it. Example: with limit 10,
            // offset 0 and a request offset of 0, the row that makes pageCount 11 gives 0+11-0 =
            // 11, which is over 10, so Ke is not called.
            cond=!this.queryBuilder.hasCriteria;

            if(!cond) {
                this.offset=this.queryBuilder.GetOffset2();

                cond=!(this.offset==-1);

                if(!cond) {
                    this.offset=0;
                }

                cond=this.limit!=-1&&rowCount+this.pageCount-this.offset>this.limit;

                if(!cond) {
                    this.executionContext.Ke();
                }
            }
            else {
                this.executionContext.Ke();
            }
        }

        /// <summary>
        /// Counts the row and, for get_entry_list only, prepares the next page's request. That
        /// happens when pageCount matches count_For_Pagination, total_For_Pagination is not 0,
        /// nextOffset is still below the total, and LIMIT is not yet met. Returns the offset
        /// written in the current request, or 0 for other methods.
        /// </summary>
        private int AdvancePage(ListRecord record)
        {
            this.pageCount++;

            int currentOffset=0;

            bool cond=!StringUtil.lp("get_entry_list",this.queryBuilder.methodName);

            if(!cond) {
                int count=StringUtil.lJ(record.KN("count_For_Pagination"),0);

                int total=StringUtil.lJ(record.KN("total_For_Pagination"),0);

                int nextOffset=StringUtil.lJ(record.KN("nextOffset"),0);

                string request=this.requestBuilder.ToString();

                // The 9 skips the literal "offset": itself. The value ends at the next comma,
                // because offset is written unquoted and is followed by select_fields.
                int offsetStart=request.IndexOf("\"offset\":")+9;

                int offsetEnd=request.IndexOf(",",offsetStart);

                currentOffset=StringUtil.lJ(StringSlicer.y(request,offsetStart,offsetEnd),0);

                cond=this.pageCount!=count||total==0||nextOffset>=total||this.limit!=-1&&!(this.pageCount+currentOffset-this.offset<this.limit);

                if(!cond) {
                    // Example: limit 250, no offset, page size 100, nextOffset 200 gives 300, not
                    // under 250, so max_results is cut to 250-200=50.
                    cond=this.limit==-1||this.queryBuilder.pageSize+nextOffset-this.offset<this.limit;

                    if(!cond) {
                        int remaining=this.limit-nextOffset+this.offset;

                        // The 14 skips "max_results":. This edit can come before the offset edit
                        // while the old offset positions are kept, because AddSelectParameters
                        // writes offset ahead of max_results, so changing max_results does not
                        // move it.
                        int maxStart=request.IndexOf("\"max_results\":")+14;

                        int maxEnd=request.IndexOf(",",maxStart);

                        request=StringSlicer.y(request,0,maxStart)+remaining+StringSlicer.C(request,maxEnd);
                    }

                    // Example: a nextOffset of 100 replaces the old offset value, so the saved
                    // request asks for rows from 100 on.
                    request=StringSlicer.y(request,0,offsetStart)+nextOffset+StringSlicer.C(request,offsetEnd);

                    this.executionContext.ij("rows@next",request);
                }
            }

            return currentOffset;
        }

        public string GetText()
        {
            string text=null;

            return text;
        }
    }
}

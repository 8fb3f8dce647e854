/*
 * Runs an UPDATE statement against a provider table. It checks the statement, picks a list-update
 * operation, resolves the table's metadata, and gathers the rows to change, either from the
 * statement itself through a BBu query or from an embedded SELECT. It then passes those rows to
 * OperationBase helpers that build and submit the requests. For list tables, rows are merged into
 * one grouped record per key, with each list value placed at its list position. Records given to
 * fG collect in csx, and WriteResults emits them only when there is no embedded SELECT.
 */
namespace dno220X
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using EvdeFen.Sql;

    /// <summary>
    /// Executes UPDATE statements against NetSuite records and their lists.
    /// </summary>
    class UpdateProcedure : OperationBase, IProviderOperation, IRowReceiver
    {
        /// <summary>
        /// Set at the start of ft and read by WriteResults, which takes no parameters, so
        /// WriteResults depends on ft having run first for the same command.
        /// </summary>
        private qAx currentCommand;

        static internal byte[] M;

        /// <summary>
        /// Gets the QueryableProperties.
        /// </summary>
        /// <returns></returns>
        public string fI()
        {
            return "";
        }

        /// <summary>
        /// Executes the SQL command.
        /// </summary>
        /// <param name="command">The <see cref="qAx"/> to execute.</param>
        public void ft(qAx command)
        {
            // Stored before any other step so that the later WriteResults call writes to this same
            // command.
            this.currentCommand = command;

            j(command);

            IProviderOperation operation;
            bool useAlternateOperation;
            EvdeFen.Sql.TableInfo table;
            string tableName;
            bool isCustomTable;
            string customRecordId;
            fzv<int, int> rowMap;
            qTd<EvdeFen.Sql.ColumnInfo> columns;
            qTd<string> columnNames;
            fzv<string, string> columnPaths;
            String listName, namespaceUri;
            qKl[] records;
            string selectTableName;
            BBu query;
            string recordType;
            TypeModel recordSchema;
            fzv<string, qKl> groupedRecords;
            qTd<qKl> recordList;
            qTd<string> listColumns, internalIds;
            int index;

            // Only UPDATE statements are accepted; any other statement type fails, and the error
            // message carries the original SQL text.
            if (this.cta.GetStatementType() != EvdeFen.Sql.StatementType.UPDATE)
            {
                throw BnT.O("500", "Unsupported request: {0}.", this.cta.GetOriginal());
            }

            // Updates to the table named Address are refused before any metadata lookup, pointing
            // the user to the child tables instead.
            if (xG.RA("Address", this.cta.GetStatement().GetTableName()))
            {
                throw BnT.O("500", "Address is not available for insert/update/delete operations. Use the appropriate child tables such as Customer_addressbookList to insert/update/delete addressses.", this.cta.GetOriginal());
            }

            useAlternateOperation = false;

            // The async operation is chosen only when the update has an embedded SELECT and the LV
            // connection property is non-empty. Without an embedded SELECT the property is ignored
            // and UpdateListOperation is used.
            if (this.cta.GetUpdate().GetSelect() != null && !xG.AI(this.csz.GetConnectionProperty(Bnw.LV)))
            {
                useAlternateOperation = xG.Rt(this.csz.GetConnectionProperty(Bnw.LV), false);
            }

            if (useAlternateOperation)
            {
                operation = new UpdateListAsyncOperation();
            }
            else
            {
                operation = new UpdateListOperation();
            }

            // Metadata is looked up through the command's connection, and a table flagged hidden
            // is rejected before any rows are read.
            table = uA.e((EvdeFen.Sql.IDataConnection)command.DI("connection"), null, null, this.cta.GetStatement().GetTableName(), true, true);
            tableName = table.GetTableName();

            if (table.GetIsHidden())
            {
                throw BnT.O("500", "The table {0} is currently marked as hidden. To display child tables, set the IncludeChildTables connection property to True.", tableName);
            }

            rowMap = new fzv<int, int>();
            // For custom tables, the metadata's internal id is kept in customRecordId and passed
            // to the CustomRecord path below.
            isCustomTable = xG.Rt(table.GetExtraInfo("other:iscustomtable"), false);
            
            customRecordId = "";

            if (isCustomTable)
            {
                customRecordId = xG.Ro(table.GetExtraInfo("other:internalid"), "");
            }
            
            
            columns = new qTd<EvdeFen.Sql.ColumnInfo>();
            columnNames = new qTd<string>();
            columnPaths = new fzv<string, string>();
            
            listName = "";

            // The list name comes from other:listname. A custom table without one whose search
            // name is GetList uses customValueList instead. An empty list name selects the
            // non-list path further down.
            if (!xG.AI(table.GetExtraInfo("other:listname")))
            {
                listName = xG.Ro(table.GetExtraInfo("other:listname"), "");
            }
            else if (isCustomTable && "GetList".Equals(table.GetExtraInfo("other:searchname")))
            {
                listName = "customValueList";
            } 

            // v runs while tableName still holds the metadata name; for custom tables the name is
            // replaced by CustomRecord only after this call.
            this.v(columns, columnNames, columnPaths, command, tableName);
            
            if (isCustomTable)
            {
                tableName = "CustomRecord";
            }

            namespaceUri = xG.Ro(table.GetExtraInfo("other:namespaceuri"), "");

            // Sized for the single record built from the statement; the embedded-SELECT branch
            // replaces the whole array.
            records = new qKl[1];


            selectTableName = "";
            if (this.cta.GetUpdate().GetSelect() == null)
            {

                // No embedded SELECT: the query registers the table's metadata under the statement
                // table's alias, and Q yields one record from the statement and csy.
                query = new BBu();
                //Add schema information about the table to create a select on that table.
                query.A(this.cta.GetStatement().GetTable().GetAlias(), uA.e((EvdeFen.Sql.IDataConnection)(this.csz), null, null, this.cta.GetStatement().GetTableName(), true, true));
                query.W(this.cta.GetStatement().GetTable().GetAlias(), uA.v(command, this.cta.GetStatement().GetTableName()));
                query.d(this.csz);

                records[0] = query.Q(this.cta.GetStatement(), this.csy);
            }
            else
            {
                // With an embedded SELECT, q returns one record per selected row and fills rowMap.
                // rowMap and records.Length are later passed to the submit helpers.
                selectTableName = this.cta.GetUpdate().GetSelect().GetTableName();
                records = this.q(this.cta.GetUpdate().GetSelect().GetTable(), rowMap, false, this.cta.GetUpdate().GetSelect().GetColumns(), this.cta.GetUpdate().GetColumns());
            }

            recordType = tableName;
            // Custom tables with no list name take the CustomRecord path with the table's metadata
            // name; every other table takes the schema-based path below.
            if (isCustomTable && listName.Equals(""))
            {
                // Custom row
                j(this.cta.GetStatement().GetColumns(), "CustomRecord", namespaceUri, table.GetTableName(), customRecordId, records, operation, this, xG.AI(listName), rowMap, useAlternateOperation, !(this.cta.GetUpdate().GetSelect() == null), records.Length);
            }
            else
            {
                if (!xG.AI(listName))
                {
                    this.o.HD("listnames", listName);

                    // For list tables the record type is the part before the first underscore. For
                    // example, Customer_addressbookList gives Customer.
                    if (tableName.IndexOf('_') > -1)
                    {
                        recordType = qGJ.x(tableName, 0, tableName.IndexOf('_'));
                    }
                }

                recordSchema = null;
                // Custom tables load the customList schema; other tables load the schema named by
                // recordType.
                if (isCustomTable)
                {
                    recordSchema = this.n("customList");
                }
                else
                {
                    recordSchema = this.n(recordType);
                }
                
                groupedRecords = new fzv<string, qKl>();
                
                recordList = new qTd<qKl>();
                
                if (!xG.AI(listName))
                {
                    listColumns = new qTd<string>();
                    internalIds = new qTd<string>();
                    // Collects the distinct internal ids across all rows, so rows sharing a parent
                    // record appear once; ids 5, 5, 7 give [5, 7].
                    for (index = 0; index < records.Length; index++)
                    {
                        if (!internalIds.Contains(records[index].sY("internalid")))
                        {
                            internalIds.Add(records[index].sY("internalid"));
                        }
                        
                    }
                    
                    // listColumns starts empty and goes to c before MergeListRecords reads it to
                    // decide how each field is placed.
                    groupedRecords = c(columns, recordSchema, table, internalIds, listColumns, this, listName, isCustomTable);
                    this.MergeListRecords(groupedRecords, records, listColumns, columnPaths, recordSchema, isCustomTable);
                }
                else
                {
                    // Non-list tables: i builds recordList from the rows using columnPaths.
                    recordList = this.i(columnPaths, records, recordSchema, listName);
                }

                if (listName.Equals(""))
                {
                    g(columnPaths, tableName, this, columnNames, columns, recordList, null);
                }

                // When grouping produced any records, they replace recordList, so list updates
                // submit one record per group rather than one per row.
                if (groupedRecords.e() > 0)
                {
                    recordList = aj(groupedRecords);
                }

                X(columns, recordSchema, recordList, namespaceUri, isCustomTable ? xG.Ro(table.GetExtraInfo("other:internalid"), "") : "", "", operation, table.GetTableName(), this, xG.AI(listName), selectTableName, rowMap, useAlternateOperation, !(this.cta.GetUpdate().GetSelect() == null), records.Length);
            }
            // Results are written only for statements without an embedded SELECT.
            if (this.cta.GetUpdate().GetSelect() == null)
            {
                this.WriteResults();
            }

        }

        /// <summary>
        /// Merges each flat row into its grouped target. The key is the row's internalid, or the
        /// single key customList for custom lists, so every custom-list row lands in one group. A
        /// row whose key has no group is skipped.
        /// </summary>
        private void MergeListRecords(fzv<string, qKl> recordsById, qKl[] records, qTd<string> listColumns, fzv<string, string> columnPaths, TypeModel schema, bool isCustomList)
        {
            for (int recordIndex = 0; recordIndex < records.Length; recordIndex++)
            {
                qKl record = records[recordIndex];
                string key = (isCustomList) ? "customList" : record.sY("internalid");
                string listId = record.sY("listid");
                string valueId = record.sY("valueid");
                if (recordsById.ContainsKey(key))
                {
                    qKl target = recordsById.p(key);
                    string[] fieldNames = record.sJ();
                    int valueIndex = -1;
                    for (int fieldIndex = 0; fieldIndex < fieldNames.Length; fieldIndex++)
                    {
                        // Fields with a column path walk the schema one underscore-separated
                        // segment at a time through OperationBase.v. For example, path a_b_c
                        // visits a, then b, then c, and the final segment is consumed whole.
                        if (columnPaths.ContainsKey(fieldNames[fieldIndex].ToLower()))
                        {
                            string path = columnPaths.p(fieldNames[fieldIndex].ToLower());
                            TypeModel node = schema;
                            while (path.Length > 0)
                            {
                                string segment = "";
                                // The check is > 0, not > -1, so a leading underscore is not a
                                // separator: path _x is taken as a single segment.
                                if (path.IndexOf('_') > 0)
                                {
                                    segment = qGJ.x(path, 0, path.IndexOf('_'));
                                }
                                else
                                {
                                    segment = path;
                                }

                                node = OperationBase.v(node, segment);
                                if (path.IndexOf('_') > 0)
                                {
                                    path = qGJ.Ha(path, segment.Length + 1);
                                }
                                else
                                {
                                    path = qGJ.Ha(path, segment.Length);
                                }

                            }
                            // The field's first value is loaded into an XmlPathReader, the three
                            // platform namespaces are bound using the version from aR, and w
                            // renders XML against the resolved schema node.
                            XmlPathReader document = new XmlPathReader();
                            document.Mk("ResolveXPathOnSet=false");
                            document.MA(OperationBase.M(record, fieldNames[fieldIndex], 0));

                            fzv<string, string> namespaces = new fzv<string, string>();
                            namespaces.d("platformMsgs", string.Format("urn:messages_{0}.platform.webservices.netsuite.com", OperationBase.aR(this.csz)));
                            namespaces.d("platformCore", string.Format("urn:core_{0}.platform.webservices.netsuite.com", OperationBase.aR(this.csz)));
                            namespaces.d("platformCommon", string.Format("urn:common_{0}.platform.webservices.netsuite.com", OperationBase.aR(this.csz)));

                            document.MM("/[1]");

                            string xml = this.w(node, "            ", document, false, namespaces, false);
                            // listid is one-based, so listid 1 writes the value into slot 0 of the
                            // target field.
                            int listIndex = xG.AS(listId);
                            target.YD(fieldNames[fieldIndex], xml, listIndex - 1);
                        }
                        else if (listColumns.Contains(fieldNames[fieldIndex].ToLower()) && !xG.AI(listId))
                        {
                            int listIndex = xG.AS(listId);
                            target.YD(fieldNames[fieldIndex], OperationBase.M(record, fieldNames[fieldIndex], 0), listIndex - 1);
                        }
                        else if (listColumns.Contains(fieldNames[fieldIndex].ToLower()) && !xG.AI(valueId))
                        {
                            // The value slot is found once per row by matching valueid against the
                            // target's valueid entries, then reused for later fields of that row.
                            // The search does not stop at the first match, so every matching slot
                            // is written and the last match is kept.
                            if (valueIndex > -1)
                            {
                                target.YD(fieldNames[fieldIndex], OperationBase.M(record, fieldNames[fieldIndex], 0), valueIndex);
                            }
                            else
                            {
                                for (int candidate = 0; candidate < target.sf("valueid"); candidate++)
                                {
                                    if (valueId.Equals(target.HR("valueid", candidate)))
                                    {
                                        valueIndex = candidate;
                                        target.YD(fieldNames[fieldIndex], OperationBase.M(record, fieldNames[fieldIndex], 0), valueIndex);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other field overwrites the target's value with the row's first
                            // value for that field.
                            target.HD(fieldNames[fieldIndex], OperationBase.M(record, fieldNames[fieldIndex], 0));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the affected rows to the command output.
        /// </summary>
        private void WriteResults()
        {
            // The affected-row count is csx's size and is written before any row. Column names
            // from sc are sent only with the first row.
            this.currentCommand.XG("@affectedrows", "" + this.csx.M());
            this.currentCommand.Du();
            for (int index = 0; index < this.csx.M(); index++)
            {
                qKl row = (qKl)this.csx.K(index);
                this.currentCommand.DB().sV(true);
                if (index == 0)
                {
                    this.currentCommand.DB().sE(row.sc());
                }

                this.currentCommand.DB().sk(row.sY());
                // A row carrying baseref_internalid also reports that value as internalid.
                if (!xG.AI(row.sY("baseref_internalid")))
                {
                    this.currentCommand.XG("internalid", row.sY("baseref_internalid"));
                }

                this.currentCommand.Du();
            }

        }

        /// <summary>
        /// Adds a processed record to the results.
        /// </summary>
        /// <param name="props">The Properties captured for the record.</param>
        public void fG(qKl props)
        {
            // Records appended here are the ones WriteResults counts and writes, in the order they
            // were added.
            this.csx.Add(props);
        }

    }
}

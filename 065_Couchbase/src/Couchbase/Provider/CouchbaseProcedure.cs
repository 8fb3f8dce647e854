using System;

namespace Couchbase.Provider
{
	/// <summary>
	/// Handles the predefined stored procedures of the Couchbase provider.
	/// </summary>
	internal class CouchbaseProcedure : CouchbaseContext, IResultHandler, IExecutionContext
	{
		private ItemList<string> ghExprs;

		/// <summary>
		/// Returns a blank string.
		/// </summary>
		public string GetEmptyText()
		{
			return "";
		}

		/// <summary>
		/// Collects the JSON text of each parsed expression.
		/// </summary>
		public void WriteJsonOutput(QueryConnection command)
		{
			ghExprs.Add(command.QS().MI("json"));
			command.QS().Mx("*");
		}

		/*
		 * Provides a single option from a provided list for each name / value combination specified
		 */
		private string proc_GetEnum(string argName, string[] choices)
		{
			string argValue = Context.Qu(argName);

			// Check the list of values.
			if (!StringUtils.Oj(argValue))
			{
				foreach (string i in choices)
				{
					if (StringUtils.nY(argValue, i))
					{
						// If there is a match, return the found enum value.
						return i;
					}
				}
			}

			// Otherwise, we have no value. Show error.
			PathBuilder ghErr = new PathBuilder();
			ghErr.Ml(Context.Qu("operationname"));
			ghErr.Ml(" requires ");
			ghErr.Ml(argName);
			ghErr.Ml(" to be one of: ");
			for (int i = 0; i < choices.Length; i++)
			{
				if (i > 0)
				{
					ghErr.Ml(", ");
				}
				ghErr.Ml(choices[i]);
			}
			throw new CouchbaseException("Couchbase", ghErr.ToString());
		}

		/*
		 * Copies the provided argument into the settings
		 */
		private void proc_AddPropertyString(string argName)
		{
			Settings.Rf(argName, Context.Qu(argName));
		}

		/*
		 * Splits the provided text into a list of expressions.
		 */
		private ItemList<string> proc_QuoteList(string expressionList)
		{
			/*
			 * Reset output
			 */
			ghExprs = new ItemList<string>();

			/* If our incoming expression list is empty,
			 * we've got nothing to operate on.
			 */
			if (StringUtils.Oj(expressionList))
			{
				/*
				 * Shortcut. Just return the empty list.
				 */
				return ghExprs;
			}
			else
			{
				/*
				 * Otherwise, walk the expressions to generate the Expressions list
				 */
				ExpressionWalker tokenizer = new ExpressionWalker(Context);
				tokenizer.V((IExecutionContext)this);
				tokenizer.k(expressionList, "/");

				/* Return the generated list.
				 */
				return ghExprs;
			}
		}

		/* 
		 * Creates a bucket
		 */
		private IResultHandler proc_CreateBucket()
		{
			RequireProperty("CreateBucket", "name");
			string argName = Context.Qu("name");

			string authType = proc_GetEnum("authType", new string[] { "sasl", "none" });
			string bucketType = proc_GetEnum("bucketType", new string[] { "couchbase", "memcached" });

			string argQuota = Context.Qu("ramQuotaMB"); // Required, Integer >= 100

			try
			{
				int quota = StringUtils.ns(argQuota, -1);

				// RAMQuotaMB Prop Validation
				if (quota < 100)
				{
					argQuota = null; // Trigger required args exception below.
				}
			}
			catch (Exception)
			{
				argQuota = null; // Trigger required args exception below.
			}

			if (argQuota == null)
			{
				throw new CouchbaseException("Couchbase", "CreateBucket requires RAMQuotaMB to be an integer of at least 100");
			}

			/*
			 * Validate arguments.
			 * 
			 * AuthType is required (sets authType)
			 * BucketType is required (sets bucketType)
			 * Name is required (sets name)
			 * RAMQuotaMB is required, Integer >= 100  (sets ramQuotaMB)
			 * 
			 * + Auth Type sasl-specific
			 * 
			 * SaslPassword (optional, set saslPassword)
			 * 
			 * + AuthType none-specific 
			 * 
			 * ProxyPort (optional, integer between 0 and 65535, set bucketProxyPort)
			 * 
			 * + Optional for all bucket types
			 * 
			 * EvictionPolicy property. (optional, "fullEviction" or "valueOnly")
			 * FlushEnabled property. (optional, "0" or "1")
			 * ParallelDBAndViewCompaction property. (optional, "false" or "true")
			 * ReplicaIndex property. (optional, "0" or "1")
			 * ReplicaNumber property. (optional, "0" to "3")
			 * ThreadsNumber properties. (optional, "2" to "8")
			 * CompressionMode property. (optional, "Off","Passive","Active")
			 * ConflictResolutionType property. (optional, "lww" or "seqno")
			 */
			Settings.Rf("authType", authType);
			Settings.Rf("bucketType", bucketType);
			Settings.Rf("name", argName);
			Settings.Rf("ramQuotaMB", argQuota);


			/* AuthType is a required property enumerating either "sasl" or "none". Must be
			 * passed through validation to proceed through data types that are specific to
			 * either option.
			 */


			if (authType.Equals("sasl"))
			{

				/*
				 * If we're doing SASL, we can also pass on the password.
				 * This option is not specified for AuthType none.
				 * 
				 * Additionally, we must meet the following extra conditions
				 * 	if sasl, cannot specify ProxyPort
				 */
				if (!StringUtils.Oj(Context.Qu("saslPassword")))
				{
					Settings.Rf("saslPassword", Context.Qu("saslPassword"));
				}


				if (!StringUtils.Oj(Context.Qu("ProxyPort")))
				{
					throw new CouchbaseException("Couchbase", "CreateBucket can only accept ProxyPort when AuthType is 'none'");
				}

			}
			else
			{

				/*
				 * If we're doing "none", we may also specify a proxyport...
				 */
				string argProxyPort = Context.Qu("ProxyPort");
				if (!StringUtils.Oj(argProxyPort))
				{
					try
					{
						int proxyPort = StringUtils.ns(argProxyPort, -1);

						// ProxyPort Prop Validation
						if (proxyPort < 0 || proxyPort > 65535)
						{
							argProxyPort = null; // An out of range port is not passed on.
						}
						Settings.Rf("bucketProxyPort", argProxyPort);
					}
					catch (Exception)
					{
						// Parsing errors leave the proxy port unset.
					}
				}

				/*
				 * But if we are doing none, we cannot specify a password.
				 */
				if (!StringUtils.Oj(Context.Qu("saslPassword")))
				{
					throw new CouchbaseException("Couchbase", "CreateBucket can only accept SASLPassword when AuthType is 'sasl'");
				}
			}

			// EvictionPolicy
			if (!StringUtils.Oj(Context.Qu("evictionPolicy")))
			{
				string evictionPolicy = proc_GetEnum("evictionPolicy", new string[] { "fullEviction", "valueOnly" });
				Settings.Rf("evictionPolicy", evictionPolicy);
			}

			// FlushEnabled
			if (!StringUtils.Oj(Context.Qu("flushEnabled")))
			{
				string flushEnabled = proc_GetEnum("flushEnabled", new string[] { "0", "1" });
				Settings.Rf("flushEnabled", flushEnabled);
			}

			// ParallelDBAndViewCompaction
			if (!StringUtils.Oj(Context.Qu("parallelDBAndViewCompaction")))
			{
				string parallelAndViewCompaction = proc_GetEnum("parallelDBAndViewCompaction", new string[] { "false", "true" });
				Settings.Rf("parallelDBAndViewCompaction", parallelAndViewCompaction);
			}

			// ReplicaIndex
			if (!StringUtils.Oj(Context.Qu("replicaIndex")))
			{
				string replicaIndex = proc_GetEnum("replicaIndex", new string[] { "0", "1" });
				Settings.Rf("replicaIndex", replicaIndex);
			}

			// ReplicaNumber
			if (!StringUtils.Oj(Context.Qu("replicaNumber")))
			{
				string replicaNumber = proc_GetEnum("replicaNumber", new string[] { "0", "1", "2", "3" });
				Settings.Rf("replicaNumber", replicaNumber);
			}

			// Threads Number
			if (!StringUtils.Oj(Context.Qu("threadsNumber")))
			{
				string threadsNumber = proc_GetEnum("threadsNumber", new string[] { "2", "3", "4", "5", "6", "7", "8"  });
				Settings.Rf("threadsNumber", threadsNumber);
			}

			// Compression Mode
			if (!StringUtils.Oj(Context.Qu("compressionMode")))
			{
				string compressionMode = proc_GetEnum("compressionMode", new string[] { "Off","Passive","Active" });
				Settings.Rf("compressionMode", compressionMode);
			}

			// Conflict Resolution  
			if (!StringUtils.Oj(Context.Qu("conflictResolutionType")))
			{
				string conflictResolutionType = proc_GetEnum("conflictResolutionType", new string[] { "lww", "seqno" });
				Settings.Rf("conflictResolutionType", conflictResolutionType);
			}


			// Success? Build our sp.
			IResultHandler sp = new CreateBucketCommand();

			return sp;
		}
		
		/*
		 * Creates a scope
		 */
		private IResultHandler proc_CreateScope()
		{
			// Pre-processing, requires collection support
			if(!ServerSupportsCollections)
			{
				throw new CouchbaseException("CreateScope", "This procedure requires Couchbase 7 or later");
			}

			// Validation
			RequireProperty("CreateScope", "bucket");
			RequireProperty("CreateScope", "name");

			// Properties
			proc_AddPropertyString("bucket");
			proc_AddPropertyString("name");

			// Post-processing
			return new CreateScopeCommand();
		}
		
		/*
		 * Create a collection
		 */
		private IResultHandler proc_CreateCollection()
		{
			// Pre-processing, requires collection support
			if(!ServerSupportsCollections)
			{
				throw new CouchbaseException("CreateCollection", "This procedure requires Couchbase 7 or later");
			}
			
			// Validation
			RequireProperty("CreateCollection", "bucket");
			RequireProperty("CreateCollection", "scope");
			RequireProperty("CreateCollection", "name");

			// Properties
			proc_AddPropertyString("bucket");
			proc_AddPropertyString("scope");
			proc_AddPropertyString("name");
			
			// Post-processing
			return new CreateCollectionCommand();
		}

		/*
		 * Deletes a bucket
		 */
		private IResultHandler proc_DeleteBucket()
		{
			RequireProperty("DeleteBucket", "name");

			proc_AddPropertyString("name");

			IResultHandler sp = new DeleteBucketCommand();

			return sp;
		}

		/* 
		 * Deletes a scope
		 */
		private IResultHandler proc_DeleteScope()
		{
			// Pre-processing, requires collection support
			if(!ServerSupportsCollections)
			{
				throw new CouchbaseException("DeleteScope", "This procedure requires Couchbase 7 or later");
			}

			// Validation
			RequireProperty("DeleteScope", "bucket");
			RequireProperty("DeleteScope", "name");

			// Properties
			proc_AddPropertyString("bucket");
			proc_AddPropertyString("name");

			// Post-processing
			return new ScopeDropCommand();
		}
		

		/* 
		 * Deletes a collection
		 */
		private IResultHandler proc_DeleteCollection()
		{
			// Pre-processing, requires collection support
			if(!ServerSupportsCollections)
			{
				throw new CouchbaseException("DeleteCollection", "This procedure requires Couchbase 7 or later");
			}

			// Validation
			RequireProperty("DeleteCollection", "bucket");
			RequireProperty("DeleteCollection", "scope");
			RequireProperty("DeleteCollection", "name");

			// Properties
			proc_AddPropertyString("bucket");
			proc_AddPropertyString("scope");
			proc_AddPropertyString("name");

			// Post-processing
			return new CollectionDropCommand();
		}

		/* Flush a bucket
		 */
		private IResultHandler proc_FlushBucket()
		{
			RequireProperty("FlushBucket", "name");

			proc_AddPropertyString("name");

			IResultHandler sp = new BucketFlushedResult();

			return sp;
		}

		/*
		 * Creates or drops an index by running the generated N1QL statement.
		 */
		private IResultHandler proc_ManageIndices()
		{
			/* Indices are generated by the expression:
			 * 
			 * CREATE [PRIMARY] INDEX index_name ON expressions [WHERE filter]  USING  GSI WITH { 'num_replica':0 }
			 * DROP [INDEX] index_name USING GSI
			 * 
			 * This stored procedure consumes the following parameters:
			 * 	 * Action[REQUIRED] a 'create' or 'drop' action to prepare/run an appropriate query
				 * BucketName[REQURED]
				 * ScopeName, CollectionName[OPTIONAL] must be provided together
				 * Name[REQUIRED IF NOT IsPrimary] the name of this index
				 * IsPrimary [DEFAULT = TRUE] whether or not to consider this a primary index, if true Name is not required
				 * Expressions[REQUIRED IF CREATE AND NOT IsPrimary] expressions
				 * Filters[OPTIONAL] expressions
				 * Nodes[OPTIONAL]
				 * NumReplica[OPTIONAL]
				 * IndexType[DEFAULT = 'GSI'] One of 'GSI,VIEW'
			 */

			// Get our parameter values.
			PathBuilder ghStatement = new PathBuilder();
			string paramBucketName = StringUtils.nI(Context.Qu("BucketName"), null);
			string paramScopeName = StringUtils.nI(Context.Qu("ScopeName"), null);
			string paramCollectionName = StringUtils.nI(Context.Qu("CollectionName"), null);
			string paramName = StringUtils.nI(Context.Qu("Name"), null);

			string paramAction = proc_GetEnum("Action", new string[] { "create", "drop" });

			// Generates 'PRIMARY' when 'true'
			bool paramIsPrimary = StringUtils.nR(Context.Qu("IsPrimary"), true);
				
			int paramNumReplica = StringUtils.ns(Context.Qu("NumReplica"), 0);

			bool paramUseCollections = !(StringUtils.Oj(paramScopeName) && StringUtils.Oj(paramCollectionName));

			if(paramUseCollections && !ServerSupportsCollections)
			{
				throw new CouchbaseException("ManageIndices", "ScopeName and CollectionName require Couchbase 7 or later");
			}

			if(paramUseCollections && (StringUtils.Oj(paramScopeName) || StringUtils.Oj(paramCollectionName)))
			{
				throw new CouchbaseException("ManageIndices", "ScopeName and CollectionName must be provided together");
			}

			ItemList<string> paramExprs = proc_QuoteList(Context.Qu("Expressions"));
			ItemList<string> paramFilters = proc_QuoteList(Context.Qu("Filters"));
			ItemList<string> paramNodes = proc_QuoteList(Context.Qu("Nodes"));

			string paramIndexType = "GSI";

			// If the end-user passed the parameter IndexType with an error, we'll fail at this point.
			if (StringUtils.Oj(Context.Qu("IndexType")) == false)
			{
				paramIndexType = proc_GetEnum("IndexType", new string[] { "GSI", "VIEW" });
			}


			/*
			 * Validation specific to this stored procedure only.
			 * 
			 * Supported 'CREATE' and 'DROP' indices.
			 * IF Create is sent, an expression IS required unless IsPrimary is sent.
			 */



			// BucketName is required.
			if (StringUtils.Oj(paramBucketName))
			{
				throw new CouchbaseException("Couchbase", "ManageIndices requires a BucketName");
			}

			// Name is required if we are not a primary index.
			// If paramIsPrimary evaluates FALSE, we throw an exception.
			if (!paramIsPrimary && StringUtils.Oj(paramName))
			{
				throw new CouchbaseException("Couchbase", "ManageIndices requires a Name when IsPrimary = false");
			}

			// Expressions are required if we are not a primary index, and if we are not performing a drop operation
			if (!paramIsPrimary && paramExprs.Rl() == 0 && paramAction.Equals("create"))
			{
				throw new CouchbaseException("Couchbase", "ManageIndices requires one or more Expressions when Action = 'CREATE' and IsPrimary = false");
			}



			/*
			 * Generate our expression "CREATE [PRIMARY] INDEX index_name ON expressions [WHERE filter] 
			 * USING VIEW/GSI WITH { 'num_replica':0 }; "
			 */

			// This will ultimately be executed as a straight N1QL query.
			string StrBucketName = Quote(paramBucketName)
				+ (paramUseCollections ? "." + Quote(paramScopeName) : "") 
				+ (paramUseCollections ? "." + Quote(paramCollectionName) : "");
			if (paramAction.Equals("drop"))
			{
				ghStatement.Ml("DROP");

				if(paramIsPrimary && StringUtils.Oj(paramName))
				{
					ghStatement.Ml(" PRIMARY INDEX ON ");
					ghStatement.Ml(StrBucketName);
				} else if(StringUtils.Oj(paramCollectionName))
				{
					ghStatement.Ml(" INDEX ");
					ghStatement.Ml(StrBucketName);
					ghStatement.Ml(".");
					ghStatement.Ml(Quote(paramName));
				} else { // a collection path needs the default: namespace.
					ghStatement.Ml(" INDEX default:");
					ghStatement.Ml(StrBucketName);
					ghStatement.Ml(".");
					ghStatement.Ml(Quote(paramName));
				}

				ghStatement.Ml(" USING ").Ml(paramIndexType);
			}
			else if (paramAction.Equals("create"))
			{
				ghStatement.Ml("CREATE");
				if (paramIsPrimary)
				{
					ghStatement.Ml(" PRIMARY");
				}
				ghStatement.Ml(" INDEX");
				if (paramName != null)
				{
					ghStatement.Ml(" ").Ml(Quote(paramName));
				}
				ghStatement.Ml(" ON ");
				ghStatement.Ml(StrBucketName);

				if (!paramIsPrimary)
				{
					// Append expressions.
					bool isFirst = true;
					ghStatement.Ml("(");
					using (ListEnumerator<string> exprs = paramExprs.U())
					{
						while (exprs.MoveNext())
						{
							string i = exprs.Current;
							if (!isFirst)
							{
								ghStatement.Ml(", ");
							}
							isFirst = false;
							ghStatement.Ml(i);
						}
					}
					ghStatement.Ml(")");

					// Append filters, joined with AND.
					isFirst = true;
					using (ListEnumerator<string> filters = paramFilters.U())
					{
						while (filters.MoveNext())
						{
							string i = filters.Current;
							if (isFirst)
							{
								ghStatement.Ml(" WHERE ");
							}
							else
							{
								ghStatement.Ml(" AND ");
							}
							isFirst = false;
							ghStatement.Ml(i);
						}
					}
				}


				ghStatement.Ml(" USING ").Ml(paramIndexType);

				if (!paramIsPrimary && (paramNumReplica > 0 || paramNodes.Rl() > 0))
				{
					ghStatement.Ml(" WITH {");

					/*
					 * If we have at least one option worth quoting, we also have a comma between
					 * option 1 and option 2.
					 * 
					 * IE:
					 * {'num_replica':0}
					 * {'num_replica', 0, 'nodes', [of, things]}
					 */
					bool bHasOpt = false;
					
					// We can specify a replica number to generate with.
					if (paramNumReplica > 0)
					{
						bHasOpt = true;
						ghStatement.Ml("\"num_replica\": " + paramNumReplica);
					}

					// We also can specify node distribution information to generate with.
					if (paramNodes.Rl() > 0)
					{
						if (bHasOpt) // If we already have an option (num_replica), we need a comma here.
						{
							ghStatement.Ml(", ");
						}
						ghStatement.Ml("\"nodes\": [");

						bool isFirst = true;
						using (ListEnumerator<string> nodes = paramNodes.U())
						{
							while (nodes.MoveNext())
							{
								string i = nodes.Current;
								if (!isFirst)
								{
									ghStatement.Ml(", ");
								}
								isFirst = false;
								ghStatement.Ml(StringUtils.nI(StringUtils.RO(i), "\"\""));
							}
						}

						ghStatement.Ml("]");
					}

					/* 
					 * Close option block.
					 */
					ghStatement.Ml("}");
				}
			}

			Settings.Rf("CouchbaseService", "N1QL");
			Settings.Rf("mode", "data");
			Settings.Rf("query", ghStatement.ToString());
			Settings.Rf("pushsuccess", "true");

			/* Data mode, allow the rest of it to be transformed by our client first. */
			TransactionManager.AddTransactionDefaults(Settings);
			
			// Build and return our StoredProc.
			IResultHandler sp = new ResultCollector();

			return sp;
		}
		
		/*
		 * Lists indices available in a bucket.
		 */
		private IResultHandler proc_ListIndices()
		{
			// Due to the nature of this schema, we must switch to data mode.

			Settings.Rf("CouchbaseService", "N1QL");
			Settings.Rf("mode", "data");
			Settings.Rf("query", "SELECT `id`, `datastore_id`, `namespace_id`, IFMISSINGORNULL(`bucket_id`, NULL) AS `bucket_id`, IFMISSINGORNULL(`scope_id`, NULL) AS `scope_id`, `keyspace_id`, IFMISSINGORNULL(`index_key`, []) AS `index_key`, IFMISSING(`condition`, null) AS `condition`, IFMISSINGORNULL(`is_primary`, false) AS `is_primary`, `name`, `state`, `using` FROM system:indexes");

			/* This is very specific for this table, but there's a LOT of nested data we don't want.
				* And some of it we do.
				*/
			Settings.Rf("FlattenObjects", "false");
			Settings.Rf("FlattenArrays", "0");

			TransactionManager.AddTransactionDefaults(Settings);

			IResultHandler sp = new ResultCollector();

			return sp;
		}
		
		/*
		 * Adds a document
		 */
		private IResultHandler proc_AddDocument()
		{
			RequireProperty("AddDocument", "BucketName");
			string bucket = StringUtils.nI(Context.Qu("BucketName"), null);
			string sourceTable = Context.Qu("SourceTable");
			string propertyId = Context.Qu("ID");
			string propertyDoc = Context.Qu("Document");

			// Either, not both.
			bool argTest1 = !StringUtils.Oj(propertyId);
			bool argTest2 = !StringUtils.Oj(sourceTable);

			/* Argument Validation */
			if (!argTest1 && !argTest2)
			{
				throw new CouchbaseException("Couchbase", "Either a SourceTable or ID and Document must be provided");
			}

			// NAND.
			if (argTest1 && argTest2) {
			    throw new CouchbaseException("Couchbase", "Either a SourceTable or ID and Document must be provided, not both");
			}

			/*
			 * The UPSERT expression uses a "values" clause, filled either from the
			 * user-provided literal values or from the rows of the source table.
			 */
			PathBuilder ghQuery = new PathBuilder();
			ghQuery.Ml("UPSERT INTO ");
			ghQuery.Ml(Quote(bucket));

			ghQuery.Ml("(KEY, VALUE) VALUES ");

			/* Use the user-provided literal values, or the specified document rows.
			 */
			if (argTest1) {
			    ghQuery.Ml("(");
					StringUtils.z(propertyId, true, ghQuery);
			    ghQuery.Ml(", ");
			    ghQuery.Ml(StringUtils.nI(propertyDoc, "{}"));
			    ghQuery.Ml(")");
			} else {

					// Source table is only valid if it is TEMP.
					if(EvdeFen.Sql.SqlUtilities.IsTempTable(sourceTable) == false)
					{
						throw new CouchbaseException("Couchbase", "Source must be a #TEMP table");
					}

					// Attempt to load the temp table from the connection.
					ResultTarget session = ((DataSession)(object)Connection).Eu();
					EvdeFen.Sql.SqlTable table = new EvdeFen.Sql.SqlTable(sourceTable);
					IRowSource rows;

					try
					{
						rows = session.B(table);
					}
					catch (CouchbaseException couchbaseEx)
					{
						throw couchbaseEx;
					}
					catch (System.Exception ex)
					{
						throw new CouchbaseException("Couchbase", StringUtils.mp(ex), ex);
					}

					// Verify the #TEMP table has a Document and ID column by name only.
					int idxId = rows.EM("ID");
					int idxDoc = rows.EM("Document");

					if (idxId == -1)
					{
						throw new CouchbaseException("Couchbase", "SourceTable must contain a column called ID");
					}

					if (idxDoc == -1)
					{
						throw new CouchbaseException("Couchbase", "SourceTable must contain a column called Document");
					}



					// Foreach row in this temp table, append its row to our ghQuery in the insert.
					bool isFirst = true;

					while (rows.xK())
					{
					    // Insert row separator.
					    if (isFirst) {
					        isFirst = false;
					    } else
					    {
					        ghQuery.Ml(", ");
					    }

					    string rowId = rows.EG(idxId);

					    // If the document contents are empty, an empty document is inserted instead.
					    string rowDoc = rows.EG(idxDoc);

						/* Sanity check. We may not insert an empty ID.
						 */
					    if (StringUtils.Oj(rowId))
					    {
							throw new CouchbaseException("Couchbase", "SourceTable may not contain NULL ID values");
					    }

					    ghQuery.Ml("(");
						StringUtils.z(rowId, true, ghQuery);
					    ghQuery.Ml(", ");
					    ghQuery.Ml(StringUtils.nI(rowDoc, "{}"));
					    ghQuery.Ml(")");
					}

					// Clean up.
					try
					{
						session.i(table);
					}
					catch (System.Exception)
					{
						// Unable to cleanup temp table, ignore.
					}
			}

			ghQuery.Ml(" RETURNING META().id;");

			Settings.Rf("CouchbaseService", "N1QL");
			Settings.Rf("mode", "data");
			Settings.Rf("query", ghQuery.ToString());

			/* Data mode, allow the rest of it to be transformed by our client first. */
			TransactionManager.AddTransactionDefaults(Settings);

			// Successfully generated, return.
			IResultHandler sp = new ResultCollector();

			return sp;
		}
		
		/// <summary>
		/// Executes the specified stored procedure.
		/// </summary>
		public void ExecuteProcedure(QueryConnection command)
		{
			// Setup
			Initialize(command);

			IResultHandler sp;

			/* Operation Name is always required.
			 * 
			 * We prepare the general query based on that operation, then execute.
			 */
			string activeOp = command.Qu("operationname").ToLower();

			if (activeOp.Equals("createbucket"))
			{
				this.a("CreateBucket", ExecutionMode.e);
				sp = proc_CreateBucket();
			}
			else if(activeOp.Equals("createscope"))
			{
				this.a("CreateScope", ExecutionMode.e);
				sp = proc_CreateScope();
			}
			else if(activeOp.Equals("createcollection"))
			{
				this.a("CreateCollection", ExecutionMode.e);
				sp = proc_CreateCollection();
			}
			else if (activeOp.Equals("deletebucket"))
			{
				this.a("DeleteBucket", ExecutionMode.e);
				sp = proc_DeleteBucket();
			}
			else if(activeOp.Equals("deletescope"))
			{
				this.a("DeleteScope", ExecutionMode.e);
				sp = proc_DeleteScope();
			}
			else if(activeOp.Equals("deletecollection"))
			{
				this.a("DeleteCollection", ExecutionMode.e);
				sp = proc_DeleteCollection();
			}
			else if(activeOp.Equals("flushbucket"))
			{
				this.a("FlushBucket", ExecutionMode.l);
				sp = proc_FlushBucket();
			}
			else if(activeOp.Equals("manageindices"))
			{
				this.a("ManageIndices", ExecutionMode.e);
				sp = proc_ManageIndices();
			}
			else if(activeOp.Equals("listindices"))
			{
				sp = proc_ListIndices();
			}
			else if(activeOp.Equals("adddocument"))
			{
				this.a("AddDocument", ExecutionMode.q);
				sp = proc_AddDocument();
			}
			else
			{
				throw new CouchbaseException("Couchbase", "Operation " + activeOp + " is not supported");
			}

			if(activeOp.Equals("adddocument")) {
				QueryOptions[] ghResults = command.Tv(sp, Settings);
				command.TQ("RowsAffected", "" + ghResults.Length);
				command.Qz();
			}else{
				/* Send the results back. */
				command.Tu(sp, Settings);
			}
		}
	}
}

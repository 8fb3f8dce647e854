namespace System.Data.CData.ActiveDirectory
{
	using global::EvdeFen.Sql;
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Data;
	using StatementType = System.Data.StatementType;
	using ConflictOption = System.Data.ConflictOption;

	/// <summary><para>Automatically generates single-table commands is used to reconcile changes made to a <c>System.Data.DataSet</c> with the associated ActiveDirectory database.</para></summary>
    public class ActiveDirectoryCommandBuilder : System.Data.Common.DbCommandBuilder {
		/// <summary>Gets or sets a <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataAdapter</c> object for which Transact-SQL statements are automatically generated.</summary>
        public new ActiveDirectoryDataAdapter DataAdapter {
            get { return (ActiveDirectoryDataAdapter)base.DataAdapter; }
            set { base.DataAdapter = (System.Data.Common.DbDataAdapter)value; }
        }

        /// <summary>Creates a new instance of the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommandBuilder</c> class.</summary>
        public ActiveDirectoryCommandBuilder() : base() {
			// The quote characters come from provider configuration, with [ and ] as defaults.
			this.QuotePrefix = ActiveDirectoryProvider.Settings.ProviderConfiguration.OptionBuilder.GetConfigAsString(DbOptions.IdentifierOpenQuote, "[");
			this.QuoteSuffix = ActiveDirectoryProvider.Settings.ProviderConfiguration.OptionBuilder.GetConfigAsString(DbOptions.IdentifierCloseQuote, "]");
		}

		/// <summary>Creates a new instance of the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommandBuilder</c> class.</summary>
		/// <param name="dataAdapter">The <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataAdapter</c>.</param>
        public ActiveDirectoryCommandBuilder(ActiveDirectoryDataAdapter dataAdapter) : this() {
			DataAdapter = dataAdapter;
        }

		/// <summary>Retrieves parameter information from the stored procedure specified in the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> and populates the Parameters collection of the specified <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object.</summary>
		/// <param name="command">The <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> referencing the stored procedure from which the parameter information is to be derived. The derived parameters are added to the Parameters collection of the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c>.</param>
		/// <exception cref="T:System.Data.CData.ActiveDirectory.ActiveDirectoryException">The command text is not a valid stored procedure name.</exception>
        public static void DeriveParameters(ActiveDirectoryCommand command) {
			if (command == null)
				throw ActiveDirectoryProvider.Settings.ProviderErrors.WrapException(new ArgumentNullException("command"));

			try {
				command.FillDeriveParameters();
			} catch (System.OutOfMemoryException) {
				// Non-short-circuit & is used here, so a null Connection would still be
				// dereferenced.
				if (command != null & command.Connection != null & command.Connection.State == System.Data.ConnectionState.Open) {
					command.Connection.Close();
				}
				// On these errors the method returns without rethrowing, and the parameters may be
				// only partly filled.
				return;
			} catch (System.StackOverflowException) {
				if (command != null & command.Connection != null & command.Connection.State == System.Data.ConnectionState.Open) {
					command.Connection.Close();
				}
				return;
			}
        }

		/// <summary>Applies no provider-specific parameter information.</summary>
		/// <param name="parameter">The parameter to which the information would be applied.</param>
		/// <param name="dataRow">The schema row for the parameter's column.</param>
		/// <param name="statementType">The type of command being generated.</param>
		/// <param name="whereClause"><c>true</c> if the parameter is part of the WHERE clause.</param>
		protected override void ApplyParameterInfo(DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
		}

		/// <summary><c>ConflictOption</c> is not applicable. Always returns <c>OverwriteChanges</c>.</summary>
		public override ConflictOption ConflictOption {
			get {
				return ConflictOption.OverwriteChanges;
			}
		}

		/// <summary>Gets the automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform insertions on the database.</summary>
		/// <returns>The automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform insertions.</returns>
        public new ActiveDirectoryCommand GetInsertCommand() {
			return (ActiveDirectoryCommand)base.GetInsertCommand();
        }

		/// <summary>Gets the automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform insertions on the database.</summary>
		/// <param name="useColumnsForParameterNames">If <c>true</c>, generate parameter names matching column names, if possible. If <c>false</c>, generate <c>@p1</c>, <c>@p2</c>, and so on.</param>
		/// <returns>The automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform insertions.</returns>
		public new ActiveDirectoryCommand GetInsertCommand(bool useColumnsForParameterNames) {
			return (ActiveDirectoryCommand)base.GetInsertCommand(useColumnsForParameterNames);
		}

		/// <summary>Gets the automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform updates on the database.</summary>
		/// <returns>The automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform updates.</returns>
		public new ActiveDirectoryCommand GetUpdateCommand() {
			return (ActiveDirectoryCommand)base.GetUpdateCommand();
		}

		/// <summary>Gets the automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform updates on the database.</summary>
		/// <param name="useColumnsForParameterNames">If <c>true</c>, generate parameter names matching column names, if possible. If <c>false</c>, generate <c>@p1</c>, <c>@p2</c>, and so on.</param>
		/// <returns>The automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform updates.</returns>
		public new ActiveDirectoryCommand GetUpdateCommand(bool useColumnsForParameterNames) {
			return (ActiveDirectoryCommand)base.GetUpdateCommand(useColumnsForParameterNames);
		}

		/// <summary>Gets the automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform deletions on the database.</summary>
		/// <returns>The automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform deletions.</returns>
		public new ActiveDirectoryCommand GetDeleteCommand() {
			return (ActiveDirectoryCommand)base.GetDeleteCommand();
		}

		/// <summary>Gets the automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform deletions on the database.</summary>
		/// <param name="useColumnsForParameterNames">If <c>true</c>, generate parameter names matching column names, if possible. If <c>false</c>, generate <c>@p1</c>, <c>@p2</c>, and so on.</param>
		/// <returns>The automatically generated <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object required to perform deletions.</returns>
		public new ActiveDirectoryCommand GetDeleteCommand(bool useColumnsForParameterNames) {
			return (ActiveDirectoryCommand)base.GetDeleteCommand(useColumnsForParameterNames);
		}

		/// <summary>Registers the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> as the UpdatingRowEventArgs event handler for a <c>DataAdapter</c>.</summary>
		/// <param name="adapter"><c>DataAdapter</c> to register for <c>RowUpdating</c> event.</param>
		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
			// The base calls this with the current adapter when detaching and with a new adapter
			// when attaching, so equality here means unsubscribe.
			if (adapter == base.DataAdapter) {
				((ActiveDirectoryDataAdapter)adapter).RowUpdating -= new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
			} else {
				((ActiveDirectoryDataAdapter)adapter).RowUpdating += new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
			}
		}

		/// <summary>Represents the method that handles the <c>RowUpdatingHandler</c>.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <c>RowUpdatingEventArgs</c> that contains the event data.</param>
		private void OnRowUpdatingHandler(object sender, System.Data.Common.RowUpdatingEventArgs e) {
			RowUpdatingHandler(e);
		}

		/// <summary>Appends the prefix and suffix onto an unquoted identifier.</summary>
		/// <param name="unquoted">Unquoted <c>System.String</c>.</param>
		/// <returns>Quoted <c>System.String</c>.</returns>
        public override string QuoteIdentifier(string unquoted) {
			// The backslash is escaped first; otherwise the backslashes added for the brackets
			// would be doubled. For example, a[b becomes [a\[b].
			unquoted = unquoted.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
			return this.QuotePrefix + unquoted + this.QuoteSuffix;
        }

		/// <summary>Removes the prefix and suffix from a quoted identifier. If the identifier is null or empty, it is returned unchanged.</summary>
		/// <param name="quoted">Quoted <c>System.String</c></param>
		/// <returns>Unquoted <c>System.String</c></returns>
        public override string UnquoteIdentifier(string quoted) {
			// Only a string starting with [ is unquoted, whatever QuotePrefix is configured to;
			// other input is returned unchanged.
			if (string.IsNullOrEmpty(quoted) || quoted[0] != '[') {
				return quoted;
			}

			// The last character is assumed to be the closing quote and is dropped without being
			// checked.
			quoted = quoted.Substring(1, quoted.Length - 2);
			// The escapes are undone in reverse order, with \\ handled last, so the result matches
			// what QuoteIdentifier escaped.
			quoted = quoted.Replace("\\[", "[").Replace("\\]", "]").Replace("\\\\", "\\");
			return quoted;
        }

		/// <summary>Returns the name of the specified parameter in the format of @p#.</summary>
		/// <param name="ordinal">The number to be included as part of the parameter's name..</param>
		/// <returns>The name of the parameter with the specified number appended as part of the parameter name.</returns>
		protected override string GetParameterName(int ordinal) {
			return "@p" + ordinal;
		}

		/// <summary>Returns the name of the specified parameter in the format of @parameterName.</summary>
		/// <param name="name">The name of the parameter.</param>
		/// <returns>The name of the parameter with <c>@</c> appended.</returns>
        protected override string GetParameterName(string name) {
            return "@" + name;
        }

		/// <summary>Returns the placeholder for the parameter in the associated SQL statement.</summary>
		/// <param name="ordinal">The number to be included as part of the parameter's name.</param>
		/// <returns>The name of the parameter with the specified number appended as part of the parameter name.</returns>
		protected override string GetParameterPlaceholder(int ordinal) {
			return GetParameterName(ordinal);
		}

		/// <summary>Returns the schema table describing the columns of the result of the specified command.</summary>
		/// <param name="srcCommand">The command whose result schema is read.</param>
		/// <returns>A <c>DataTable</c> describing the result columns.</returns>
		protected override DataTable GetSchemaTable(DbCommand srcCommand) {
			// Only schema and key information is requested, so the command's rows are not fetched.
			IDataReader dataReader = srcCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
			try {
				return dataReader.GetSchemaTable();
			} finally {
				// The reader is closed even if reading the schema throws.
				dataReader.Close();
			}
		}
    }
}

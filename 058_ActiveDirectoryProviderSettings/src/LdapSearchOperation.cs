/*
 * Runs an LDAP search through the ConnectionStringBuilder kept in base-class state. It connects
 * and binds, then passes the dn, scope, sort attributes, time limit, page size, returnValues and
 * limitAttributes inputs to the connection and issues the filter through XB. When deferPush is set
 * after the first push, it repeats the search once per RangeFetchState taken from rangeStates.
 * Pending results are flushed and checked before Unbind.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class LdapSearchOperation : LdapCommandBase, ICommand
	{
		public string GetDescriptor()
		{
			return "";
		}

		public void Execute(ICommandContext context)
		{
			// czh, connection and operationName are assigned before Connect and Bind are called.
			czh = context;
			connection = new ConnectionStringBuilder(this);
			operationName = "search";
			Connect(operationName);
			Bind();
			if (!StringUtilities.og(context.rK("dn")))
			{
				connection.T(context.rK("dn"));
			}
			if (!StringUtilities.og(context.xu().Ew("DN")))
			{
				context.Qn("dn", "");
			}
			// Scope is compared after ToLower, so the match ignores case. "singlelevel" maps to 1,
			// "wholesubtree" to 2, and anything else, including the BASEOBJECT value given to UH,
			// maps to 0.
			string scope = StringUtilities.UH(context.rK("scope"), "BASEOBJECT").ToLower();
			if (scope.Equals("singlelevel"))
			{
				connection.XX(1);
			}
			else if (scope.Equals("wholesubtree"))
			{
				connection.XX(2);
			}
			else
			{
				connection.XX(0);
			}
			int timeLimit;
			int pageSize;
			string sortAttributes;
			string filter;
			// The two arrays are paired by index, so their lengths must match. Example:
			// pushDataFormatCol [Mail, cn] with pushDataFormat [a, b] gives P the pairs (mail, a)
			// and (cn, b); the column names are lower-cased and the formats are not.
			if (context.rB("pushDataFormat") > 0)
			{
				if (context.rB("pushDataFormat") != context.rB("pushDataFormatCol"))
				{
					throw LdapErrorMessages.CreateException("LDAP Search Entries Exception", "pushDataFormat and pushDataFormatCol must be the same length.", System.Array.Empty<object>());
				}
				pushFormats = new JsonObject();
				for (int i = 0; i < context.rB("pushDataFormat"); i++)
				{
					pushFormats.P(context.QK("pushDataFormatCol", i).ToLower(), context.QK("pushDataFormat", i));
				}
			}
			if (context.rB("encodingType") > 0)
			{
				if (context.rB("encodingType") != context.rB("encodingCol"))
				{
					throw LdapErrorMessages.CreateException("LDAP Search Entries Exception", "encodingType and encodingCol must be the same length.", System.Array.Empty<object>());
				}
				base64Attributes = new JsonObject();
				for (int i = 0; i < context.rB("encodingType"); i++)
				{
					base64Attributes.P(context.QK("encodingCol", i).ToLower(), context.QK("encodingType", i));
				}
			}
			// UN gets 0 as its second argument for timeLimit and sizeLimit, and 250 for pagesize.
			// The pagesize key is read all in lower case, unlike timeLimit and sizeLimit.
			timeLimit = StringUtilities.UN(context.rK("timeLimit"), 0);
			pageSize = StringUtilities.UN(context.rK("pagesize"), 250);
			this.sizeLimit = StringUtilities.UN(context.rK("sizeLimit"), 0);
			sortAttributes = StringUtilities.UH(context.rK("sortAttributes"), "");
			filter = StringUtilities.UH(context.rK("filter"), "objectClass=*");
			connection.XM(sortAttributes);
			connection.Xj(timeLimit);
			connection.N(pageSize);
			connection.Xd(StringUtilities.Uo(context.rK("returnValues"), true));
			Log("LDAP Search: LimitAttributes: ", 3, true, false, true);
			for (int i = 0; i < context.rB("limitAttributes"); i++)
			{
				connection.d(context.QK("limitAttributes", i));
				Log(context.QK("limitAttributes", i) + "\t", 3, false, false, false);
			}
			Log("", 3, true, false, false);
			Log("LDAP Search: Filter=\'" + filter + "\' Sort=\'" + sortAttributes + "\' PageSize=\'" + pageSize + "\' SearchSize=\'" + this.sizeLimit + "\' TimeLimit=\'" + timeLimit, 3, true, false, true);
			connection.XB(filter);
			this.PushPendingResult();
			// isRangeFetch is set before the loop. Each pass takes the last state in rangeStates,
			// calls Advance, and issues a new search against its EntryDn, with ToRangeAttribute as
			// the attribute and the same filter. The loop continues while pE returns more than
			// zero.
			if (deferPush)
			{
				isRangeFetch = true;
				while (rangeStates.pE() > 0)
				{
					RangeFetchState state = rangeStates.oJ(rangeStates.pE() - 1);
					state.Advance();
					connection.T(state.EntryDn);
					connection.N();
					connection.d(state.ToRangeAttribute());
					connection.XB(filter);
				}
			}
			FlushPendingResults();
			CheckResult();
			// This method sets succeeded to true only here, and only when q() returns 0 after
			// CheckResult.
			if (connection.q() == 0)
			{
				succeeded = true;
			}
			Unbind();
		}

		internal ScratchBuffer ResultBuffer = new ScratchBuffer();
	}
}

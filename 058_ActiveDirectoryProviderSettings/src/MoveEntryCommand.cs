/*
 * Moves an entry under a new parent. DN and NewParentDN are required; the connection is bound, T
 * gets the entry and Xh the new parent, and CheckResult throws on any error it detects. Unlike the
 * delete and rename commands, resultcode, result and modified are reported whatever the result
 * code.
 */
using System;

namespace ActiveDirectoryProvider.Settings
{
	internal class MoveEntryCommand : LdapCommandBase, ICommand
	{
		public string GetCommandTag()
		{
			return "";
		}

		public void Execute(ICommandContext context)
		{
			czh = context;

			if (StringUtilities.og(context.rK("DN")))
			{
				throw LdapErrorMessages.CreateException("Move DN Exception", "Property ' {0} ' must be specified in the input.", new object[]
				{
					"DN"
				});
			}
			if (StringUtilities.og(context.rK("NewParentDN")))
			{
				throw LdapErrorMessages.CreateException("Move DN Exception", "Property ' {0} ' must be specified in the input.", new object[]
				{
					"NewParentDN"
				});
			}

			connection = new ConnectionStringBuilder(this);

			operationName = "movetodn";

			Connect(operationName);
			Bind();

			connection.T(context.rK("DN"));
			connection.Xh(context.rK("NewParentDN"));

			CheckResult();

			if (connection.q() == 0)
			{
				succeeded = true;
			}

			context.Qn("resultcode", string.Concat(connection.q()));
			context.Qn("result", connection.R());
			context.Qn("modified", succeeded.ToString() ?? "");

			Unbind();

			// On failure, the message reads resultcode and result back from the row just written,
			// through xu().Ew.
			context.QD("The movement was " + ((succeeded) ? "successful" : ("unsuccessful with code " + context.xu().Ew("resultcode") + ": " + context.xu().Ew("result"))) + ".");
		}
	}
}

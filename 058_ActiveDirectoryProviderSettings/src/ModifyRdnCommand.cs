/*
 * Renames an entry. It checks the DN and NewRDN inputs, connects and binds, then passes the dn and
 * the new RDN to the connection through T and Xf. When the result code is 0, it reports
 * @affectedrows, dn, resultcode, result and modified, followed by a success message. Errors found
 * by CheckResult are thrown.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class ModifyRdnCommand : LdapCommandBase, ICommand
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
				throw LdapErrorMessages.CreateException("Modify DN Exception", "Property ' {0} ' must be specified in the input.", new object[]
				{
					"DN"
				});
			}
			if (StringUtilities.og(context.rK("NewRDN")))
			{
				throw LdapErrorMessages.CreateException("Modify DN Exception", "Property ' {0} ' must be specified in the input.", new object[]
				{
					"NewRDN"
				});
			}

			connection = (new ConnectionStringBuilder(this));

			operationName = "modifyrdn";

			Connect(operationName);
			Bind();

			connection.T(context.rK("dn"));
			connection.Xf(context.rK("newRDN"));

			CheckResult();

			if (connection.q() == 0)
			{
				succeeded = true;
				context.Qn("@affectedrows", string.Concat(1));
				context.xE();
				context.Qn("dn", context.rK("dn"));
				context.Qn("resultcode", string.Concat(connection.q()));
				context.Qn("result", connection.R());
				// The flag is reported under modified, not under success as in the delete and
				// modify commands.
				context.Qn("modified", succeeded.ToString() ?? "");
			}

			Unbind();

			if (succeeded)
			{
				context.QD("The modification was successful.");
			}
		}
	}
	}

/*
 * Deletes the entry named by the dn input. It checks dn, connects, binds, sets the target with T
 * and calls oF. Rows and the success message are produced only when the result code is 0; any
 * failure that CheckResult detects is thrown instead.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class DeleteEntryCommand : LdapCommandBase, ICommand
	{
		public string GetCommandTag()
		{
			return "";
		}

		public void Execute(ICommandContext context)
		{
			czh = context;

			if (StringUtilities.og(context.rK("dn")))
			{
				throw LdapErrorMessages.CreateException("Delete Entry Exception", "Property ' {0} ' must be specified in the input.", new object[]
				{
					"DN"
				});
			}

			connection = new ConnectionStringBuilder(this);

			operationName = "delete";

			Connect(operationName);

			Bind();
			connection.T(context.rK("dn"));
			connection.oF();

			CheckResult();

			if (connection.q() == 0)
			{
				succeeded = true;
				// @affectedrows is emitted first and kept apart from the dn/result fields by an xE
				// call, the same call PushResults makes after each entry.
				context.Qn("@affectedrows", string.Concat(1));
				context.xE();
				context.Qn("dn", context.rK("dn"));
				context.Qn("resultcode", string.Concat(connection.q()));
				context.Qn("result", connection.R());
				context.Qn("success", succeeded.ToString() ?? "");
			}

			Unbind();

			if (succeeded)
			{
				context.QD("Entry deleted successfully.");
			}
		}
	}
}

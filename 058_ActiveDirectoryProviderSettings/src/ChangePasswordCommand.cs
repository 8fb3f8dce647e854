/*
 * Changes a user's password in one modify request. After binding as the user, it stages removal of
 * the old value and addition of the new one on the chosen attribute, which is unicodePwd unless
 * passwordAttribute overrides it. The outcome comes from the connection's result code and is
 * reported as resultcode, result and success, followed by a status message.
 */
using System;
using System.Text;

namespace ActiveDirectoryProvider.Settings
{
	internal class ChangePasswordCommand : LdapCommandBase, ICommand
	{
		public string GetCommandTag()
		{
			return "";
		}

		public void Execute(ICommandContext context)
		{
			czh = context;

			string passwordAttribute = "unicodePwd";

			if (StringUtilities.og(context.rK("newpassword")))
			{
				throw LdapErrorMessages.CreateException("Change Password Exception", "Property ' {0} ' must be specified in the input.", new object[]
				{
					"NewPassword"
				});
			}

			if (!StringUtilities.og(context.rK("passwordAttribute")))
			{
				passwordAttribute = context.rK("passwordAttribute");
			}

			connection = new ConnectionStringBuilder(this);

			operationName = "changepassword";

			Connect(operationName);

			Bind();

			string newPassword = null;
			string oldPassword = null;
			byte[] employeeType = null;
			byte[] employeeId = null;

			// Active Directory expects unicodePwd wrapped in double quotes and encoded as UTF-16LE
			// (Encoding.Unicode). For example, pw becomes "pw", 4 characters and 8 bytes. Other
			// attributes are converted with StringUtilities.ew instead.
			if (SubstringUtil.d(passwordAttribute, "unicodePwd"))
			{
				newPassword = "\"" + context.rK("newpassword") + "\"";
				oldPassword = "\"" + context.rK("password") + "\"";

				try
				{
					employeeType = Encoding.Unicode.GetBytes(newPassword);
					employeeId = Encoding.Unicode.GetBytes(oldPassword);
				}
				catch (Exception)
				{
					throw LdapErrorMessages.CreateException("Change Password Exception", "The password text can't be encoded to UTF-16LE bytes.");
				}
			}
			else
			{
				newPassword = context.rK("newpassword");
				oldPassword = context.rK("password");
				employeeType = StringUtilities.ew(newPassword);
				employeeId = StringUtilities.ew(oldPassword);
			}

			// employeeId holds the old password bytes and employeeType the new ones. Index 0 pairs
			// the old value with op 1 and index 1 pairs the new value with op 0, which are the
			// DELETE and ADD codes ModifyEntryCommand derives from its op names.
			connection.d(passwordAttribute);
			connection.l(0, employeeId);
			connection.k(0, 1);

			connection.d(passwordAttribute);
			connection.l(1, employeeType);
			connection.k(1, 0);

			connection.oP();

			CheckResult();

			if (connection.q() == 0)
			{
				succeeded = true;
			}

			context.Qn("resultcode", string.Concat(connection.q()));
			context.Qn("result", connection.R());
			context.Qn("success", succeeded.ToString() ?? "");

			Unbind();

			context.QD(succeeded ? "Password modified successfully." : ("Error " + connection.q() + ": " + connection.R()));
		}
	}
	}

/*
 * Authenticates a user by binding with their DN and the given password, then reports dn,
 * resultcode, result and success. When the identity is given as AuthUID, BindAsUser first runs a
 * uid search on the same connection. Because operationName is authenticate, HandleSearchEntry
 * stores the matched DN in foundUserDn, and the later Connect binds with that DN in place of
 * authdn. Execute never sets succeeded itself; it comes from the result events that
 * LdapCommandBase routes through SetResultStatus.
 */
using System.Text;

namespace ActiveDirectoryProvider.Settings
{
	internal class AuthenticateCommand : LdapCommandBase, ICommand
	{
		public string GetCommandTag()
		{
			return "";
		}

		public void Execute(ICommandContext context)
		{
			// czh must be set before Connect, because Connect, Log and the result handlers in
			// LdapCommandBase all go through it.
			czh = context;

			connection = new ConnectionStringBuilder(this);

			operationName = "authenticate";

			string authDN = StringUtilities.UH(context.rK("authdn"), "");

			string authUID = StringUtilities.UH(context.rK("authuid"), "");

			// Every input check throws before any connection is opened, so a rejected request
			// leaves no session to close.
			if (StringUtilities.og(context.rK("password")))
			{
				throw LdapErrorMessages.CreateException("Authenticate Exception", "A password must be provided.");
			}

			if (!StringUtilities.og(authUID) || !StringUtilities.og(authDN) || !StringUtilities.og(context.rK("password")))
			{

				if (StringUtilities.og(authUID) && StringUtilities.og(authDN))
				{
					throw LdapErrorMessages.CreateException("Authenticate Exception", "Either AuthUID or AuthDN must be specified.");
				}

				if (!StringUtilities.og(authUID) && !StringUtilities.og(authDN))
				{
					throw LdapErrorMessages.CreateException("Authenticate Exception", "Either AuthUID or AuthDN must be specified.");
				}

				if (!StringUtilities.og(authUID) && StringUtilities.og(context.rK("userbasedn")))
				{
					throw LdapErrorMessages.CreateException("Authenticate Exception", "You must provide UserBaseDN when providing AuthUID.");
				}

				if (!StringUtilities.og(authUID) && StringUtilities.og(authDN))
				{
					BindAsUser(context, authUID);
				}
			}

			Connect(operationName);

			Bind();

			context.Qn("dn", connection.j());
			context.Qn("resultcode", string.Concat(connection.q()));
			context.Qn("result", connection.R());
			// bool.ToString gives True or False, upper-cased here to TRUE or FALSE, while the
			// other commands emit True or False.
			context.Qn("success", ((succeeded.ToString() ?? "").ToUpper() ?? ""));

			Unbind();

			context.QD("The authentication for " + authDN + " was " + ((succeeded) ? "successful" : "unsuccessful") + ".");
		}

		/// <summary>
		/// Relies on operationName, so Execute must set it first. Throws Could not find user when
		/// the og check on foundUserDn holds after the search. Otherwise it ends this session with
		/// oj, so Execute can Connect again on the same object.
		/// </summary>
		public void BindAsUser(ICommandContext context, string userID)
		{
			Connect(operationName);
			connection.T("");
			connection.C("");

			Bind();
			connection.XX(2);
			connection.XB("uid=" + EscapeFilterValue(userID));

			if (StringUtilities.og(foundUserDn))
			{
				throw LdapErrorMessages.CreateException("Authenticate Exception", "Could not find user {0}.", new object[]
				{
					userID
				});
			}
			connection.oj();
		}

		/// <summary>
		/// Writes a backslash and two hex digits in place of each backslash, *, (, ) and NUL, so
		/// these characters are taken literally inside the uid filter; a*b(c) becomes a\2ab\28c\29.
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				switch (c)
				{
					case '\\': sb.Append("\\5c"); break;
					case '*': sb.Append("\\2a"); break;
					case '(': sb.Append("\\28"); break;
					case ')': sb.Append("\\29"); break;
					case '\0': sb.Append("\\00"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}
	}
}

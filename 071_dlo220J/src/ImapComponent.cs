/*
 * Routes one IMAP request to an ImapOperations call picked by the name that d.hv returns for
 * "operation", after Mi has been given the request. One client is built from the request up front,
 * and o(true) is applied to it when Lg returns true for request.Ba("isgmailspecial"). Flag, label,
 * move and mailbox-creation operations pass through J first, so a refused permission throws before
 * the client is used. Connect and disconnect write a Status value and then call BX; when no name
 * matches, the method returns having done nothing.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dlo220J
{
	internal class ImapComponent : MailTableBase, IMailOperation
	{
		public string Sz()
		{
			return null;
		}

		public void Sh(OperationContext request)
		{
			Mi(request);
			ImapOperations client = new ImapOperations(request);
			if (TextHelpers.Lg(request.Ba("isgmailspecial"), false))
			{
				client.o(true);
			}
			string operation = d.hv("operation");
			if (TextHelpers.Lr(operation, "imapGetPart"))
			{
				client.It();
				return;
			}
			if (TextHelpers.Lr(operation, "connect"))
			{
				client.I();
				request.FS("Status", "Successfully connected.");
				request.BX();
				return;
			}
			if (TextHelpers.Lr(operation, "imapDisconnect"))
			{
				string status = client.x();
				request.FS("Status", status);
				request.BX();
				return;
			}
			if (TextHelpers.Lr(operation, "imapSetFlags"))
			{
				J(AllowedOperations.J);
				// Only "add", "replace" and "remove" lead to a call; any other operationtype
				// returns with nothing done.
				string operationType = request.Ba("operationtype").ToLower();
				if (operationType.ToLower().Equals("add"))
				{
					client.r();
				}
				else if (operationType.ToLower().Equals("replace"))
				{
					client.C();
				}
				else if (operationType.ToLower().Equals("remove"))
				{
					client.IP();
				}
				return;
			}
			if (TextHelpers.Lr(operation, "imapSetLabels"))
			{
				J(AllowedOperations.J);
				string operationType = request.Ba("operationtype").ToLower();
				if (operationType.ToLower().Equals("add"))
				{
					client.u();
				}
				else if (operationType.ToLower().Equals("replace"))
				{
					client.l();
				}
				else if (operationType.ToLower().Equals("remove"))
				{
					client.o();
				}
				return;
			}
			if (TextHelpers.Lr(operation, "imapMoveEmails"))
			{
				J(AllowedOperations.J);
				client.In();
				return;
			}
			if (TextHelpers.Lr(operation, "imapCreateMailbox"))
			{
				J(AllowedOperations.K);
				client.f();
				return;
			}
			if (TextHelpers.Lr(operation, "imapGetMailboxInfo"))
			{
				client.Ie();
				return;
			}
			if (TextHelpers.Lr(operation, "imapListMailboxes"))
			{
				client.Ix();
				return;
			}
			if (TextHelpers.Lr(operation, "imapRenameMailbox"))
			{
				client.Iv();
				return;
			}
			if (TextHelpers.Lr(operation, "imapDeleteMailbox"))
			{
				client.s();
				return;
			}
			if (TextHelpers.Lr(operation, "imapSearch"))
			{
				client.Iw();
				return;
			}
			if (TextHelpers.Lr(operation, "imapPut"))
			{
				client.Ig();
				return;
			}
			if (TextHelpers.Lr(operation, "imapDelete"))
			{
				client.A();
				return;
			}
			if (TextHelpers.Lr(operation, "imapListMessages"))
			{
				// startid is refused in uid mode, and this check runs before any listing work
				// starts.
				bool uidMode = FlagReader.D(request.Ba("uidmode"));
				if (uidMode && !TextHelpers.jB(request.Ba("startid")))
				{
					throw MailErrors.l("List Messages", "'startid' is only valid when 'uidmode' is FALSE.");
				}
				// The client is rebuilt here so that Outlook mode can be set instead of Gmail
				// mode; the two are exclusive, and Gmail mode wins when both are requested.
				client = new ImapOperations(request);
				if (TextHelpers.Lg(request.Ba("isgmailspecial"), false))
				{
					client.o(true);
				}
				else if (TextHelpers.Lg(request.Ba("isoutlookspecial"), false))
				{
					client.e(true);
				}
				client.A(TextHelpers.Lg(request.Ba(""), true));
			}
		}

		/// <summary>
		/// Throws a 403 error built with o unless Bp on F, cast to GmailConnection, returns true
		/// for the permission; F must be a GmailConnection, or the cast throws
		/// InvalidCastException.
		/// </summary>
		public void J(uint permission)
		{
			if (!((GmailConnection)F).Bp(permission))
			{
				throw FormattedErrors.f("403", "The provider does not allow the \"{0}\" operation.", o);
			}
		}
	}
}

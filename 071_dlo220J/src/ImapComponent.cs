using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dlo220J
{
	internal class ImapComponent : MailTableBase, rS
	{
		public string Sz()
		{
			return null;
		}

		public void Sh(PBr request)
		{
			Mi(request);
			PZr client = new PZr(request);
			if (OD.Lg(request.Ba("isgmailspecial"), false))
			{
				client.o(true);
			}
			string operation = d.hv("operation");
			if (OD.Lr(operation, "imapGetPart"))
			{
				client.It();
				return;
			}
			if (OD.Lr(operation, "connect"))
			{
				client.I();
				request.FS("Status", "Successfully connected.");
				request.BX();
				return;
			}
			if (OD.Lr(operation, "imapDisconnect"))
			{
				string status = client.x();
				request.FS("Status", status);
				request.BX();
				return;
			}
			if (OD.Lr(operation, "imapSetFlags"))
			{
				J(iB.J);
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
			if (OD.Lr(operation, "imapSetLabels"))
			{
				J(iB.J);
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
			if (OD.Lr(operation, "imapMoveEmails"))
			{
				J(iB.J);
				client.In();
				return;
			}
			if (OD.Lr(operation, "imapCreateMailbox"))
			{
				J(iB.K);
				client.f();
				return;
			}
			if (OD.Lr(operation, "imapGetMailboxInfo"))
			{
				client.Ie();
				return;
			}
			if (OD.Lr(operation, "imapListMailboxes"))
			{
				client.Ix();
				return;
			}
			if (OD.Lr(operation, "imapRenameMailbox"))
			{
				client.Iv();
				return;
			}
			if (OD.Lr(operation, "imapDeleteMailbox"))
			{
				client.s();
				return;
			}
			if (OD.Lr(operation, "imapSearch"))
			{
				client.Iw();
				return;
			}
			if (OD.Lr(operation, "imapPut"))
			{
				client.Ig();
				return;
			}
			if (OD.Lr(operation, "imapDelete"))
			{
				client.A();
				return;
			}
			if (OD.Lr(operation, "imapListMessages"))
			{
				bool uidMode = GCT.D(request.Ba("uidmode"));
				if (uidMode && !OD.jB(request.Ba("startid")))
				{
					throw MailErrors.l("List Messages", "'startid' is only valid when 'uidmode' is FALSE.");
				}
				client = new PZr(request);
				if (OD.Lg(request.Ba("isgmailspecial"), false))
				{
					client.o(true);
				}
				else if (OD.Lg(request.Ba("isoutlookspecial"), false))
				{
					client.e(true);
				}
				client.A(OD.Lg(request.Ba(""), true));
			}
		}

		public void J(uint permission)
		{
			if (!((GmailConnection)F).Bp(permission))
			{
				throw iu.f("403", "The provider does not allow the \"{0}\" operation.", o);
			}
		}
	}
}

using EvdeFen.Sql;

namespace dlo220J
{
	internal class PopComponent : MailTableBase, rS
	{
		public string Sz()
		{
			return null;
		}

		public void Sh(PBr request)
		{
			Mi(request);
			TJY client = new TJY(request);
			string operation = d.hv("Operation");
			if (OD.Lr(operation, "popGetPart"))
			{
				client.e();
				return;
			}
			if (OD.Lr(operation, "connect"))
			{
				client.N();
				request.FS("Status", "Successfully connected.");
				request.BX();
				return;
			}
			if (OD.Lr(operation, "popDisconnect"))
			{
				string status = client.o();
				request.FS("Status", status);
				request.BX();
				return;
			}
			if (OD.Lr(operation, "popListMessages"))
			{
				if (!OD.jB(request.Ba("dateafter")))
				{
					client.s();
				}
				else
				{
					client.D();
				}
				return;
			}
			if (OD.Lr(operation, "popDelete"))
			{
				client.T();
				request.FS("success", "true");
				request.BX();
			}
		}
	}
}

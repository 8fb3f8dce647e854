/*
 * Runs one POP operation on a PopOperations client, chosen by the name d.hv returns for
 * "Operation" after Mi has been given the request. Connect, disconnect and delete write a result
 * value and call BX; listing calls s when jB fails for the "dateafter" value and D otherwise.
 */
using EvdeFen.Sql;

namespace dlo220J
{
	internal class PopComponent : MailTableBase, IMailOperation
	{
		public string Sz()
		{
			return null;
		}

		public void Sh(OperationContext request)
		{
			Mi(request);
			PopOperations client = new PopOperations(request);
			string operation = d.hv("Operation");
			if (TextHelpers.Lr(operation, "popGetPart"))
			{
				client.e();
				return;
			}
			if (TextHelpers.Lr(operation, "connect"))
			{
				client.N();
				request.FS("Status", "Successfully connected.");
				request.BX();
				return;
			}
			if (TextHelpers.Lr(operation, "popDisconnect"))
			{
				string status = client.o();
				request.FS("Status", status);
				request.BX();
				return;
			}
			if (TextHelpers.Lr(operation, "popListMessages"))
			{
				if (!TextHelpers.jB(request.Ba("dateafter")))
				{
					client.s();
				}
				else
				{
					client.D();
				}
				return;
			}
			if (TextHelpers.Lr(operation, "popDelete"))
			{
				client.T();
				request.FS("success", "true");
				request.BX();
			}
		}
	}
}

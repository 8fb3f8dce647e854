/*
 * Each XI call performs lazy setup and then hands the environment on: first it resolves an
 * operation named by "_opname" from the current entry v.G() and applies it to that entry; then it
 * optionally records the environment in entries; finally it passes the environment to the wrapped
 * command or, without one, to handler.
 */
namespace ft220W
{
	internal sealed class Tgp : TXw
	{
		public Tgp(Esa annotatedCommand)
		{
			command = annotatedCommand;
		}

		public void XI(TNv v, TNC envRoot)
		{
			if (!initialized)
			{
				if (command == null)
				{
					this.Prepare(v);
				}

				TNC cEntry = v.G();

				string opname = cEntry.L("_opname", false);
				if (opname != null)
				{
					operation = (TNh)v.edl.dxi.Q(opname);
				}

				if (operation != null)
				{
					operation.C(cEntry);
				}

				if (handler != null)
				{
					// The flag is set only when handler exists, so without one the setup block
					// repeats on every call.
					initialized = true;
					handler.i(v);
				}
			}

			TNC envEntry = null;
			// When v.edl.n holds, the entry derived by TNC.B replaces envRoot in the steps below,
			// and envRoot itself receives op("*").
			if (v.edl.n)
			{
				envEntry = TNC.B(envRoot, false);
				envRoot.op("*");
			}

			if (entries != null)
			{
				if (envEntry == null)
				{
					TNC newEnvEntry = new TNC();
					if (envRoot.C())
					{
						newEnvEntry.lX(true);
					}
					newEnvEntry.YI(envRoot, false);
					TNX sqw = new TNX(newEnvEntry);
					entries.Add(sqw);
				}
				else
				{
					entries.Add(envEntry);
				}
			}

			// The command takes priority, so handler is reached only when the constructor received
			// null.
			if (command != null)
			{
				TNX envptr = null;
				if (envEntry == null)
				{
					envptr = new TNX(envRoot);
				}
				else
				{
					envptr = new TNX(envEntry);
				}
				command.aM(envptr);
			}
			else if (handler != null)
			{
				handler.XI(v, envRoot);
			}
		}

		private void Prepare(TNv v)
		{
		}

		private Esa command;
		private bool initialized;
		private TXJ handler = null;
		private dQo entries = null;
		private TNh operation = null;
	}
}

/*
 * Applies attribute changes to one entry. When EmptyUpdateBehavior is supplied, it skips the
 * directory and only reports an affected-row count. Changes come from numbered inputs attrType#i,
 * attrValue#i, attrModOp#i and attrEncoding#i, starting at 1. They are staged on the connection,
 * the dn is set with T, and oP sends the request.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class ModifyEntryCommand : LdapCommandBase, ICommand
	{
		public string GetCommandTag()
		{
			return "";
		}

		public void Execute(ICommandContext context)
		{
			czh = context;

			// ONEROWSAFFECTED reports 1 and any other value reports 0; no connection is opened on
			// this branch.
			if (!StringUtilities.og(context.rK("EmptyUpdateBehavior")))
			{
				if (context.rK("EmptyUpdateBehavior").Equals("ONEROWSAFFECTED"))
				{
					context.Qn("@affectedrows", string.Concat(1));
				}
				else
				{
					context.Qn("@affectedrows", string.Concat(0));
				}

				context.xE();
			}
			else
			{
				if (StringUtilities.og(context.rK("dn")))
				{
					throw LdapErrorMessages.CreateException("Modify Entry Exception", "Property ' {0} ' must be specified in the input.", new object[]
						{
							"DN"
						});
				}
				else
				{
					connection = new ConnectionStringBuilder(this);

					operationName = "modify";

					Connect(operationName);

					Bind();

					// This is a do-while, so attrType#1 is processed even when it is absent. The
					// loop stops at the first i whose attrType# is null: with types at 1 and 2
					// only, two changes are staged, at indexes 0 and 1.
					int i = 1;
					do
					{
						int m = 0;
						// A missing op means ADD. Upper-casing lets replace match REPLACE, giving
						// 2. An unknown value keeps 0.
						string val = (context.rK("attrModOp#" + i) ?? "ADD").ToUpper();
						if (val.Equals("ADD"))
						{
							m = 0;
						}
						else
						{
							if (val.Equals("DELETE"))
							{
								m = 1;
							}
							else
							{
								if (val.Equals("REPLACE"))
								{
									m = 2;
								}
							}
						}
						// BASE64 values take the indexed path and use i - 1 as the zero-based
						// slot, the same slot order as the other path.
						if ("BASE64".Equals(context.rK("attrEncoding#" + i)))
						{
							connection.d(context.rK("attrType#" + i));
							connection.N(i - 1, StringUtilities.BH(context.rK("attrValue#" + i)));
							connection.k(i - 1, m);
						}
						else
						{
							connection.N(context.rK("attrType#" + i), context.rK("attrValue#" + i), m);
						}
						i++;
					}
					while (context.rK("attrType#" + i) != null);

					connection.T(context.rK("dn"));
					connection.oP();

					CheckResult();

					if (connection.q() == 0)
					{
						succeeded = true;
					}

					if (succeeded)
					{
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
						context.QD("Entry modified successfully.");
					}
				}
			}
		}
	}
}

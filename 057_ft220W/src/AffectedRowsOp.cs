namespace ft220W;

/// <summary>
/// Runs the inner operation and reports how many rows were affected, then re-emits those rows after
/// the count row.
/// </summary>
class AffectedRowsOp : ENJ, Esa
{
	private readonly bool countEmptyAsOne;
	private ENJ operation;
	private dQC<ENI> rows = new dQC<ENI>();

	public AffectedRowsOp(ENJ inner, bool emptyAsOne) : base()
	{
			this.operation = inner;
			this.countEmptyAsOne = emptyAsOne;
	}

	public void hV(ENQ context)
	{
			ENI input = TFk.A();
		oCm.Rl(context.dh(), input, false);
		input.Tf("FromRecordsAffected", "true");
		context.bS(operation, input, this);
		// When the option is set, zero returned rows is reported as 1.
		if (countEmptyAsOne && rows.cw() == 0)
		{
				D(context, 1);
		}
		else
		{
				D(context, rows.cw());
		}

			j(context, rows);
	}

	public static void j(ENQ context, dQC<ENI> items)
	{
		using (dQl<ENI> enumerator = items.t())
		{
			while (enumerator.MoveNext())
			{
				SchemaRowHelpers.y(enumerator.get_Current(), context.dd());
					context.dq();
			}
		}
	}

	public static void D(ENQ context, int count)
	{
			context.dd().Tf("@affectedrows", "" + count);
			context.dq();
	}

	public string Mg()
	{
		return null;
	}

	public void aM(ENI row)
	{
			rows.Add(row);
	}
}

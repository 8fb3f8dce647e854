namespace ft220W;

/// <summary>
/// Static helpers for emitting schema rows and copying rows between objects.
/// </summary>
class SchemaRowHelpers
{
	private static oCo helper = new oCo();
	public static bool d = false;

	/// <summary>
	/// Emits one schema row per column. Catalog and schema names are written only when they are not
	/// empty; flags are written as "true" or "false".
	/// </summary>
	public static void v(ENQ context, EvdeFen.Sql.ColumnInfo column)
	{
		ENI row = context.dd();
		row.Tf("@isschema", "true");
		if (!oCm.Ah(column.GetCatalogName()))
		{
			row.Tf("CatalogName", column.GetCatalogName());
		}

		if (!oCm.Ah(column.GetSchemaName()))
		{
			row.Tf("SchemaName", column.GetSchemaName());
		}

		row.Tf("TableName", column.GetTableName());
		row.Tf("ColumnName", column.GetColumnName());
		row.Tf("DataTypeName", column.GetDataTypeName());
		row.Tf("Description", column.GetDescription());
		row.Tf("IsKey", column.GetIsKey()?"true":"false");
		row.Tf("IsNullable", column.GetIsNullable()?"true":"false");
		row.Tf("Ordinal", "" + column.GetOrdinal());
		context.dq();
	}

	/// <summary>
	/// Clears the target before copying. Values are copied index by index, so multi-valued
	/// attributes keep their order.
	/// </summary>
	public static void y(ENI source, ENI target)
	{
		target.hX(null);
		target.hg(source.dV());
		foreach (string name in source.de())
		{
			for (int index = 0; index < source.hT(name); index++)
			{
				target.be(name, source.TJ(name, index), index);
			}
		}
	}

	/// <summary>
	/// Requires a public parameterless constructor. Any failure, including when no such constructor
	/// exists, surfaces as an ENT error with code 500.
	/// </summary>
	public static object E(System.Type type)
	{
		try
		{
			return type.GetConstructor(new System.Type[0]).Invoke(new object[0]);
		}
		catch (System.Exception ex)
		{
			throw new ENT("500", oCm.qR(ex));
		}
	}

	/// <summary>
	/// Matches the exact runtime type only; subclasses do not count. A null element throws.
	/// </summary>
	public static bool W(object[] items, System.Type type)
	{
		for (int index = 0; index < items.Length; index++)
		{
			if (items[index].GetType().Equals(type))
			{
				return true;
			}
		}

		return false;
	}
}

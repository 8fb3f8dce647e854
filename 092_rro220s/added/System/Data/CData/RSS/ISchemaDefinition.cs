namespace System.Data.CData.RSS
{
    using rro220s;

    /// <summary>
    /// A source of schemas (as 083's ISchemaDefinition): the names it
    /// holds, and the text of one (null when there is no such schema).
    /// </summary>
    internal interface ISchemaDefinition
    {
        huY<string> ListSchemas();
        string GetSchema(string schemaName);
    }
}

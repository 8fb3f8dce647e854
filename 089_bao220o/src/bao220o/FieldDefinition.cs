/*
 * Holds one field's name, value, type names and length; both type names default to "string" and
 * the length to 0.
 */
using System.Data.Common;
using EvdeFen.Sql;

namespace bao220o
{
  internal sealed class FieldDefinition
  {
    public string Name = "";
    public string Value = "";
    public string DataType = "string";
    public string NativeType = "string";
    public int Length = 0;
  }
}

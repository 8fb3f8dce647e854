/*
 * Holds a catalog, a schema, a table and a separate name, none of which change after construction.
 * Each is exposed through an accessor, and J returns a dotted catalog.schema.table string that is
 * built once in the constructor.
 */
namespace sr240k 
{ 
  internal class VtL 
  { 
    private readonly string catalog; 
    private readonly string name; 
    private readonly string schema; 
    private readonly string table; 
    private readonly string qualifiedName; 
    public VtL(string catalog, string name, string schema, string table) 
    { 
      this.catalog = catalog; 
      this.name = name; 
      this.schema = schema; 
      this.table = table; 
      // string.Concat treats null as empty, so catalog "c", schema null and table "t" give "c..t".
      string[] parts = new string[5]; 
      parts[0] = catalog; 
      parts[1] = "."; 
      parts[2] = schema; 
      parts[3] = "."; 
      parts[4] = table; 
      this.qualifiedName = string.Concat(parts); 
    } 

    public string x() 
    { 
      string result = this.name; 
      return result; 
    } 

    public string J() 
    { 
      string result = this.qualifiedName; 
      return result; 
    } 

    public string e() 
    { 
      string result = this.catalog; 
      return result; 
    } 

    public string P() 
    { 
      string result = this.schema; 
      return result; 
    } 

    public string R() 
    { 
      string result = this.table; 
      return result; 
    } 
  } 
} 

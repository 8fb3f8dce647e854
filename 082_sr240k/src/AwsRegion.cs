namespace sr240k 
{ 
  /// <summary>
  /// An AWS region: its id, its display name, its partition and its domain, plus the host suffix
  /// they make (id.partition.domain).
  /// </summary>
  internal class AwsRegion 
  { 
    private readonly string regionId; 
    private readonly string name; 
    private readonly string partition; 
    private readonly string domain; 
    private readonly string hostSuffix; 
    public AwsRegion(string regionId, string name, string partition, string domain) 
    { 
      this.regionId = regionId; 
      this.name = name; 
      this.partition = partition; 
      this.domain = domain; 
      // Joins the parts with dots, e.g. "us-east-1", "amazonaws", "com" gives
      // "us-east-1.amazonaws.com"; null parts become empty.
      string[] parts = new string[5]; 
      parts[0] = regionId; 
      parts[1] = "."; 
      parts[2] = partition; 
      parts[3] = "."; 
      parts[4] = domain; 
      this.hostSuffix = string.Concat(parts); 
    } 

    public string x() 
    { 
      return this.name; 
    } 

    public string J() 
    { 
      return this.hostSuffix; 
    } 

    public string e() 
    { 
      return this.regionId; 
    } 

    public string P() 
    { 
      return this.partition; 
    } 

    public string R() 
    { 
      return this.domain; 
    } 
  } 
} 

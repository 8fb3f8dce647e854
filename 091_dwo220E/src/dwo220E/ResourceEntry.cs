namespace dwo220E {
  sealed class ResourceEntry {
    public string Name;
    public string Category;
    public string Path;
    public string Alias;
    /// <summary>
    /// Empty strings keep Path non-null, which GetFullPath needs for its Length check.
    /// </summary>
    public ResourceEntry() {
      Name = "";
      Category = "";
      Path = "";
      Alias = "";
    }
    /// <summary>
    /// Alias copies the name, so Matches can find the entry through either field.
    /// </summary>
    public ResourceEntry(string name) {
      Name = name;
      Category = "";
      Path = "";
      Alias = name;
    }
    public ResourceEntry(string category, string name, string path, string alias) {
      Name = name;
      Category = category;
      Path = path;
      Alias = alias;
    }
    /// <summary>
    /// Puts one slash between Path and Name only when Path is non-empty and lacks a trailing slash:
    /// "a" and "b" give "a/b", "a/" gives "a/b", "" gives "b".
    /// </summary>
    public string GetFullPath() { //getFullPath
      string fullPath = Name;
      string result;
      if (Path.Length > 0 && !Path.EndsWith("/")) {
        fullPath = '/' + fullPath;
      }

      fullPath = Path + fullPath;
      result = fullPath;
      return result;
    }
    public bool Matches(string identifier) {
      // The full path is checked last and is passed as the second argument, the reverse of the
      // other two checks.
      bool matches = Enw.E(Alias, identifier) || Enw.E(Name, identifier) || Enw.E(identifier, GetFullPath());
      return matches;
    }
  }
}

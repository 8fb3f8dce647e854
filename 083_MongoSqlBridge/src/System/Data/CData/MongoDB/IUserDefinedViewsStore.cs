namespace System.Data.CData.MongoDB;

using System.Collections.Generic;

/// <summary>
/// GetView expects a name from ListViews, and view content comes back as a string.
/// </summary>
public interface IUserDefinedViewsStore
{
  /// <summary>
  /// Retrieve the names of the user-defined views
  /// </summary>
  /// <returns>List of names of each user defined view</returns>
  List<string> ListViews();
  /// <summary>
  /// Retrieve the specified user-defined view
  /// </summary>
  /// <param name="name">Name of the view</param>
  /// <returns>Content of the view</returns>
  string GetView(string name);
}

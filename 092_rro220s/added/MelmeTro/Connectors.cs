using System;

namespace MelmeTro
{
  /// <summary>An add-in assembly that can describe itself (RSSOneDriveCConnector).</summary>
  internal interface RSSAssemblyConnector
  {
  }

  /// <summary>Finds the service types of an add-in assembly by name and service number (1 to 5).</summary>
  internal interface RSSConnectorFinder
  {
  }

  /// <summary>The assembly that holds the connectors a machine serves; the machine only keeps it.</summary>
  internal interface RSSConnectorAssembly
  {
  }

  /// <summary>Service 1: a connector that reads or writes a stream.</summary>
  public interface RSSStreamable { }
  /// <summary>Service 2: a connector that runs commands (operations).</summary>
  public interface RSSCommandable { }
  /// <summary>Service 3: a connector that takes settings.</summary>
  public interface RSSConfigurable { }
  /// <summary>Service 4: a connector that can be started and stopped.</summary>
  public interface RSSControllable { }
  /// <summary>Service 5: a connector that reports its state.</summary>
  public interface RSSMonitorable { }

  /// <summary>One service type found in an add-in assembly.</summary>
  internal sealed class RSSServiceInfo
  {
    public string Key;
    public string Name;
    public string AssemblyQualifiedName;
    public int Service;
    public Type Type;
  }

  /// <summary>A type found for a name; Name and Namespace are set when the type is known by name only.</summary>
  internal sealed class RSSTypeInfo
  {
    public Type Type;
    public string Name;
    public string Namespace;
  }

  /// <summary>What an add-in assembly says of itself in its assembly attributes.</summary>
  internal sealed class RSSConnectorDescription
  {
    public string Version;
    public string Company;
    public string Configuration;
    public string Title;
    public string Description;
    public string ProductName;
    public string Copyright;
    public string Keywords;
    public string Url;
    public string Platforms;
    public string FileName;
    public string File;
  }

  /// <summary>Names of service types.</summary>
  internal static class RSSUtils
  {
    /// <summary>"Namespace.Name"; a type with no namespace is its name alone.</summary>
    public static string GetFullName(string ns, string name)
    {
      return string.IsNullOrEmpty(ns) ? name : ns + "." + name;
    }

    /// <summary>The key of a type for one service, e.g. "A.B" for service 2 gives "A.B#2".</summary>
    public static string GetServiceKey(string fullName, int service)
    {
      return fullName + "#" + service;
    }
  }

  /// <summary>A file store reached by URI (RSSHttpLocation: HTTP).</summary>
  internal interface RSSLocation
  {
  }
}

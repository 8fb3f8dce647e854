// Stand-in for the base of the components of the library embedded in part 070 (settings kept by name; no component runs).
using System;
using System.Collections.Generic;

namespace FacebookConnector {
  /// <summary>A component's settings by name; Refuse is the error of a call that would run the component.</summary>
  public abstract class Component : IDisposable {
    private readonly Dictionary<string, object> settings = new Dictionary<string, object>();

    protected void Set(string name, object value) {
      settings[name] = value;
    }

    protected T Get<T>(string name) {
      object value;
      return settings.TryGetValue(name, out value) && value is T ? (T)value : default(T);
    }

    protected RequestException Refuse(string call) {
      return new RequestException(GetType().Name + "." + call + " is not available: the component library this provider embeds is not part of the build.");
    }

    public void Dispose() {
      settings.Clear();
    }
  }

  /// <summary>The error a component raises.</summary>
  public class RequestException : Exception {
    public RequestException(string message) : base(message) {
    }
  }

  /// <summary>The targets a component reports its events to (the wrappers); the stand-in raises no events.</summary>
  public interface IRequestCallback {
  }

  public interface IRequestSink {
  }

  public interface IResponseSink {
  }

  /// <summary>The bases the wrappers derive from.</summary>
  public abstract class ConnectionBase {
  }

  public abstract class ResponseBase {
  }

  public abstract class JsonReaderBase {
  }

  /// <summary>An entry of a component's list (headers, JSON children, fields, columns, parameters); the stand-in lists none.</summary>
  public class ListEntry {
    public string r() { return null; }
    public string K() { return null; }
    public string N() { return null; }
    public string v() { return null; }
    public string e() { return null; }
    public string M() { return null; }
    public string i() { return null; }
    public string b() { return null; }
    public string T() { return null; }
  }

  public class HeaderItem : ListEntry {
  }

  public class JsonItem : ListEntry {
  }

  public class nuC : ListEntry {
  }

  public class nuJ : ListEntry {
  }

  public class nuO : ListEntry {
  }

  /// <summary>What a component takes: a header, a query parameter, a form part, cache options, a stream body.</summary>
  public class HeaderEntry {
    public readonly string Name;
    public readonly object Value;

    public HeaderEntry(string name, object value) {
      Name = name;
      Value = value;
    }
  }

  public class ParameterEntry {
    public readonly string Name;
    public readonly object Value;

    public ParameterEntry(string name, object value) {
      Name = name;
      Value = value;
    }
  }

  public class FormEntry {
    public readonly object[] Values;

    public FormEntry(params object[] values) {
      Values = values;
    }
  }

  public class CacheOptions {
  }
}

namespace FacebookConnector {
  /// <summary>A component that resolves addresses (w); the stand-in's refuse.</summary>
  public interface IUrlResolver {
    string w(string value);
  }

  /// <summary>A component with a numbered mode (T).</summary>
  public interface nyZ {
    void T(int value);
  }

  /// <summary>The stream a component reads a body from or writes it to.</summary>
  public class StreamBody : System.IO.MemoryStream {
  }

  /// <summary>The listeners that also observe (no further events in the stand-in).</summary>
  public interface IRequestObserver : IRequestListener {
  }

  public interface IResponseListener2 : IResponseHandler {
  }

  public interface IJsonReaderObserver : IJsonReaderHandler {
  }
}

namespace FacebookConnector {
  /// <summary>A group of settings of a component (proxy, authentication), each kept by its setter's name.</summary>
  public class Settings : Component {
    public void y(object value) { Set("y", value); }
    public void v(object value) { Set("v", value); }
    public void H(object value) { Set("H", value); }
    public void D(object value) { Set("D", value); }
    public void p(object value) { Set("p", value); }
    public void r(object value) { Set("r", value); }
    public void i(object value) { Set("i", value); }
    public void N(object value) { Set("N", value); }
    public void q(object value) { Set("q", value); }
    public void G(object value) { Set("G", value); }
    public void T(object value) { Set("T", value); }
  }

  /// <summary>A value a component computes (Em: its text).</summary>
  public class Value {
    public string Em() { return null; }
  }
}

namespace Syrilix.Data.Synchronization.UI
{
  using global::System;
  using Syrilix.UI.Common;

  /// <summary>
  /// Class for a <see cref="ViewModelBase"/>.
  /// </summary>
  public class ViewModelBase
  {
    /// <summary>
    /// Base for view models. Holds the commands shared by all views and looks up titles and
    /// descriptions by resource key.
    /// </summary>
    private readonly Command _startCookieManagerCommand;

    #region Events

    /// <summary>
    /// Event occurs if a reload configuration is requested.
    /// </summary>
    public event EventHandler ReloadConfigurationRequest;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the create connection command.
    /// </summary>
    /// <value>
    /// The create connection command.
    /// </value>
    public ICommand CreateConnectionCommand { get; private set; }

    public ICommand OpenConnectionsFolderCommand { get; set; }

    public ICommand OpenHelpCommand { get; set; }

    public ICommand ReloadConfigurationCommand { get; private set; }

    public ICommand StartCookieManagerCommandCommand => _startCookieManagerCommand;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewModelBase"/> class.
    /// </summary>
    protected ViewModelBase()
    {
      // A new connection is created through the model; the list is updated only through the
      // model's ConnectionCreated event.
      CreateConnectionCommand = CreateCommand("CreateConnection", delegate { Model.Current.CreateNewConnection(); });
      ReloadConfigurationCommand = CreateCommand("ReloadConfiguration", ReloadConfiguration);
      _startCookieManagerCommand = CreateCommand("StartCookieManager", StartCookieManager);
    }

    #endregion

    #region Create Command stuff

    /// <summary>
    /// Creates the command.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="action">The action.</param>
    /// <param name="visible">if set to <c>true</c> [visible].</param>
    /// <param name="enabled">if set to <c>true</c> [enabled].</param>
    /// <returns>
    /// A <see cref="Command"/>.
    /// </returns>
    protected static Command CreateCommand(string text, Action action, bool isVisible = true, bool isSupported = true)
    {
      var title = ReadTitle(text);
      var description = ReadDescription(text);

      return new Command(title, description, action, isVisible, isSupported);
    }

    /// <summary>
    /// Creates the property.
    /// </summary>
    /// <typeparam name="T">Type of .</typeparam>
    /// <param name="onPropertyChanged">The on property changed event.</param>
    /// <returns>A <see cref="Property{T}"/> instance.</returns>
    protected static Property<T> CreateProperty<T>(global::System.ComponentModel.PropertyChangedEventHandler onValueChanged)
    {
      // Uses an empty text, so the keys "Title" and "Description" are looked up.
      return CreateProperty<T>(string.Empty, default(T), onValueChanged, null);
    }

    /// <summary>
    /// Creates the property.
    /// </summary>
    /// <typeparam name="T">Type of .</typeparam>
    /// <param name="text">The text.</param>
    /// <param name="value">The value.</param>
    /// <param name="onPropertyChanged">The on property changed.</param>
    /// <param name="onBeforePropertyChange">The on before property change.</param>
    /// <returns>
    /// A <see cref="Property{T}"/>.
    /// </returns>
    protected static Property<T> CreateProperty<T>(string text, T value, global::System.ComponentModel.PropertyChangedEventHandler onPropertyChanged, Action<Syrilix.UI.Common.BeforeValueChangeArgs<T>> onBeforePropertyChange = null)
    {
      return CreateProperty(text, value, true, true, null, onPropertyChanged, onBeforePropertyChange);
    }

    /// <summary>
    /// Creates the property.
    /// </summary>
    /// <typeparam name="T">Type of .</typeparam>
    /// <param name="text">The text.</param>
    /// <param name="value">The value.</param>
    /// <param name="editable">if set to <c>true</c> [editable].</param>
    /// <param name="visible">if set to <c>true</c> [visible].</param>
    /// <param name="options">The options.</param>
    /// <param name="onPropertyChanged">The on property changed.</param>
    /// <param name="onBeforePropertyChange">The on before property change.</param>
    /// <returns>
    /// A <see cref="Property{T}"/>.
    /// </returns>
    protected static Property<T> CreateProperty<T>(string name, T value, bool isEditable = true, bool isVisible = true,
                                                   global::System.Collections.Generic.IList<IOption<T>> options = null,
                                                   global::System.ComponentModel.PropertyChangedEventHandler onValueChanged = null,
                                                   Action<Syrilix.UI.Common.BeforeValueChangeArgs<T>> beforeValueChange = null)
    {
      return CreatePropertyInternal(name, value, isEditable, isVisible, options, onValueChanged, beforeValueChange);
    }

    private static Property<T> CreatePropertyInternal<T>(
      string text,
      T value,
      bool editable,
      bool visible,
      global::System.Collections.Generic.IList<IOption<T>> options,
      global::System.ComponentModel.PropertyChangedEventHandler onPropertyChanged,
      Action<Syrilix.UI.Common.BeforeValueChangeArgs<T>> onBeforePropertyChange)
    {
      var title = ReadTitle(text);
      var description = ReadDescription(text);

      // Options and handlers are attached only when supplied, so null arguments leave the
      // property's own defaults in place.
      var property = new Property<T>(title, description, value, editable, visible);

      if (options != null)
      {
        property.Options = options;
      }

      if (onPropertyChanged != null)
      {
        property.PropertyChanged += onPropertyChanged;
      }

      if (onBeforePropertyChange != null)
      {
        property.BeforeValueChange += onBeforePropertyChange;
      }

      return property;
    }

    #endregion

    /// <summary>
    /// Starts the SharePoint cookie manager.
    /// </summary>
    private static void StartCookieManager()
    {
      var cookieManagerPath = global::System.IO.Path.Combine(
          global::System.IO.Path.Combine(OSUtil.GetProgramFilesPath(), "Syrilix Cloud Connector"),
              "Syrilix.SharePoint.CookieManager.exe");

      global::System.Diagnostics.Process.Start(cookieManagerPath);
      // Blocks the calling thread for 500 ms after starting the process.
      global::System.Threading.Thread.Sleep(500);
    }

    /// <summary>
    /// Reads command description.
    /// </summary>
    /// <param name="text">The command text.</param>
    /// <returns>Command description.</returns>
    protected static string ReadDescription(string text)
    {
      var resourceName = text + "Description";
      return Texts.ResourceManager.GetString(resourceName);
    }

    /// <summary>
    /// Reads command title.
    /// </summary>
    /// <param name="text">The command text.</param>
    /// <returns>Command title.</returns>
    protected static string ReadTitle(string text)
    {
      var resourceName = text + "Title";
      return Texts.ResourceManager.GetString(resourceName);
    }

    #region Actions

    /// <summary>
    /// Reloads the configuration.
    /// </summary>
    protected void ReloadConfiguration()
    {
      // Only raises an event; the actual reload is done by the subscriber, and nothing happens if
      // there is none.
      ReloadConfigurationRequest?.Invoke(this, new EventArgs());
    }

    #endregion
  }
}

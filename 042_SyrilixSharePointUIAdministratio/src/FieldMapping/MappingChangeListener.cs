using System;
using System.Threading;

namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
    #region COMMENT
    /// <summary>
    /// In dieser Klasse wird periodisch geprüft ob das MappingXml geändert wurde
    /// </summary>
    #endregion
    public class MappingChangeListener
    {
        private Thread process = null;
        /// <summary>
        /// Nullable so that "no hash yet" differs from any real hash.
        /// </summary>
        private int? lastHashedMappingXml;
        #region COMMENT
        //
        //in ViewPreviewData muss einmalig das Mapping geprüft werden. das neue Xml muss erstellt werden. das läuft hier über
        //danach wird ein reload gemacht.
        //
        //jederzeit wird kein Reload gemacht wenn irgendwo das Mapping geändert wird. 
        //es wird hier geprüft od sich das Mapping geändert hat -> wenn ja: 1.auf gleich setzen 2. reload
        #endregion
        public void StartListener(string mappingXml,TimeSpan writeDelay,bool continuous)
        {
            // An empty xml stops listening instead of starting a thread.
            if (string.IsNullOrEmpty(mappingXml) == false)
            {
                lastHashedMappingXml = mappingXml.GetHashCode();
                // The thread is created and started here. The lambda captures mappingXml, so
                // it compares the hash of the same string.
                process = new Thread(() =>
                {
                    Thread.Sleep(writeDelay);
                    int? currentHashedMappingString = mappingXml.GetHashCode();
                    if (currentHashedMappingString != lastHashedMappingXml)
                    {
                        OnMappingChanged(EventArgs.Empty);
                    }
                    if (continuous && process != null)
                    {
                        // Continuous mode re-enters StartListener, which replaces the thread field
                        // with a new thread, until StopListener has cleared it.
                        StartListener(mappingXml, writeDelay, true);
                    }
                });
                process.Start();
            }
            else
            {
                StopListener();
            }
        }

        public void StopListener()
        {
            // Clearing the reference does not stop a thread that is already running, but a
            // continuous listener then starts no further one.
            process = null;
        }

        public event EventHandler MappingChanged;

        protected virtual void OnMappingChanged(EventArgs e)
        {
            EventHandler handler = MappingChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}

using System.ComponentModel;

namespace Syrilix.Data.Synchronization.UI
{
#pragma warning disable 1591
    /// <summary>
    /// Represents connection type description.
    /// </summary>
    public class ConnectionTypeDescription :
        INotifyPropertyChanged
    {
        /// <summary>
        /// Connection type.
        /// </summary>
        ConnectionTypeEnum _connectionType;

        /// <summary>
        /// Left entity name.
        /// </summary>
        string _leftEntityName;

        /// <summary>
        /// Right entity name.
        /// </summary>
        string _rightEntityName;

        /// <summary>
        /// Initializes connection type description instance.
        /// </summary>
        /// <param name="leftEntityName">Left entity name.</param>
        /// <param name="rightEntityName">Right entity name.</param>
        /// <param name="connectionType">Conneciton type description.</param>
        public ConnectionTypeDescription(
            string leftEntityName,
            string rightEntityName,
            ConnectionTypeEnum connectionType)
        {
            // The names are set through their fields, so the constructor raises no notifications
            // for them.
            this._leftEntityName = leftEntityName;
            this._rightEntityName = rightEntityName;
            // Goes through the property; if the value equals the enum default, the setter returns
            // early and the field already holds that value.
            this.ConnectionType = connectionType;
        }

        /// <summary>
        /// Gets and sets connection type.
        /// </summary>
        public ConnectionTypeEnum ConnectionType
        {
            get
            {
                return this._connectionType;
            }
            set
            {
                // Assigning the current value raises no notification.
                if (this._connectionType == value)
                {
                    return;
                }

                this._connectionType = value;
                this.OnPropertyChanged("ConnectionType");
            }
        }

        /// <summary>
        /// Gets and sets left entity name.
        /// </summary>
        public string LeftEntityName
        {
            get
            {
                return this._leftEntityName;
            }
            set
            {
                // Unlike ConnectionType, the name setters raise a notification even when the value
                // is unchanged.
                this._leftEntityName = value;
                OnPropertyChanged("LeftEntityName");
            }
        }

        /// <summary>
        /// Gets and sets right entity name.
        /// </summary>
        public string RightEntityName
        {
            get
            {
                return this._rightEntityName;
            }
            set
            {
                this._rightEntityName = value;
                this.OnPropertyChanged("RightEntityName");
            }
        }

        /// <summary>
        /// Raises when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises when a property is changed.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Without subscribers there is nothing to raise.
            if (this.PropertyChanged == null)
            {
                return;
            }

            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
#pragma warning restore 1591
}

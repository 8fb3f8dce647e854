using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// The background steps of the dynamic column editor: taking the fields of a finished load, and verifying
    /// the column as currently edited with the back end.
    /// </summary>
    public partial class DynamicColumnEditorViewModel
    {
        private void LoadCompleted(object sender, EventArgs e)
        {
            // The fields are read again from the loaded table on the next access.
            _availableFields = null;
            IsBusy = false;
            OnPropertyChanged("AvailableFields");
            Validate();
        }

        private void VerifyAsync(object state)
        {
            try
            {
                var column = new DynamicColumnDefinition(_name, _expression);
                VerificationResults = Model.Current.ValidateDynamicColumn(_connection.Name, _entitySide, column);
            }
            catch (Exception ex)
            {
                VerificationResults = new IDynamicColumnValidation[] { new DynamicColumnValidation(Severity.Error, null, null, ex.Message) };
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

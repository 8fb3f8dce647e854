/*
 * Abstract DbProviderFactory whose public Create methods are sealed and hand off to the derived
 * Internal factories. It also holds licensing state. ApplyLicense marks the instance as licensed
 * after LicenseHelper checks the caller, and RetrieveMaxItems then reports -1 (unrestricted)
 * instead of 25 items. SetLicense lets derived classes choose the supported record types from the
 * product name and edition.
 */
using System.Data.Common;
using System.Net;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Syrilix.License.Interfaces;

namespace Syrilix.Data.ProviderBase
{
	public abstract class BaseProvider<TInsertCommandType, TUpdateCommandType, TDeleteCommandType>
		: DbProviderFactory, ILicensable, ILayer2Provider
		where TInsertCommandType : BaseDataCommand
		where TUpdateCommandType : BaseDataCommand
		where TDeleteCommandType : BaseDataCommand
	{
		private const int SHAREWARE_MAX_ITEMS = 25;
		private bool _isLicensed;
		private bool _licenseWarningWritten;

		protected SupportedRecordTypes SupportedRecordTypes { get; set; }

		protected abstract string Name { get; }

		protected BaseProvider()
		{
			// A process-wide setting, applied again each time any provider is constructed.
			ServicePointManager.DefaultConnectionLimit = 100;
		}

		protected abstract BaseDataCommand CreateCommandInternal();

		protected abstract BaseDataCommandBuilder<TInsertCommandType, TUpdateCommandType, TDeleteCommandType>
			CreateCommandBuilderInternal();

		protected abstract BaseDataConnection CreateConnectionInternal();

		protected abstract BaseDataAdapter CreateDataAdapterInternal();

		public sealed override DbCommand CreateCommand()
		{
			return CreateCommandInternal();
		}

		public sealed override DbCommandBuilder CreateCommandBuilder()
		{
			return CreateCommandBuilderInternal();
		}

		public sealed override DbConnection CreateConnection()
		{
			return CreateConnectionInternal();
		}

		public sealed override DbDataAdapter CreateDataAdapter()
		{
			return CreateDataAdapterInternal();
		}

		public void ApplyLicense(string licenseFilePath)
		{
			LicenseHelper.EnsureCallerIsSyrilix();
			_isLicensed = true;
		}

		protected int RetrieveMaxItems()
		{
			if (_isLicensed)
			{
				return Constants.UnrestrictedSynchronizationItemCount;
			}

			// When unlicensed, the warning is logged at most once per provider instance, while the
			// limit of 25 is returned on every call.
			WriteLicenseWarning();
			return SHAREWARE_MAX_ITEMS;
		}

		private void WriteLicenseWarning()
		{
			if (_licenseWarningWritten)
			{
				return;
			}

			Logger.Write(LoggingLevel.Warn, Syrilix_Data_ProviderBase_Texts.SharewareWarningMessage, Name);
			_licenseWarningWritten = true;
		}

		public void SetLicense(ILicense license)
		{
			SetSupportedDataTypes(license.ProductName, license.ProductEdition);
		}

		protected virtual void SetSupportedDataTypes(string productName, string productEdition)
		{
			// The base behaviour enables all record types regardless of product or edition.
			SupportedRecordTypes = SupportedRecordTypes.All;
		}
	}
}

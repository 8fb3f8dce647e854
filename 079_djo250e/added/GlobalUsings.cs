// The part's files in other namespaces (Connection.Validation, StorageProviders, System.Data.CData.JSON,
// JsonProvider) name its djo250e types without a using.
global using djo250e;
global using ILogger = EvdeFen.Sql.ILogger;
global using ErrorRecord = EvdeFen.Sql.ErrorRecord;
global using ErrorSource = EvdeFen.Sql.ErrorSource;

global using StringUtil = djo250e.OrdinalText;
global using StringUtils = djo250e.OrdinalText;
global using StringHelper = djo250e.OrdinalText;
global using NameComparer = djo250e.OrdinalText;
global using ILogModule = EvdeFen.Sql.ILogModule;

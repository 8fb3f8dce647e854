/*
 * Supplies the ADO.NET provider factory for the Bing classes. One instance is built in the static
 * constructor while holding the SyncRoot lock. Each Create call returns a new command, connection,
 * adapter, parameter, builder or enumerator, so generic DbProviderFactory code can get these
 * objects without naming the concrete types.
 */
using System.Data.Common;
using System.Threading;

namespace App.BingAdo
{
  internal class BingProviderFactory : DbProviderFactory
  {
    public static BingProviderFactory Instance;

    

    public static object SyncRoot;

    

    /// <summary>
    /// Private, so Instance holds the only object this class creates.
    /// </summary>
    private BingProviderFactory()
    {
    }

    
    public override bool CanCreateDataSourceEnumerator
    {
      get
      {
        bool flag = false;
        return flag;
      }
    }

    
    static BingProviderFactory()
    {
      Instance = null;
      SyncRoot = new object();

      bool flag = false;
      object obj = null;
      try
      {
        // flag becomes true only once the lock is taken, so the finally block releases the lock
        // only if it was held.
        Monitor.Enter(obj = SyncRoot, ref flag);
        if (BingProviderFactory.Instance == null)
        {
          Instance = new BingProviderFactory();
        }
      }
      finally
      {
        if (flag)
        {
          Monitor.Exit(obj);
        }
      }
    }

    
    public override DbCommand CreateCommand()
    {
      DbCommand command = new BingCommand();
      return command;
    }

    
    public override DbCommandBuilder CreateCommandBuilder()
    {
      DbCommandBuilder builder = new BingCommandBuilder();
      return builder;
    }

    
    public override DbConnection CreateConnection()
    {
      DbConnection connection = new BingConnection();
      return connection;
    }

    
    public override DbDataAdapter CreateDataAdapter()
    {
      DbDataAdapter adapter = new BingDataAdapter();
      return adapter;
    }

    
    public override DbDataSourceEnumerator CreateDataSourceEnumerator()
    {
      DbDataSourceEnumerator enumerator = new BingDataSourceEnumerator();
      return enumerator;
    }

    
    public override DbParameter CreateParameter()
    {
      DbParameter parameter = new BingParameter();
      return parameter;
    }

    
    public override DbConnectionStringBuilder CreateConnectionStringBuilder()
    {
      DbConnectionStringBuilder connectionStringBuilder = new BingConnectionStringBuilder();
      return connectionStringBuilder;
    }
  }
}

/*
 * Defines the three named option sets the connector can run under and picks one for each
 * connection. Initialize builds parallelpaging and serialpaging from n's shared options plus
 * NetSuiteQueryEvaluation, and only the first adds a paging mode. It builds suiteqloptions from
 * its own settings and then calls n. HY returns one of these names, based on the connection's
 * schema and paging-thread properties. NetSuiteSqlModifier throws an Unsupported formula error
 * when xG.Xw returns false for d and a formula's name.
 */
using System;

using EvdeFen.Sql;

namespace dno220X {
  /// <summary>
  /// The extended options used by the connector.
  /// </summary>
  internal class ProviderOptionsExtension : fnq  {
    public override void Initialize() {
      DbOptionBuilder builder = new DbOptionBuilder();
      ProviderCommon.n(builder);
      builder.Config(DbOptions.PagingMode, fBl.M);
      builder.Config(DbOptions.QueryEvaluation, typeof(NetSuiteQueryEvaluation));
      e("parallelpaging", builder);

      DbOptionBuilder suiteQLBuilder2 = new DbOptionBuilder();
      ProviderCommon.n(suiteQLBuilder2);
      suiteQLBuilder2.Config(DbOptions.QueryEvaluation, typeof(NetSuiteQueryEvaluation));
      e("serialpaging", suiteQLBuilder2);

      DbOptionBuilder suiteQLBuilder1 = new DbOptionBuilder();
      suiteQLBuilder1.Config(DbOptions.QueryEvaluation, typeof(BxT));
      suiteQLBuilder1.Config(DbOptions.SourceResolvesAliases, false);
      suiteQLBuilder1.Config(DbOptions.ExpandAsteriskColumn, true);
      suiteQLBuilder1.Config(DbOptions.SourceResolvesFunctions, "WithPrecedence");
      // This is the same array d that NetSuiteSqlModifier checks formula names against, so adding
      // or removing a name here affects both.
      suiteQLBuilder1.Config(DbOptions.ServerSideFunctions, d);

      suiteQLBuilder1.Config(DbOptions.PseudoColumns, "LastModifiedDate");
      suiteQLBuilder1.Config(DbOptions.NormalizationOptions, NormalizationOption.AddToDefaultNormalizations("-OperationExpression,-SemiAntiJoinEXISTS,-TableExprWithQuery,RightJoin"));
      suiteQLBuilder1.Config(DbOptions.Dialect, new OracleDialect());
      suiteQLBuilder1.Config(DbOptions.HasEmbeddedOAuthToken, true);
      suiteQLBuilder1.Config(DbOptions.UseOAuth, "*");
      suiteQLBuilder1.Config(DbOptions.SupportServerFuncWithSeparateParams, true);
      ProviderCommon.n(suiteQLBuilder1);
      e("suiteqloptions", suiteQLBuilder1);
    }

    /// <summary>
    /// Choose the option set for the current connection
    /// </summary>
    /// <returns>Name of the option set</returns>
    protected internal override string HY() {
      // The schema is checked before paging, so a SuiteQL connection never reaches the thread
      // count.
      var schema = GetDataConnection().GetConnectionProperty("schema");
      if (xG.RA(schema, "SuiteQL")) {
        return "suiteqloptions";
      }

      int track_cpp_support = MaxPagingThreads(GetDataConnection());

      // Zero and one both select serialpaging; for example, a thread property of 4 selects
      // parallelpaging unless MaxPagingThreads has forced the result to 1.
      if (track_cpp_support > 1) {
        return "parallelpaging";
      } else {
        return "serialpaging";
      }
    }

    /// <summary>
    /// Use version info to determine paging thread support
    /// </summary>
    /// <param name="connection">Native connection requested by user</param>
    /// <returns>Maximum available parameter threads for request</returns>
    private static int MaxPagingThreads(IDataConnection connection) {
      string text = connection.GetConnectionProperty(Bnw.Ly);
      bool flag = true;

      // flag stays true when xG.AI accepts the text or the text starts with "202"; for example,
      // "2023.1" keeps flag true and "19.1" clears it.
      if (!(xG.AI(text) || text.StartsWith("202"))) {
        flag = false;
      }

      int result = 0;
      try {
        // Any exception while reading or converting the property leaves result at 0, which HY
        // treats as serial paging.
        result = xG.RX(connection.GetConnectionProperty(Bnw.LH), 0);
      } catch (System.Exception){
        // ignored
      }

      // When flag is true and xG.AI returns false for the password property, result becomes 1
      // whatever Bnw.LH held; for example, 8 becomes 1 and the connection uses serialpaging.
      if (flag && !xG.AI(connection.GetConnectionProperty("password"))) {
        result = 1;
      }
      
      return result;
    }

    /// <summary>
    /// NetSuite server-side functions that are natively supported
    /// </summary>
    public static String[] d = new String[]{"ABS","ACOS","ADD_MONTHS","APPROX_COUNT_DISTINCT","ASCII","ASCIISTR","ASIN","ATAN","ATAN2","AVG","BFILENAME","BITAND","CASE","CEIL","CHARTOROWID","CHR","COALESCE","COMPOSE","CONCAT","CORR","CORR_K","CORR_S","COS","COSH","COUNT","COVAR_POP","COVAR_SAMP","CURRENT_DATE","CURRENT_TIMESTAMP","DECODE","DECOMPOSE","DENSE_RANK","EMPTY_BLOB","EMPTY_CLOB","EXP","EXPR","FLOOR","FROM_TZ","GREATEST","INITCAP","INSTR","ISNULL","LAST_DAY","LEAST","LENGTH","LENGTH2","LENGTH4","LENGTHB","LENGTHC","LN","LOCALTIMESTAMP","LOG","LOWER","LPAD","LTRIM","MAX","MEDIAN","MIN","MOD","MONTHS_BETWEEN","NANVL","NEW_TIME","NEXT_DAY","NLSSORT","NLS_INITCAP","NLS_LOWER","NLS_UPPER","NULLIF","NVL","NVL2","ORA_HASH","POWER","RANK","REGEXP_INSTR","REGEXP_REPLACE","REGEXP_SUBSTR","REMAINDER","REPLACE","ROUND","ROW_NUMBER","RPAD","RTRIM","SIGN","SIN","SINH","SOUNDEX","SQRT","SUBSTR","SUM","SYS_EXTRACT_UTC","TAN","TANH","TO_BINARY_DOUBLE","TO_BINARY_FLOAT","TO_CHAR","TO_CLOB","TO_DATE","TO_MULTI_BYTE","TO_NCHAR","TO_NCLOB","TO_NUMBER","TO_SINGLE_BYTE","TO_TIMESTAMP","TO_TIMESTAMP_TZ","TRANSLATE","TRUNC","TZ_OFFSET","UNISTR","UPPER","VSIZE","WIDTH_BUCKET"};
  }
}

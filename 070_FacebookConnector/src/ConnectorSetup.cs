/*
 * Sets up the connector's shared configuration and builds its data access stack. The static
 * constructor runs once, before any static member is used. It fills OptionBuilder with database
 * options and OperationTypes with a table from command text to handler class. CreateDataAccess
 * wraps a FacebookDataAccess in successive layers, each built from the connection and the layer
 * below it. Both static maps are shared by every caller.
 */
using System;

using EvdeFen.Sql;

namespace FacebookConnector {
  internal class ConnectorSetup {
    // Maps Command Text properties to command classes
    public static ParameterMap<string, Type> OperationTypes = new ParameterMap<string, Type>();
    public static ParameterMap<string, Type> ExtraOperationTypes = null;
    //DbOptionBuilder use to define all database specific options
    public static DbOptionBuilder OptionBuilder = new DbOptionBuilder();

    /// <summary>
    /// Because this runs before the first use of any static member, OptionBuilder and
    /// OperationTypes are complete before CreateDataAccess or any reader of the maps sees them.
    /// </summary>
    static ConnectorSetup() {
      OptionBuilder.Config(DbOptions.UseOAuth, "*");
      OptionBuilder.Config(DbOptions.HasEmbeddedOAuthToken, true);
      OptionBuilder.Config(DbOptions.NormalizationOptions, NormalizationOption.AddToDefaultNormalizations(""));
      OptionBuilder.Config(DbOptions.VirtualTables, new string[] {
        "CreateInsightSchema.MIROREL",
        "CreateAppInsightSchema.MIROREL"
      });
      OptionBuilder.Config(DbOptions.SupportsAccessMultipleIdSelect, true);
      // Options that name a handler register the class itself through typeof, not an instance of
      // it.
      OptionBuilder.Config(DbOptions.QueryEvaluation, typeof (FacebookQueryEvaluation));
      OptionBuilder.Config(DbOptions.QuerySlicer, typeof (FacebookPagesQueryRewriter));
      OptionBuilder.Config(DbOptions.DelayedOfflineFilters, new string[] {
        "AdEffectiveStatus"
      });
      OptionBuilder.Config(DbOptions.LinkedToDefaultInputs, new string[] {
        "AuthenticateAsPage",
        "Target"
      });
      OptionBuilder.Config(DbOptions.UseNewHttpApi, true);
      OptionBuilder.Config(DbOptions.OLAPHelpers, new string[] {
        "OLAPType=OLAPType",
        "Dimension=DIMENSION_NAME",
        "Heirarchy=HIERARCHY_NAME"
      });
      // Keys are full command texts. For example, the command text ending in TESTCONNECTION
      // resolves to TestConnectionOperation, and the one ending in DELETEOPERATION resolves to
      // GraphDeleteRequest.
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.CREATEADPREVIEW", typeof (PreviewConnector));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.SELECTOPERATION", typeof (FacebookQuery));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.RETRIEVEINSIGHTS", typeof (FacebookInsightsReader));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.INSERTOPERATION", typeof (FacebookInsertOperation));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.CREATEINSIGHTSCHEMA", typeof (CreateInsightSchemaRequest));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.GETACCESSTOKEN", typeof (FacebookOAuth));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.REFRESHOAUTHACCESSTOKEN", typeof (FacebookTokenRefresher));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.GETUSERAUTHORIZATIONURL", typeof (FacebookAuthorizer));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.UPDATEOPERATION", typeof (UpdateOperation));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.DELETEOPERATION", typeof (GraphDeleteRequest));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.TESTCONNECTION", typeof (TestConnectionOperation));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.UPLOADPHOTO", typeof (UploadPhotoOperation));
      OperationTypes.F("MELMETRO.FACEBOOKADOOPS.UPLOADVIDEO", typeof (UploadVideoOperation));
    }

    //Creates a DataAccess to be used with other classes
    //@returns  IDataAccess to be used with other classes
    public static IDataAccess CreateDataAccess(IDataConnection connection, DataAccessOptions options) {
      IDataAccess baseAccess;
      IDataAccess typedAccess;
      IDataAccess innerAccess;
      EnhancedQueryOptions handler;
      IDataAccess enhancedAccess;
      IDataAccess outerAccess;
      IDataAccess result;
      // Both branches build the same three inner layers: FacebookDataAccess, then TJT, then bE.
      // The EnhancedQuery branch only adds an EnhancedQueryDataAccess, with a fresh
      // OptionsHandler, between bE and Df. Df is therefore the outermost layer in both cases.
      if (options == DataAccessOptions.EnhancedQuery) {
        // The innermost layer gets null as its inner access, so nothing sits beneath it.
        baseAccess = new FacebookDataAccess(connection, null);
        typedAccess = new TJT(connection, baseAccess);
        innerAccess = new bE(connection, typedAccess);
        handler = new OptionsHandler();
        handler.r(true);
        enhancedAccess = new EnhancedQueryDataAccess(connection, innerAccess, handler);
        outerAccess = new Df(connection, enhancedAccess);
        result = outerAccess;
      } else {
        baseAccess = new FacebookDataAccess(connection, null);
        typedAccess = new TJT(connection, baseAccess);
        innerAccess = new bE(connection, typedAccess);
        outerAccess = new Df(connection, innerAccess);
        result = outerAccess;
      }
      return result;
    }

    /// <summary>
    /// A concrete EnhancedQueryOptions with no members of its own, so that CreateDataAccess has an
    /// instance to configure and hand to EnhancedQueryDataAccess.
    /// </summary>
    public sealed class OptionsHandler : EnhancedQueryOptions {
      public OptionsHandler() {
      }
    }
  }
}

/*
 * Sets up provider-wide configuration for a SQL layer and builds the per-connection chain of
 * data-access objects. The static constructor runs once, before any static member is first used.
 * It fills option builder A and the operation map h, and it registers scalar functions globally
 * through FunctionInformation.H. L then wraps an OperationDataAccess in yRl and wU, optionally a
 * DDL processor, and finally a DMLProcessor. ByK is the paging mode stored in A. It calls its
 * inherited V before delegating whenever the query is a SELECT with a non-empty GROUP BY.
 */
using System;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Security;
using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Support;
using EvdeFen.Sql.Support.Connection;
using EvdeFen.Sql.Support.Logging;
using EvdeFen.Sql.Support.Factory;
using EvdeFen.Sql.Support.Expressions;
using EvdeFen.Sql.Support.Resources;

namespace ehp220I {
    /// <summary>
    /// Holds its setup only in static members, so every caller in the process shares the same
    /// options and maps.
    /// </summary>
    internal class ProviderSetup {
        /// <summary>
        /// Maps upper-case dotted operation names to the classes that implement them; it is filled
        /// once by the static constructor.
        /// </summary>
        public static yzR<string, Type> h = new yzR<string, Type>();
        public static yzR<string, Type> s = null;
        /// <summary>
        /// Receives every Config call below, so its contents are complete only once the static
        /// constructor has finished.
        /// </summary>
        public static EvdeFen.Sql.DbOptionBuilder A = new DbOptionBuilder();
        
        static ProviderSetup() {
            // The string lists two normalization names, each with a leading minus, and
            // AddToDefaultNormalizations combines it with the default set.
            A.Config(DbOptions.NormalizationOptions, NormalizationOption.AddToDefaultNormalizations("-ImplicitNaturalJoin, -RemoveDistinctIfColumnUnique"));
            A.Config(DbOptions.UseSSL, true);
            A.Config(DbOptions.UseOAuth, "*");
            A.Config(DbOptions.SourceResolvesAliases, true);

            // A fresh ByK instance is stored as the paging mode, so its GROUP BY check in km
            // belongs to this configuration.
            A.Config(DbOptions.PagingMode, new ByK());
            A.Config(DbOptions.SupportsAccessMultipleIdSelect, true);

            // A single pattern made of the date, a literal T, the time with three
            // fractional-second digits, a space, and an offset from zzz; the time-and-offset part
            // renders like 14:05:09.123 +02:00.
            A.Config(DbOptions.TimeStampFormat, new string[] { "yyyy-MM-dd'T'HH:mm:ss.fff zzz" });
            A.Config(DbOptions.ReportsGMTTime, true);

            // Five names are listed: the four aggregates SUM, MIN, MAX and COUNT, plus DOCUMENT.
            A.Config(DbOptions.DynamicColumns, new string[] { "SUM", "MIN", "MAX", "COUNT", "DOCUMENT" });
            A.Config(DbOptions.SQLCapabilityCriteria, OB.v);
            A.Config(DbOptions.SupportsMultipleSchemas, true);
            A.Config(DbOptions.FlexibleSchema, true);
            // Here the option value is a Type and not an instance, as it is for
            // FunctionResolverExtension below.
            A.Config(DbOptions.QueryEvaluation, typeof(EvdeFen.Sql.Support.Evaluators.MemoryEvaluator));

            A.Config(DbOptions.SourceResolvesFunctions, "WithPrecedence");
            A.Config(DbOptions.FunctionResolverExtension, typeof(ext.com.evdefen.COSMOSDBADO.COSMOSDBADOFunctionResolverExtension));
            A.Config(DbOptions.IsBulkModeSupport, true);            
            A.Config(DbOptions.NonDefaultOWNERKeyWords, new string[] { "CreateSchema" });
            // One dialect instance serves both roles: GetRebuildOptions is called on it first,
            // then the same object is stored in A and registered with SqlParser.
            com.evdefen.COSMOSDBADO.COSMOSDBADODialect dialect = new com.evdefen.COSMOSDBADO.COSMOSDBADODialect();
            dialect.GetRebuildOptions();
            A.Config(DbOptions.Dialect, dialect);
            EvdeFen.Sql.SqlParser.RegisterDialectProcessor(dialect);

            // Twelve keys are added. EXECOPERATION sits under the COREOPS prefix and the rest
            // share a second prefix, so EXECOPERATION and EXECUTEOPERATION are distinct keys with
            // different types. A new operation needs its own key here.
            h.V("MELMETRO.COREOPS.EXECOPERATION", typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOExecOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.MULTITHREADCUD", typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOMultithreadCUDOper));
            h.V("MELMETRO.COSMOSDBADOOPS.MULTITHREADSELECT", typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOMultithreadSelectOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.SYSTABLES", typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOSysTablesOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.SYSTABLECOLUMNS", typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOSysTableColumnsOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.SYSSCHEMAS",typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOSysSchemasOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.SYSSPS",typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOSysProceduresOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.SYSSPPARAMS",typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOSysProcedureParamsOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.COSMOSDBEXECUTESP", typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOExcuteSPOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.TESTCONNECTION", typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOTestConnectionOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.COSMOSDBCREATESCHEMA", typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOCreateSchemaOperation));
            h.V("MELMETRO.COSMOSDBADOOPS.EXECUTEOPERATION",typeof(com.evdefen.COSMOSDBADO.operation.COSMOSDBADOUnifyExecOperation));

            // Each entry gives the name, the result type, the minimum and maximum argument counts,
            // and false. For example, LOG takes one or two arguments, PI takes none, and CONCAT
            // takes two to ten.
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ABS", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("CEILING", SqlTypes.Decimal, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("FLOOR", SqlTypes.Decimal, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("EXP", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("LOG", SqlTypes.Float, 1, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("LOG10", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ROUND", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("TRUNC", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("SQRT", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("SQUARE", SqlTypes.Float, 1, 1, false));
            // POWER is the only function in this table typed Double; the other math functions
            // return Float or Decimal.
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("POWER", SqlTypes.Double, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("SIGN", SqlTypes.Decimal, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ACOS", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ASIN", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ATAN", SqlTypes.Float, 1, 1, false));
            // ATN2 is registered with exactly two arguments.
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ATN2", SqlTypes.Float, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("COS", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("COT", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("DEGREES", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("PI", SqlTypes.Float, 0, 0, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("RADIANS", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("SIN", SqlTypes.Float, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("TAN", SqlTypes.Float, 1, 1, false));

            // These type-check functions each take exactly one argument and return Bit.
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("IS_ARRAY", SqlTypes.Bit, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("IS_BOOL", SqlTypes.Bit, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("IS_NULL", SqlTypes.Bit, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("IS_NUMBER", SqlTypes.Bit, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("IS_OBJECT", SqlTypes.Bit, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("IS_STRING", SqlTypes.Bit, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("IS_DEFINED", SqlTypes.Bit, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("IS_PRIMITIVE", SqlTypes.Bit, 1, 1, false));

            // LENGTH and INDEX_OF return Decimal, text results are NVarChar, and the STARTSWITH,
            // ENDSWITH and CONTAINS predicates return Bit.
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("LENGTH", SqlTypes.Decimal, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("CONCAT", SqlTypes.NVarChar, 2, 10, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("SUBSTRING", SqlTypes.NVarChar, 3, 3, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("STARTSWITH", SqlTypes.Bit, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ENDSWITH", SqlTypes.Bit, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("CONTAINS", SqlTypes.Bit, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("INDEX_OF", SqlTypes.Decimal, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("LEFT", SqlTypes.NVarChar, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("RIGHT", SqlTypes.NVarChar, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("LTRIM", SqlTypes.NVarChar, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("RTRIM", SqlTypes.NVarChar, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("LOWER", SqlTypes.NVarChar, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("UPPER", SqlTypes.NVarChar, 1, 1, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("REPLACE", SqlTypes.NVarChar, 3, 3, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("REPLICATE", SqlTypes.NVarChar, 2, 2, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("REVERSE", SqlTypes.NVarChar, 1, 1, false));

            //Array
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ARRAY_LENGTH", SqlTypes.Decimal, 1, 1, false));
            // ARRAY_CONTAINS and ARRAY_SLICE accept two or three arguments, and the
            // array-returning entries are typed NVarChar like text results.
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ARRAY_CONTAINS", SqlTypes.Bit, 2, 3, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ARRAY_CONCAT", SqlTypes.NVarChar, 2, 10, false));
            EvdeFen.Sql.Support.Expressions.FunctionInformation.H(new FunctionInformation("ARRAY_SLICE", SqlTypes.NVarChar, 2, 3, false));
        }

        /// <summary>
        /// Builds the data-access chain from the bottom up, each layer wrapping the one below: OperationDataAccess,
        /// then yRl, then wU, with DML processing always outermost.
        /// </summary>
        public static EvdeFen.Sql.IDataAccess L(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options) {
            EvdeFen.Sql.IDataAccess baseAccess;
            EvdeFen.Sql.IDataAccess middleAccess;
            EvdeFen.Sql.IDataAccess topAccess;
            EvdeFen.Sql.IDataAccess result;
            // Only an exact match with EnhancedQuery takes the longer path; every other option
            // value builds the chain without the DDL processor.
            bool enhanced = options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery;
            #region Data access chain

            if (enhanced) {
                // OperationDataAccess is the innermost layer and gets null as its inner access,
                // which ends the chain.
                baseAccess = new OperationDataAccess(connection, null);
                middleAccess = new yRl(connection, baseAccess);
                topAccess = new wU(connection, middleAccess);

                // Only this branch inserts the DDL processor, wrapping wU; the DML layer then
                // wraps the DDL processor instead of wU.
                EvdeFen.Sql.IDataAccess ddl = new com.evdefen.COSMOSDBADO.data.COSMOSDBADODDLProcessor(connection, topAccess);

                EvdeFen.Sql.IDataAccess dml = new EvdeFen.Sql.DataAccess.DMLProcessor(connection, ddl);
                result = dml;
            } else {
                // These are the same three inner layers as in the enhanced branch, built afresh on
                // this call.
                baseAccess = new OperationDataAccess(connection, null);
                middleAccess = new yRl(connection, baseAccess);
                topAccess = new wU(connection, middleAccess);
                
                EvdeFen.Sql.IDataAccess dml = new EvdeFen.Sql.DataAccess.DMLProcessor(connection, topAccess);
                result = dml;
            }

            #endregion
            // Callers get the outermost DMLProcessor, and each call creates new layer objects, so
            // no chain is shared between calls.
            return result;
        }
    }
    /// <summary>
    /// This paging mode differs from yBJ only in the GROUP BY check in km, and its constructor
    /// passes yBJ.q to the base.
    /// </summary>
    internal sealed class ByK : yBJ {
        public ByK() : base(yBJ.q) {
        }
        /// <summary>
        /// The cast happens only after the is check, so non-SELECT statements go straight to
        /// base.km. The null test comes before Size so that a missing group list does not throw.
        /// For example, SELECT a, COUNT(*) FROM t GROUP BY a has one grouping item, so V runs and
        /// then base.km. Without GROUP BY, only base.km runs.
        /// </summary>
        public override int km(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.SQLQuery query) {
            bool hasGroupBy = false;
            if (query.GetQuery().GetStatement() is EvdeFen.Sql.SqlSelectStatement) {
                EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)query.GetQuery().GetStatement();
                if (select.GetGroupBy() != null && select.GetGroupBy().Size() > 0) {
                    hasGroupBy = true;
                }
            }
            if (hasGroupBy) {
                this.V();
            }
            return base.km(connection, query);
        }
    }
}

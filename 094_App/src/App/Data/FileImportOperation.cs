/*
 * Produces a CreateSchema script for one table and returns it through one of three outlets:
 * written to FileName, written to the caller's stream:FileStream, or placed in FileData as GB
 * output. GenerateCreateSchemaString builds the script. It reads table and column metadata, marks
 * the table as generated, adds the rsdattr: inputs and decides on simple names, then passes all of
 * it to TypeMapper.w.
 */
namespace App.Data {
    using System;
    using System.IO;
    using EvdeFen.Sql;

    internal class FileImportOperation : CreateSchemaOperation, IRecordSink {
        public void AK(IListingContext r)
        {
            string createSchemaStatement = GenerateCreateSchemaString(r);
            string file = r.EC("FileName");
            StreamParameter input = (StreamParameter)r.EZ("stream:FileStream");
            String fileData = "";
            // FileName takes precedence over a stream, and FileData stays empty unless neither one
            // is given.
            if (!KeywordValidator.GC(file))
            {
                zG.k(r, createSchemaStatement, file, 2, false);
            }
            else if (input == null)
            {
                fileData = KeywordValidator.GB(createSchemaStatement);
            }
            else
            {
                // An IOException while writing to the stream is swallowed, and the result is still
                // reported as success.
                try
                {
                    input.EE(KeywordValidator
                            .rf(createSchemaStatement));
                }
                catch (IOException)
                {
                }
            }
            r.Vu("result", "success");
            r.Vu("FileData", fileData);
            r.us();
        }

        /// <summary>
        /// Generates the CreateSchema SQL string.
        /// </summary>
        /// <param name="r">
        ///            - The current operation request.
        /// </param>
        /// <returns>The create schema query.</returns>
        private string GenerateCreateSchemaString(IListingContext r)
        {
            NativeDataConnection conn = (NativeDataConnection)r.EZ("connection");
            conn.Y(dd.l,
                    "CreateSchema");
            string tableName = r.EC("TableName");
            string file = r.EC("FileName");
            if (!KeywordValidator.GC(file))
            {
                conn.Y(dd.blr,
                        "CreateSchema");
            }
            // Get our original TableInfo
            try
            {
                // _ignore_generateschemafiles is set to true only around the table and column
                // lookups below and set back to false right after them; a failure to set it either
                // way is ignored.
                conn.SetConnectionProperty("_ignore_generateschemafiles", "true");
            }
            catch (Exception ex)
            {
            }
            TableInfo origTableInfo = TypeMapper
                    .a(r, tableName, true);
            // Marks the table with other:isGeneratedTable=true before the file-dependent step g is
            // applied.
            origTableInfo = FileImportOperation.AddExtraInfo(origTableInfo, //$NON-NLS-1$
                    "other:isGeneratedTable", //$NON-NLS-1$
                    "true"); //$NON-NLS-1$
            origTableInfo = this.g(origTableInfo, file);
            ColumnInfo[] origColInfo = TypeMapper.f((EvdeFen.Sql.IDataConnection)conn, tableName);
            try
            {
                conn.SetConnectionProperty("_ignore_generateschemafiles", "false");
            }
            catch (Exception ex)
            {
            }
            ConnectionInfo mirorel_opts = r.uA();
            // We want to mix in MIROREL opts because some of them are really static
            // inputs
            string[] listOps = r.uW().uB("rsdattr:*");
            // Each name returned for rsdattr:* loses its prefix, so rsdattr:Foo becomes Foo, and
            // is stored with the operation's value for the full prefixed name.
            for (int i = 0; i < listOps.Length; ++i)
            {
                string listOp = listOps[i];
                mirorel_opts.Bl(StringSlicer.Y(listOp,
                        "rsdattr:".Length), //$NON-NLS-1$
                        r.EC(listOp));
            }
            // Simple names are used only when both the SimplifyNames input and the UseSimpleNames
            // connection property pass the Os check; the property is not read at all when the
            // input fails.
            bool simpleNames = KeywordValidator.Os(
                    r.EC("SimplifyNames"), //$NON-NLS-1$
                    true);
            if (simpleNames)
            {
                simpleNames = KeywordValidator
                        .Os(conn.GetConnectionProperty("UseSimpleNames"), //$NON-NLS-1$
                                true);
            }
            return TypeMapper.w(origTableInfo,
                    origColInfo, mirorel_opts, r.EC("GetOp"), r.EC("PostOp"), r //$NON-NLS-1$ //$NON-NLS-2$ //$NON-NLS-3$
                    .EC("MergeOp"), r.EC("DeleteOp"), r.EC("GetDeletedOp"), simpleNames); //$NON-NLS-1$ //$NON-NLS-2$ //$NON-NLS-3$
        }

        /// <summary>
        /// Adds new names used by CreateSchema output with schema extra
        /// information.
        /// </summary>
        /// <param name="oldTable">The original table info.</param>
        /// <param name="key">Extra information key to add</param>
        /// <param name="value">Extra information value to add</param>
        /// <returns>An updated table info with the new values.</returns>
        private static EvdeFen.Sql.TableInfo AddExtraInfo(EvdeFen.Sql.TableInfo oldTable, String key, String value)
        {
            // Extra info is rebuilt as a flat list that alternates name and value. Existing names
            // are lower-cased and the new pair goes last, so {Foo: x} plus the marker gives [foo,
            // x, other:isGeneratedTable, true]. A key that is already present is appended again,
            // not replaced.
            SchemaList<String> newExtraInfo = new SchemaList<String>();
            String[] oldExtraInfoNames = oldTable.ListExtraInfoNames();
            for (int i = 0; i < oldExtraInfoNames.Length; ++i)
            {
                String name = oldExtraInfoNames[i];
                String extraValue = oldTable.GetExtraInfo(name);
                newExtraInfo.Add(name.ToLower());
                newExtraInfo.Add(extraValue);
            }
            newExtraInfo.Add(key);
            newExtraInfo.Add(value);
            // A new TableInfo is returned with all other properties copied from oldTable.
            return new TableInfo(oldTable.GetCatalogName(),
                                    oldTable.GetSchemaName(), oldTable.GetTableName(), oldTable.GetTableType(),
                                    oldTable.GetProperties(), oldTable.GetRemark(),
                                    oldTable.GetIsHidden(), newExtraInfo);
        }
    }
}

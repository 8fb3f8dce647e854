/*
 * Creates a schema file for one table by running a SchemaCreateTask with TableName, FileName and
 * SimplifyNames set to false. When no FileName is given, the file name is built from the Location
 * setting as Location, then a slash, then TableName plus ".rsd". That path is rejected if it
 * resolves outside the Location folder, as a TableName like ../other would. When Overwrite is
 * true, StringUtils.d is called on the file name before the task runs.
 */
using System;
using EvdeFen.Sql;

namespace Couchbase.Provider {
	class SchemaCreator : CouchbaseContext, IResultHandler {
		public String GetSchemaPrefix() {
			String prefix = "";
			return prefix;
		}

		public void CreateSchema(QueryConnection request) {
			Initialize(request);
			SetConnectionOption("CreateSchema", ExecutionMode.V);
			RequireProperty("CreateSchema", "TableName");
			String tableName = request.Qu("TableName");
			String fileName = request.Qu("FileName");
			bool overwrite = StringUtils.nR(request.Qu("Overwrite"), false);
			if (StringUtils.Oj(fileName)) {
				String location = Settings.MI("Location");
				if (StringUtils.Oj(location)) {
					throw new CouchbaseException("Couchbase", "CreateSchema requires a FileName if the Location connection property is not set");
				}
				fileName = location;
				// Adding a trailing slash makes baseFolder and the joined file name share the same
				// folder prefix for the StartsWith check below.
				if (!fileName.EndsWith("\\") && !fileName.EndsWith("/")) {
					fileName += "/";
				}
				String baseFolder = System.IO.Path.GetFullPath(fileName);
				fileName = fileName + tableName + ".rsd";
				String fullName = System.IO.Path.GetFullPath(fileName);
				if (!fullName.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase)) {
					throw new CouchbaseException("Couchbase", "CreateSchema requires a TableName that resolves to a file inside the Location folder");
				}
			}
			if (overwrite) {
				StringUtils.d(fileName);
			}
			QueryOptions output = request.QC();
			output.Rf("TableName", tableName);
			output.Rf("FileName", fileName);
			output.Rf("SimplifyNames", "false");
			request.Tu(new SchemaCreateTask(), output);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;
using EvdeFen.Sql.Builders;
using EvdeFen.Sql.Executors;
using ASPNET = EvdeFen.Sql.ASPNET;
using EVALExecutors = EvdeFen.Sql.Executors.EVAL.Executors;
using Expression = EvdeFen.Sql.Executors.EVAL.Expression;
using ExpressionExecutor = EvdeFen.Sql.Executors.EVAL.Executors.ExpressionExecutor;
using DataParser = EvdeFen.Sql.Executors.EVAL.Executors.DataParser;
using EvdeFen.Core.Common.Crypto.SSH;

namespace djo250e {
	internal class ColumnMetadataOperation : GGD, IOperation, IRowSink, Gw {
		internal bool supportNativeDataType;

		private TC columnTypes;

		public string Ir() {
			return "";
		}

		public void sC(OperationContext context) {
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)context.pD("connection");
			TB typeOptions = TB.v();
			typeOptions.u = true;
			typeOptions.S = TextUtil.aW(connection.GetConnectionProperty("EnablePlatformDateTimeParsing"), true);
			columnTypes = new TC(typeOptions);
			string typeDetectionScheme = TextUtil.aT(context.bj("TypeDetectionScheme"), "rowscan");
			detectTypesByRowScan = TextUtil.au(typeDetectionScheme, "rowscan");
			supportNativeDataType = TextUtil.aW(context.bj("SupportNativeDataType"), false);
			string dataModelName = TextUtil.aT(context.bj("DataModel"), "DOCUMENT").ToUpper();
			if (dataModelName.Equals("DOCUMENT")) {
				dataModel = 0;
			} else if (dataModelName.Equals("FLATTENEDDOCUMENTS")) {
				dataModel = 1;
			} else if (dataModelName.Equals("RELATIONAL")) {
				dataModel = 2;
			} else {
				throw yw.N(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.METADATA, 327683, new StringBuilder("Invalid DataModel specified: ").Append(dataModelName).ToString()));
			}
			string jsonFormatName = TextUtil.aT(context.bj("JSONFormat"), "JSON").ToUpper();
			if (jsonFormatName.Equals("JSON")) {
				jsonFormat = 0;
			} else if (jsonFormatName.Equals("JSONROWS")) {
				jsonFormat = 1;
			} else if (jsonFormatName.Equals("LDJSON")) {
				jsonFormat = 2;
			} else {
				throw yw.N(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.METADATA, 327683, new StringBuilder("Invalid JSONFormat specified: ").Append(jsonFormatName).ToString()));
			}
			QzL resultPaths = new QzL();
			if (!TextUtil.jY(context.bj("resultcodexpath"))) {
				resultPaths.e(context.bj("resultcodexpath"), "resultcodexpath");
			}
			if (!TextUtil.jY(context.bj("resultsuccesscode"))) {
				resultPaths.e(context.bj("resultsuccesscode"), "resultsuccesscode");
			}
			if (!TextUtil.jY(context.bj("errormsgxpath"))) {
				resultPaths.e(context.bj("errormsgxpath"), "errormsgxpath");
			}
			rowScanDepth = TextUtil.aS(context.bj("RowScanDepth"), 100);
			this.pathDelimiter = TextUtil.aT(context.bj("pathdelimiter"), new StringBuilder().Append('.').ToString())[0];
			parentTableName = context.bj("parenttablename");
			keyColumnName = TextUtil.aT(context.bj("keycolumnname"), "_id");
			this.columnPrefixDelimiter = TextUtil.aT(context.bj("columnprefixdelimiter"), ":");
			escapeXPathCharacters = TextUtil.aO(context.bj("escapexpathcharacters"), false);
			bool hasRepeatElements = false;
			if (jsonFormat == 1) {
				dvs = new KQ(context);
				dvs.g((Gw)this);
				dvs.v(resultPaths);
				dvs.O(context.bj("columnspath"));
				dvs.i(context.bj("columnnamepath"));
				dvs.d(context.bj("rowvaluepath"));
				dvs.J(context.bj("rowspath"));
				dvs.S(TextUtil.aT(context.bj("qualifycolumns"), "none"));
				dvs.L(TextUtil.aS(context.bj("dropprefixcount"), 0));
				dvs.ge(TextUtil.aS(context.bj("flattenrowlimit"), 0));
				dvs.k();
			} else {
				dvr = new TableNamingTracker(context);
				dvr.H((IRowSink)this);
				dvr.q(false);
				dvr.c(this.pathDelimiter);
				dvr.g(TextUtil.aT(context.bj("qualifycolumns"), "none"));
				dvr.v(TextUtil.aS(context.bj("dropprefixcount"), 0));
				dvr.O(TextUtil.aS(context.bj("flattenrowlimit"), 0));
				dvr.bR(TextUtil.aW(context.bj("pushrowsfornullrepeat"), true));
				dvr.Yf(escapeXPathCharacters);
				((TableNamingTracker)dvr).a(false);
				((TableNamingTracker)dvr).J(dataModelName);
				((TableNamingTracker)dvr).H(TextUtil.aW(context.bj("pushkeycolumn"), true));
				((TableNamingTracker)dvr).t(keyColumnName);
				((TableNamingTracker)dvr).w(TextUtil.aT(context.bj("prefixcolumns"), "NONE"));
				((TableNamingTracker)dvr).g(this.columnPrefixDelimiter);
				((TableNamingTracker)dvr).c(parentTableName);
				((TableNamingTracker)dvr).y(TextUtil.aT(context.bj("parenttablepath"), ""));
				((TableNamingTracker)dvr).M(TextUtil.aS(context.bj("FlattenArrays"), 0));
				((TableNamingTracker)dvr).L(TextUtil.aW(context.bj("FlattenObjects"), true));
				((TableNamingTracker)dvr).v(TextUtil.aT(context.bj("tableidentificationoptions"), GGD.ss));
				((TableNamingTracker)dvr).a(TextUtil.aT(context.bj("roottablename"), "json"));
				((TableNamingTracker)dvr).N(TextUtil.aT(context.bj("acceptcontenttype"), ""));
				if (jsonFormat == 2) {
					dvr.bA("LDJSON");
				}
				jjh<string> repeatElements = new jjh<string>();
				for (int index = 0; index < context.QQ().pG("repeatelement"); index++) {
					hasRepeatElements = true;
					repeatElements.Add(context.CC("repeatelement", index));
					if (TextUtil.aW(context.bj("pushrepeatelementname"), false) && TextUtil.aT(context.CC("repeatelement", index), "").EndsWith(DocumentReaderBase.h)) {
						string elementPath = DocumentReaderBase.x(context.CC("repeatelement", index));
						string[] segments = TextUtil.JN(elementPath, '/');
						repeatElementNames.e(elementPath, segments[segments.Length - 2]);
					}
				}
				for (int index = 0; index < context.QQ().pG("subrepeatelement"); index++) {
					repeatElements.Add(context.CC("subrepeatelement", index));
				}
				if (repeatElementNames.k() > 0) {
					dvr.N(repeatElementNames);
				}
				jjh<string> repeatPaths = new jjh<string>();
				excludedColumnPatterns = new jjh<string>();
				for (int index = 0; index < context.QQ().pG("excludecolumnpaths"); index++) {
					string excludePath = DocumentReaderBase.x(context.CC("excludecolumnpaths", index));
					string relativePath = excludePath;
					if (repeatPaths.Yn() == 0) {
						for (int repeatIndex = 0; repeatIndex < context.QQ().pG("repeatelement"); repeatIndex++) {
							repeatPaths.Add(DocumentReaderBase.x(context.CC("repeatelement", repeatIndex)));
						}
						if (repeatPaths.Yn() == 0) {
							repeatPaths.Add(DocumentReaderBase.x("/"));
						}
						for (int repeatIndex = 0; repeatIndex < context.QQ().pG("subrepeatelement"); repeatIndex++) {
							repeatPaths.Add(DocumentReaderBase.x(context.CC("subrepeatelement", repeatIndex)));
						}
					}
					QzT<string> enumerator = repeatPaths.k();
					try {
						while (enumerator.MoveNext()) {
							string repeatPath = enumerator.Current;
							if (excludePath.StartsWith(repeatPath)) {
								if (excludePath.Length == repeatPath.Length) {
									relativePath = null;
								} else {
									relativePath = QzS.i(excludePath, repeatPath.Length + 1);
								}
								break;
							}
						}
					} finally {
						if (enumerator != null) {
							((IDisposable)enumerator).Dispose();
						}
					}
					if (!TextUtil.jY(relativePath)) {
						string pattern = Kx.g(relativePath, this.pathDelimiter);
						if (pattern.EndsWith(DocumentReaderBase.h)) {
							pattern += ".";
						}
						pattern = TextUtil.Ez(pattern, "*", new StringBuilder().Append('%').ToString());
						excludedColumnPatterns.Add(pattern);
					}
				}
				dvr.YG(repeatElements);
			}
			g(context, context.CC("uri", 0));
			if (base.k != null) {
				throw base.k;
			}
			if (jsonFormat == 1 && columnNames == null && columnNamesByLowerCase.k() > 0) {
				columnNames = new string[columnNamesByLowerCase.k()];
				int position = 0;
				QzQ keys = columnNamesByLowerCase.P();
				while (keys.Uh()) {
					string columnName = columnNamesByLowerCase.N((string)keys.UG());
					columnNames[position] = columnName;
					columnTypes.P(columnName, "string");
					position++;
				}
			}
			bool pushKeyColumn = TextUtil.aW(context.bj("pushkeycolumn"), true);
			if (jsonFormat != 1 && dataModel == 2 && columnNames == null && pushKeyColumn) {
				if (hasRepeatElements) {
					context.Cs("@isschema", "true");
					context.Cs("TableName", context.bj("TableName"));
					context.Cs("Required", "false");
					context.Cs("IsReadOnly", "true");
					context.Cs("Description", "This is a generated column, no description is available.");
					context.Cs("IsKey", "true");
					context.Cs("ColumnName", keyColumnName);
					context.Cs("DataTypeName", "string");
					context.Qb();
				}
				if (!TextUtil.jY(parentTableName)) {
					context.Cs("@isschema", "true");
					context.Cs("TableName", context.bj("TableName"));
					context.Cs("Required", "false");
					context.Cs("IsReadOnly", "true");
					context.Cs("Description", "This is a generated column, no description is available.");
					context.Cs("IsKey", "true");
					context.Cs("ColumnName", new StringBuilder().Append(parentTableName).Append(keyColumnName).ToString());
					context.Cs("DataTypeName", "string");
					context.Qb();
				}
			}
			WriteSchema(context);
		}

		public void YI(OperationContext context) {
			ScanRow(context);
		}

		public void YY(OperationContext context) {
			string columnName = context.QU().po(KQ.j);
			if (!TextUtil.jY(columnName)) {
				columnNamesByLowerCase.w(columnName.ToLower(), columnName);
			}
		}

		public void Yn(OperationContext context) {
			ScanRow(context);
		}

		private void ScanRow(OperationContext context) {
			rowCount++;
			if (rowScanDepth > 0 && rowCount > rowScanDepth) {
				R();
			} else {
				NamedValues row = context.QU();
				if (columnNames == null || columnNames.Length < ((QzL)row.QZ()).k()) {
					if (excludedColumnPatterns.Yn() > 0) {
						jjh<string> includedColumns = new jjh<string>();
						QzQ columns = TextUtil.ro((QzL)row.QZ());
						while (columns.Uh()) {
							string column = (string)columns.UG();
							bool isParentKey = QzS.w(column, string.Concat(parentTableName, keyColumnName));
							QzT<string> enumerator = excludedColumnPatterns.k();
							try {
								while (enumerator.MoveNext()) {
									string excludePattern = enumerator.Current;
									if (isParentKey) {
										break;
									}
									if (TextUtil.au(excludePattern, column)) {
										column = null;
										break;
									}
									string prefix = excludePattern.EndsWith(".") ? excludePattern : string.Concat(excludePattern, ".");
									if (TextUtil.bK(prefix, column)) {
										column = null;
										break;
									}
								}
							} finally {
								if (enumerator != null) {
									((IDisposable)enumerator).Dispose();
								}
							}
							if (column != null) {
								includedColumns.Add(column);
							}
						}
						columnNames = new string[includedColumns.Yn()];
						columnOrdinals = new int[includedColumns.Yn()];
						for (int index = 0; index < includedColumns.Yn(); index++) {
							columnNames[index] = columnNamesByLowerCase.ContainsKey(includedColumns.oV(index)) ? columnNamesByLowerCase.N(includedColumns.oV(index)) : includedColumns.oV(index);
							columnOrdinals[index] = (int)((QzL)row.QZ()).x(includedColumns.oV(index));
						}
					} else {
						columnNames = new string[((QzL)row.QZ()).k()];
						columnOrdinals = new int[((QzL)row.QZ()).k()];
						QzQ columns = TextUtil.ro((QzL)row.QZ());
						while (columns.Uh()) {
							string column = (string)columns.UG();
							int ordinal = (int)((QzL)row.QZ()).x(column);
							columnNames[ordinal] = columnNamesByLowerCase.ContainsKey(column) ? columnNamesByLowerCase.N(column) : column;
							columnOrdinals[ordinal] = ordinal;
						}
					}
				}
				for (int index = 0; index < columnNames.Length; index++) {
					if (row.pG(columnOrdinals[index]) > 1) {
						if (!repeatedColumns.ContainsKey(columnNames[index])) {
							repeatedColumns.w(columnNames[index], index);
						}
						columnTypes.B(columnNames[index], "string");
					}
					string value = row.sT(columnOrdinals[index], 0);
					bool wasQuoted = false;
					if (!TextUtil.jY(value) && !columnTypes.P(columnNames[index]).Equals("string")) {
						int length = value.Length;
						if (length > 0 && value[0] == '"' && value[length - 1] == '"') {
							value = QzS.v(value, 1, length - 1);
							wasQuoted = true;
						}
					}
					string detectedType = columnTypes.P(columnNames[index], value);
					bool isNonTextType = detectedType.Equals("integer") || detectedType.Equals("long") || detectedType.Equals("double") || detectedType.Equals("boolean") || detectedType.Equals("decimal");
					if (!detectTypesByRowScan || (wasQuoted && isNonTextType)) {
						columnTypes.B(columnNames[index], "string");
					}
				}
			}
		}

		private void WriteSchema(OperationContext context) {
			if (columnNames == null) {
				return;
			}
			if (TextUtil.aW(context.bj("sorttablecolumns"), true)) {
				bool sortByOrdinal = TextUtil.aW(context.bj("sorttablecolumnsordinal"), false);
				columnNames = TextUtil.bl(columnNames, sortByOrdinal);
			}
			bool hasPrefixRenames = dvr != null && ((TableNamingTracker)dvr).J().k() > 0;
			bool hasKeyColumnRenames = dvr != null && ((TableNamingTracker)dvr).i().k() > 0;
			context.QU().QZ().Clear();
			context.QU().UA().Clear();
			System.Collections.Generic.HashSet<string> usedNames = new System.Collections.Generic.HashSet<string>();
			QxM<string, string> parentPaths = new QxM<string, string>();
			TextBuilder pathBuilder = new TextBuilder();
			if (dvr != null) {
				for (int index = 0; index < columnNames.Length; index++) {
					string xPath;
					if (repeatElementNames.k() > 0 && TextUtil.aT(dvr.p().N(columnNames[index]), "").EndsWith("[nameElement]")) {
						string elementPath = dvr.p().N(columnNames[index]);
						xPath = ToXPath(QzS.v(elementPath, 0, elementPath.Length - 13));
					} else {
						xPath = ToXPath(dvr.p().N(columnNames[index]));
					}
					pathBuilder.O(0);
					jjh<string> segments = GGD.N(xPath, escapeXPathCharacters, true);
					if (segments.Yn() > 1) {
						for (int segmentIndex = 0; segmentIndex < segments.Yn() - 1; segmentIndex++) {
							string segment = segments.oV(segmentIndex);
							pathBuilder.mE('/').mE(segment);
							parentPaths.w(pathBuilder.ToString(), GGD.sv);
						}
					}
				}
			}
			for (int index = 0; index < columnNames.Length; index++) {
				context.QU().pU(true);
				string columnName = TextUtil.Ez(columnNames[index], " ", "_");
				columnName = TextUtil.Ez(columnName, "*", new StringBuilder().Append(this.pathDelimiter).ToString());
				context.Cs("@isschema", "true");
				context.Cs("TableName", context.bj("TableName"));
				context.Cs("Required", "false");
				context.Cs("IsReadOnly", "true");
				context.Cs("Description", "This is a generated column, no description is available.");
				bool isKeyOrReference = false;
				string xPath = null;
				if (dvr != null) {
					if (hasPrefixRenames) {
						int prefixLength = columnName.LastIndexOf(this.columnPrefixDelimiter) + 1;
						string prefix = QzS.v(columnName, 0, prefixLength);
						if (((TableNamingTracker)dvr).J().ContainsKey(prefix)) {
							prefix = ((TableNamingTracker)dvr).J().N(prefix);
							columnName = prefix + QzS.i(columnName, prefixLength);
						}
					}
					if (repeatElementNames.k() > 0 && TextUtil.aT(dvr.p().N(columnNames[index]), "").EndsWith("[nameElement]")) {
						string elementPath = dvr.p().N(columnNames[index]);
						xPath = ToXPath(QzS.v(elementPath, 0, elementPath.Length - 13));
						context.Cs("other:pushElementName", "true");
					} else {
						xPath = ToXPath(dvr.p().N(columnNames[index]));
					}
					if (((TableNamingTracker)dvr).c().Contains(columnNames[index])) {
						context.Cs("IsKey", "true");
						isKeyOrReference = true;
					} else if (hasKeyColumnRenames && ((TableNamingTracker)dvr).i().ContainsKey(columnNames[index])) {
						columnName = ((TableNamingTracker)dvr).i().N(columnNames[index]);
						context.Cs("IsKey", "true");
						isKeyOrReference = true;
					} else {
						context.Cs("IsKey", "false");
					}
					if (((TableNamingTracker)dvr).H().Contains(columnNames[index])) {
						if (!TextUtil.jY(parentTableName)) {
							context.Cs("References", FormatReference(parentTableName, keyColumnName));
						} else {
							context.Cs("References", FormatReference(columnNames[index].Substring(0, columnNames[index].Length - keyColumnName.Length), keyColumnName));
						}
						isKeyOrReference = true;
					}
				} else if (dvs != null) {
					xPath = columnNames[index];
				}
				bool isParentElement = dvr != null && parentPaths.ContainsKey(xPath);
				context.Cs("other:xPath", xPath);
				if (!escapeXPathCharacters && dvr != null && ((TableNamingTracker)dvr).x()) {
					if (columnName.IndexOf("~bs~") >= 0) {
						columnName = TextUtil.Ez(columnName, "~bs~", string.Concat(this.pathDelimiter));
					}
					if (columnName.IndexOf("~fs~") >= 0) {
						columnName = TextUtil.Ez(columnName, "~fs~", string.Concat(this.pathDelimiter));
					}
				}
				columnName = TextUtil.c(usedNames, columnName, true);
				context.Cs("ColumnName", columnName);
				string dataType = isKeyOrReference || isParentElement ? "string" : columnTypes.P(columnNames[index]);
				string sizeAttribute = "NumericPrecision";
				if (dataType.Equals("currency")) {
					dataType = "decimal";
				}
				if (dataType.Equals("decimal")) {
					sizeAttribute = null;
				}
				context.Cs("DataTypeName", dataType);
				if (supportNativeDataType && dvr != null) {
					string nativeType = ((Kj)(TableNamingTracker)dvr).e(xPath);
					if ("array".Equals(nativeType)) {
						context.Cs("SystemDataType", "JSONArray");
					} else if ("object".Equals(nativeType)) {
						context.Cs("SystemDataType", "JSONObject");
					}
				}
				if (dataType.Equals("string")) {
					sizeAttribute = "ColumnSize";
				} else if (dataType.Equals("boolean") || dataType.Equals("date") || dataType.Equals("datetime")) {
					sizeAttribute = null;
				}
				if (sizeAttribute != null) {
					context.Cs(sizeAttribute, string.Concat(columnTypes.k(columnNames[index])));
				}
				context.Qb();
			}
			if (TextUtil.aW(context.bj("includeresourcecolumns"), false)) {
				context.QU().pU(true);
				context.QU().pf("*");
				context.Cs("@isschema", "true");
				context.Cs("ColumnName", H);
				context.Cs("TableName", context.bj("TableName"));
				context.Cs("Required", "false");
				context.Cs("IsReadOnly", "true");
				context.Cs("Description", "The URI of the XML Resource.");
				context.Qb();
			}
		}

		private string FormatReference(string tableName, string columnName) {
			return new StringBuilder().Append('[').Append(tableName).Append("].[").Append(columnName).Append(']').ToString();
		}

		private string ToXPath(string path) {
			if (path.IndexOf('.') < 0 && dvr != null && !escapeXPathCharacters && !((TableNamingTracker)dvr).x()) {
				return path;
			}
			TextBuilder builder = new TextBuilder();
			jjh<string> segments = GGD.M(path, false, '\\');
			for (int index = 0; index < segments.Yn(); index++) {
				builder.mE("/");
				string segment = segments.oV(index);
				bool needsBrackets = false;
				if (!escapeXPathCharacters && dvr != null && ((TableNamingTracker)dvr).x()) {
					if (segment.IndexOf("~bs~") >= 0) {
						segment = TextUtil.Ez(segment, "~bs~", "\\");
						needsBrackets = true;
					}
					if (segment.IndexOf("~fs~") >= 0) {
						segment = TextUtil.Ez(segment, "~fs~", "/");
						needsBrackets = true;
					}
				} else if (escapeXPathCharacters && (segment.IndexOf('/') >= 0 || segment.IndexOf('\\') >= 0)) {
					needsBrackets = true;
				} else if (segment.IndexOf('.') >= 0) {
					needsBrackets = true;
				}
				if (needsBrackets) {
					if (escapeXPathCharacters) {
						segment = GGD.J(segment);
					}
					builder.mE("[").mE(segment).mE("]");
				} else {
					builder.mE(segment);
				}
			}
			return builder.ToString();
		}

		internal bool detectTypesByRowScan = true;

		internal char pathDelimiter = '.';

		internal int rowScanDepth = 0;

		internal jjh<string> excludedColumnPatterns = new jjh<string>();

		internal int dataModel = 0;

		internal int jsonFormat = 0;

		internal string parentTableName = "";

		internal string keyColumnName = "";

		internal string columnPrefixDelimiter = ":";

		internal QzL repeatElementNames = new QzL();

		internal string[] columnNames = null;

		internal int[] columnOrdinals = null;

		internal QxM<string, int> repeatedColumns = new QxM<string, int>();

		internal int rowCount = 0;

		internal QxM<string, string> columnNamesByLowerCase = new QxM<string, string>();

		private bool escapeXPathCharacters = false;

		public static string H = "_ResourceURI";
	}
}

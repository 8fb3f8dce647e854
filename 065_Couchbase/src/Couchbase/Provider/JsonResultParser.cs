using System;
using System.Collections;
using System.Collections.Generic;

namespace Couchbase.Provider {
	
	// Parses the query results, and passes each row to the result collector
	internal class JsonResultParser : IJsonHandler {
		// Holds errors to report back at close method.
		private CouchbaseException error;

		// Holds the values of the current row
		private System.Collections.ArrayList row;
		private bool [] valueFlags;
		private ResultCollector collector;
		private System.Collections.Hashtable columnIndexes;
		private JsonParser parser;
		private int state;
		private int depth;
		private string currentKey;
		private PathBuilder valueBuilder;
		private bool nullValue;
		private bool currentFlag;
		// Rebuilds nested values of the current row
		private JsonWriter valueWriter;

		private KeyedDictionary<string, string> columnCasing;

		// Keeps track of the original casing of the columns received in the documents
		private KeyedDictionary<string, string> originalNames;

		// What to use for the field holding the whole row
		private string aggregateField;
		// Used to aggregate results from multiple fields
		private JsonWriter aggregateWriter;
		
		public JsonResultParser(ResultCollector collector, string aggregateField, KeyedDictionary<string, string> columnCasing) {
			state = 0;
			this.collector = collector;
			columnIndexes = new System.Collections.Hashtable();
			this.columnCasing = columnCasing;
			originalNames = new KeyedDictionary<string, string>();
			
			valueBuilder = new PathBuilder();
			valueWriter = new JsonWriter();
			if (aggregateField != null) {
				this.aggregateField = aggregateField;
				aggregateWriter = new JsonWriter();
			}
			parser = new JsonParser();
			parser.a(this);
			parser.L(false);
			parser.s(false);
			parser.M("CacheContent=false");
			parser.M("FireEventsOnBrackets=True");
		}

		public void Feed(char[] buffer, int offset, int length) {
			parser.g(buffer, offset, length);
		}
		public void ThrowIfFailed() {
			if (error != null) throw error;
		}
		public void HandleString(string token) {
			// Parse rows from the results of the query, and save them.
			// The "results" tag appears before the beginning of each row object,
			// and "}" or "]" appears after the end of a row.
			// When the number of tags open hits 0, the row is completed.
			// Also, record the error keys here to report them later
			if (error != null) {
				// Ignore other events
			} else {
				if (aggregateWriter != null && state >= 2)
					aggregateWriter.WriteToken(token);
				switch (state) {
				case 0:
					if (token.Equals("results")) {
						// Get ready to read a row
						state = 1;
					} else if (token.Equals("errors")) {
						// Set state to grab the error
						state = 10;
					}
					break;
				case 10:
					if (token.Equals("msg")) {
						// Send error as result of close()
						state = 11;
					}
					break;
				case 1:
					if (token.Equals("{")) {
						// Start a new row
						state = 2;
						
						row = new System.Collections.ArrayList();
						while (columnIndexes.Count > row.Count) row.Add(null);
						
						EnsureFlagCapacity(columnIndexes.Count);
						for (int i = 0; i < valueFlags.Length; i++)
							valueFlags[i] = false;
						if (aggregateWriter != null) {
							aggregateWriter.Reset();
							aggregateWriter.WriteToken(token);
						}
					}
					break;
				case 2:
					// Grab key, switch to value state
					currentKey = token;
					valueBuilder.J(0);
					nullValue = false;
					state = 3;
					break;
				case 3:
					// Get ready to collect a complete value, and push on valueWriter elements
					// until a complete object has been completed
					depth = 1;
					state = 4;
					valueWriter.Reset();
					valueWriter.WriteToken(token);
					break;
				case 4:
					// Aggregate "arrays of objects" that need to be shoved into a single field
					valueWriter.WriteToken(token);
					if (token.Equals("{") || token.Equals("[")) {
						depth++;
					}
					break;
				default:
					break;
				}
			}
		}
		public void HandleEnd(string token) {
			if (error != null) {
				// Ignore other events
			} else {
				if (state >= 2 && aggregateWriter != null)
					aggregateWriter.CloseToken(token);
				switch (state) {
				case 1:
					if (token.Equals("results")) {
						state = 0;
					}
					break;
				case 2:
					// The row is complete
					state = 1;
					if (aggregateWriter != null) {
						StoreValue(aggregateField, aggregateWriter.ToString(), false);
					}
					try {
						collector.s(originalNames, columnIndexes, row, valueFlags);
					} catch (CouchbaseException e) {
						error = e;
					}
					break;
				case 3:
					// Store the value for the key
					state = 2;
					StoreValue(currentKey, (nullValue ? null : valueBuilder.ToString()), currentFlag);
					break;
				case 4:
					// Done aggregating a complete "array of objects" field
					valueWriter.CloseToken(token);
					if (token.Equals("}") || token.Equals("]")) {
						depth--;
					}
					if (depth == 0) {
						state = 3;
						nullValue = false;
						valueBuilder.Ml(valueWriter.ToString());
					}
					break;
				default:
					break;
				}
			}
		}
		public void HandleValue(string value) {
			if (error != null) {
				// Ignore events
			} else {
				if (aggregateWriter != null && state >= 2)
					aggregateWriter.WriteRaw(value);
				switch (state) {
				case 4:
					valueWriter.WriteRaw(value);
					break;
				case 3:
					// Add the value
					switch (parser.v()) {
					case 5:
						currentFlag = false;
						nullValue = true;
						break;
					case 3:
					case 4:
						currentFlag = false;
						valueBuilder.Ml(value);
						break;
					default:
						currentFlag = true;
						StringUtils.GS(value, true, valueBuilder);
						break;
					}
					break;
				case 11:
					error = new CouchbaseException("Couchbase", "Received error from server: " + StringUtils.RR(value));
					break;
				default:
					// We're in some other kind of tag and don't care
					break;
				}
			}
		}
		public void HandleNumber(int code, string text) {}
		public void OnKey(string s) {}
		public void OnRaw(string s) {}
		public void OnStartObject() {}
		public void OnEndObject() {}
		private void StoreValue(string key, string value, bool flag) {
			// Get original casing from given mapping
			string str;
			if (columnCasing != null && columnCasing.ContainsKey(key)) {
				str = columnCasing.L(key);
			} else {
				// assume lowercase
				str = key.ToLower();
			}
			
			if (columnIndexes.ContainsKey(str)) {
				// Index is known already
				int ind = (int) columnIndexes[str];
				row[ind] = value;
				EnsureFlagCapacity(ind + 1);
				valueFlags[ind] = flag;
			} else {
				// It's new
				// save casing
				int ind = columnIndexes.Count;
				columnIndexes[str] = ind;
				originalNames.L(str, key);
				row.Add(value);
				EnsureFlagCapacity(ind + 1);
				valueFlags[ind] = flag;
			}
		}
		
		private void EnsureFlagCapacity(int size) {
			size = System.Math.Max(size, 16);
			
			if (valueFlags == null) {
				valueFlags = new bool[size];
			} else if (valueFlags.Length < size) {
				int nLen;
				for (nLen = valueFlags.Length * 2; nLen < size; nLen *= 2);
				bool [] newFlags = new bool[nLen];
				ArrayUtils.k(valueFlags, 0, newFlags, 0, valueFlags.Length);
				valueFlags = newFlags;
			}
		}
	}
	// Rebuilds JSON text from the parser's events, inserting
	// commas and colons where needed.
	internal sealed class JsonWriter {
		// Used to accumulate the JSON text
		private PathBuilder buffer;
		// Tracks whether a comma should be inserted before an element
		private ValueStack<bool> commaStack;
		// Whether a key was just written
		private bool afterKey;
		
		public JsonWriter() {
			buffer = new PathBuilder();
			commaStack = new ValueStack<bool>();
			afterKey = false;
		}
		public void Reset() {
			buffer.J(0);
			commaStack.N();
			afterKey = false;
		}
		// Returns the JSON built
		public override string ToString() {
			// if empty object, make empty string
			string val = buffer.ToString();
			if (val.Equals("[]") || val.Equals("{}")) {
				return "";
			} else {
				return val;
			}
		}
		// For situations when a new element is encountered. Checks whether
		// a comma needs to be inserted, and does it if so, updating parser state
		private void AddSeparator() {
			if (commaStack.d() == 0) {
				// Stack is empty
				// Don't need a comma
			} else if (afterKey) {
				// by definition can't have a value if the key just got parsed
				afterKey = false;
			} else if (commaStack.s()/*Peek()*/) {
				// need a comma
				buffer.Ml(",");
			} else {
				// flip the bool
				commaStack.Y();
				commaStack.i(true);
			}
		}
		
		// Writes a "{" or "[" token, or a key
		public void WriteToken(string token) {
			if (token.Equals("{")) {
				// opening a new json object
				AddSeparator();
				commaStack.i(false);
				buffer.Ml(token);
			} else if (token.Equals("[")) {
				// opening a new json array
				AddSeparator();
				commaStack.i(false);
				buffer.Ml(token);
			} else {
				AddSeparator();
				StringUtils.z(token, true, buffer);
				// have to separate json labels from values with a ":"
				buffer.Ml(":");
				// make sure we don't try to add a comma
				afterKey = true;
			}
		}
		
		// Pops the stack if appropriate
		public void CloseToken(string token) {
			if (token.Equals("}") || token.Equals("]")) {
				commaStack.Y();
				buffer.Ml(token);
			}
		}
		
		// Only meant for primitives
		public void WriteRaw(string token) {
			// Always add a comma if appropriate
			AddSeparator();
			buffer.Ml(token);
		}
	}
	internal class ResponseHandler : IResponseListener, IByteListener, IExecutionContext {
		private Utf8Decoder decoder;
		private JsonPathParser parser;
		private CouchbaseException error;
		
		private bool recordOutput = false;
		// Used to hold the response text
		private PathBuilder output = null;

		public ResponseHandler(QueryConnection conn) {
			// Initialize handlers to parse the response
			decoder = new Utf8Decoder();
			parser = new JsonPathParser(conn);
			parser.p(true);
			parser.U(1);
			parser.a('.');
			parser.V((IExecutionContext)this);
			parser.o("$");
		}
		
		// Tells this command to record the output of the query
		public void EnableOutput(bool val) {
			recordOutput = val;
			if (val) {
				output = new PathBuilder();
			}
		}
		public string GetOutput() {
			if (output == null) {
				return null;
			} else {
				return output.ToString();
			}
		}
		public void ThrowIfFailed() {
			if (error != null) {
				throw error;
			}
		}
		public void OnData(int kind, long offset, int length, byte[] data) {
			if (error != null) {
				// Got an error already
			} else if (kind == 1) {
				// Process the content to store for later
				try {
					decoder.N(data);
					string out1 = decoder.e();
					if (recordOutput) {
						output.Ml(out1);
					}
					parser.i(out1);
				} catch (CouchbaseException e) {
					error = e;
				}
			}
		}
		public void OnEnd(int kind) {
			if (kind == 1) {
				try {
					parser.d();
				} catch (CouchbaseException e) {
					error = e;
				} catch (Exception e) {
					error = new CouchbaseException("Couchbase", StringUtils.mp(e));
				}
			}
		}
		public void CollectErrors(QueryConnection conn) {
			// Scan for error keys, and throw an exception
			QueryOptions md = conn.QS();
			string[] arr = md.Mx();
			string key;
			foreach (string key2 in arr) {
				key = key2;
				if (key.StartsWith("errors.")) {
					throw new CouchbaseException("Couchbase", "Error received from server: " + md.MI(key));
				}
			}
			
			// Scan for internal errors
			foreach (string key2 in arr) {
				key = key2;
				if (key.Equals("_")) {
					throw new CouchbaseException("Couchbase", "Error received from server: " + md.MI(key));
				}
			}
		}
		// If this is the content-type, record it in the parser
		public void OnHeader(string k, string v) {
			if (StringUtils.nY(k, "content-type")) {
				parser.t(v);
			}
		}
		public void OnError(int code, string message) {
			if ((code == 0) || (error != null)) {
			} else {
				error = new CouchbaseException(code.ToString(), message);
			}
		}
		// Ignore the rest of the connection's callbacks
		public void OnStatusText(int code, string text) {}
		public void OnWarning(string text, int code, string detail) {}
		public void OnInfo(int code, string text) {}
		public void OnMeta(int code, string name, string value) {}
		public void OnFlags(string k, bool[] qk) {}
		public void OnToken(string first, string second, string third, string fourth, string fifth, bool flag) {}
		public void OnBytes(byte[] data, string first, string second, string third, bool[] flags) {}
		public void OnText(string text) {}
		public void OnCount(int count) {}
		public void OnPair(string name, int code, string value) {}
	}

	// This class extends the basic JSON parser to keep track
	// of the paths being built up from the N1QL response.
	internal class PathMappingReader : JsonPathParser {
		// Tracks the errors reported by server in response
		private int errorState;
		// Saves the text of the current document
		private string currentDoc;
		// Maps bookmarks to their docs
		private KeyedDictionary<string, string> documents;
		// Maps paths to their starting points in the doc
		private KeyedDictionary<string, NodeAddress> pathMap;
		// The directory separator
		private string separator;
		// Whether it is OK for an error to occur when parsing a doc
		private bool allowErrors;
		internal PathMappingReader(QueryConnection conn, string separator, bool allowErrors) : base(conn) {
			errorState = 0;
			this.separator = separator;
			currentDoc = "";
			documents = new KeyedDictionary<string, string>();
			pathMap = new KeyedDictionary<string, NodeAddress>();
			// Whether to allow errors when parsing docs
			this.allowErrors = allowErrors;
		}
		
		// Returns the doc referred to by the given bookmark
		public string GetMapped(string bookmark) {
			if (documents.ContainsKey(bookmark)) {
				return documents.L(bookmark);
			} else {
				return "";
			}
		}
		
		// Provides mapping of paths to their original json starting points
		// in the doc
		public KeyedDictionary<string, NodeAddress> GetPathMap() {
			KeyedDictionary<string, NodeAddress> map = pathMap;
			return map;
		}
		public override void HandleString(string token) {
			// Ignore if in error state
			if (((ParserBase)this).V == null) {
				base.HandleString(token);
				int level = aie.N();
				
				if (level == 12 && token.Equals("errors")) {
					// Any errors here are reported under "msg".
					errorState = 1;
				} else if (errorState == 1 && token.Equals("msg")) {
					errorState = 2;
				}
				
				if (aib.n()) {
					// Only inside the document
					if (aie.N() > aib.e().Length) {
						if (token.Equals("{") || token.Equals("[")) {
							currentDoc += token;
							// See if there is an entry to the path here
							string path = aie.ToString();
							bool known = pathMap.ContainsKey(path);
							bool isArray = known && pathMap.L(path).UseSsl;
							
							if (!known && token.Equals("[")) {
								int start = aib.e().Length + 1;
								string mappedPath = FamilyHelpers.s(path, start).Replace("/", this.separator);
								pathMap.L(path, new NodeAddress(mappedPath, currentDoc, true));
							} else if ((!known || isArray) && currentDoc.EndsWith("[{")) {
								int start = aib.e().Length + 1;
								string mappedPath = FamilyHelpers.s(path, start).Replace("/", this.separator);
								string doc = currentDoc;
								// take off the [ { at the end
								pathMap.L(path, new NodeAddress(mappedPath, FamilyHelpers.m(doc, 0, currentDoc.Length - 2), false));
							}
						}
					}
				}
			}
		}

		public override void HandleEnd(string token) {
			// Ignore if in error state
			if (((ParserBase)this).V != null) {
				// Ignore
			} else {
				bool nested = aie.N() > aib.e().Length;
				if (aib.n() && nested) {
					if (token.Equals("]") || token.Equals("}")) {
						// Do not append this terminal character
						string doc = currentDoc;
						currentDoc = FamilyHelpers.m(doc, 0, currentDoc.Length - 1);
					}
				}
				base.HandleEnd(token);
			}
		}
		
		// Performs default putting logic,
		// skipping paths that are already mapped when errors are allowed.
		protected internal override void HandleRaw(string value) {
			if (errorState == 2) {
				// Throw exception immediately if in error state.
				throw new CouchbaseException("Couchbase", "Received error from server: " + aic.ToString());
			}
			
			// Ignore if OK for it to happen
			if (allowErrors && pathMap.ContainsKey(aie.ToString())) {
				// skip this one
			} else {
				base.HandleRaw(value);
				if (aib.n() && base.O.N()) {
					// Record the doc for the ID
					documents.L(aib.h(aie.ToString()), currentDoc);
				}
			}
		}
		// Performs default member logic,
		// skipping paths that are already mapped when errors are allowed.
		protected internal override void HandleMember(string key, string value) {
			if (errorState == 2) {
				// Throw exception immediately if in error state
				throw new CouchbaseException("Couchbase", "Received error from server: " + value);
			}
			// Ignore if OK for it to happen
			if (allowErrors && pathMap.ContainsKey(key)) {
				// skip this one
			} else {
				base.HandleMember(key, value);
				documents.L(aib.h(key), currentDoc);
			}
		}
	}
}

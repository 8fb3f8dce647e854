/*
 * Builds a tree of JsonSchemaNode objects from JSON parsing events, adding schema tracking on top
 * of JsonStream's start, value and end handlers. A start records the current path and then either
 * opens a new root schema (StartSchema) or, once inSchema is set, creates child nodes and pushes
 * container levels (StartElement). An end assigns the captured value s, attaches finished nodes to
 * their parent through SchemaStackEntry, or pops completed levels (EndElement). currentSchema,
 * currentKeyword, schemaStack, requiredValues and previousName are shared by these handlers and
 * only stay consistent when start, value and end events arrive in document order. Finished root
 * nodes collect in schemas, and the overridden a() emits no records.
 */
using System;

namespace fm220u {
	internal class JsonSchemaReader:JsonStream {
		/// <summary>
		/// The base constructor throws on a null context, so a context built by NullContextFactory
		/// is passed in.
		/// </summary>
		public JsonSchemaReader () : base (new NullContextFactory ().V ()) {

		}

		/// <summary>
		/// Forwards to the base Q, which wraps a non-empty string in a one-item list before passing
		/// it on to gg.
		/// </summary>
		public virtual void gg ( string char1 ) {
			base.Q ( char1 );
		}

		public virtual void gg ( ItemCollection<string>array1 ) {
			// After the base registers the paths, schemaRoot is set to "/json/$jsonSchema" only if
			// it is still empty. InitKeywords appends to both keyword lists on every call; they
			// are read only through Contains, so repeated entries change no result.
			base.gg ( array1 );
			if (schemaRoot == "") // set once
				schemaRoot = "/json/$jsonSchema";
			InitKeywords ();
		}

		public virtual void q ( string name ) {
			// base.q pushes plain names onto the path and leaves brackets off it, so currentPath
			// ends with this element's name unless the element is a bracket.
			base.q ( name );
			currentPath = l.ToString ();
			if ( inSchema == false ) {
				StartSchema ( name );
			}
			else {
				StartElement ( name );
			}
		}

		public override void R ( string value ) {
			base.R ( value );
			if (inSchema == false) {
			}
			else {
				// Inside a schema, a value whose innermost reader stack entry is "[" is an array
				// item. It is appended to requiredValues, which is created on first use; the end
				// of "required" or of a dependentRequired entry later takes the whole list.
				if (aeu.f (aeu.J () - 1).Equals ("[")) {
					if (requiredValues == null) {
						requiredValues = new SchemaNameList<string> ();
					}
					requiredValues.Add ( s );
				}
			}
		}

		/// <summary>
		/// Outside a schema only the base end handling runs, so paths are still popped for that
		/// part of the document.
		/// </summary>
		public override void n ( string name ) {
			// The path is read before base.n runs, so EndElement still sees paths that end in this
			// name. previousName is stored afterwards, which lets the next end event tell whether
			// an object has just closed.
			currentPath = ael.ToString ();
			if (inSchema == false) {
				base.n ( name );
			}
			else {
				EndElement ( name );
				base.n ( name );
				previousName = name;
			}
		}

		/// <summary>
		/// Replaces the base flush with nothing, so no row records are built or sent while a schema
		/// is read.
		/// </summary>
		protected internal override void a () {
		}

		private void StartElement ( string name ) {
			// Properties and container keywords push the open node, or a fresh one, tagged with
			// the keyword it sits under. The push is skipped when the top entry already carries
			// currentKeyword, and the new keyword then becomes currentKeyword.
			if (IsProperties ( name ) || IsContainer ( name )) {
				if (IsStackEmpty () || !schemaStack.G ().T ().Equals ( currentKeyword )) {
					// Example: in {"$jsonSchema":{"properties":{...}}}, starting "properties"
					// pushes ("root", root node) and clears currentSchema.
					schemaStack.V ( new SchemaStackEntry ( currentKeyword, currentSchema != null ? currentSchema : new JsonSchemaNode () ) );
					currentSchema = null;
				}
				currentKeyword = name;
			}
			else {
				if (currentPath.EndsWith ( currentKeyword + "/" + name ) && (!IsContainer ( name ))) {
					if (currentSchema == null) {
						currentSchema = new JsonSchemaNode ();
						currentSchema.I = currentPath;
						if (!reservedNames.Contains ( name )) {
							currentSchema.Y = name;
						}
					}
				}
				else if (IsDependentRequired ( name )) { // new
					currentKeyword = name;
				}
			}
		}

		private void EndElement ( string name ) {
			if (IsProperties ( currentKeyword ) || IsContainer ( currentKeyword )) {
				// Closing the container keyword itself attaches the open node or the finished
				// level to its parent. currentKeyword then falls back to the keyword stored with
				// the stack top.
				if (name.Equals ( currentKeyword )) {
					AttachToParent ();
					currentKeyword = schemaStack.G ().T (); // use previous
				}
				else if (currentPath.EndsWith ( currentKeyword + "/" + name ) && (!IsContainer ( name )) && (!(IsValidationKeyword ( name ) && (!IsValidationKeyword ( name ) || !IsObjectEnd ( previousName ))))) {
					if (IsReference ( name )) {
						currentSchema.A = s;
					}
					AttachToParent ();
					currentSchema = null;
				}
				else {
					SetAttribute ( name );
				}
			}
			else {
				// Each dependentRequired entry maps its key to the array that R collected; for
				// example {"card":["billing"]} stores card -> [billing]. Closing dependentRequired
				// hands the map to the stack top's node and starts a fresh map.
				if (IsDependentRequired ( currentKeyword )) { // new
					if (name.Equals ( currentKeyword )) {
						schemaStack.G ().k ( dependentRequired );
						dependentRequired = new KeyMap<string, SchemaNameList<string>> ();
						currentKeyword = schemaStack.G ().T (); // use previous
					}
					else if (currentPath.EndsWith ( currentKeyword + "/" + name )) {
						dependentRequired.E ( name, requiredValues );
						requiredValues = null;
					}
				}
				else {
					// Closing $jsonSchema adds the stack top's node to schemas and pops it. If the
					// stack is empty, G throws and the open currentSchema is added instead.
					if (name.Equals ( "$jsonSchema" )) {
						try {
							schemas.Add ( schemaStack.G ().y () );
							schemaStack.P ();
							inSchema = false;
						} catch (System.Exception) {
							schemas.Add ( currentSchema );
							currentSchema = null;
							inSchema = false;
						}
					}
					else if (IsReference ( name )) {
						if (currentSchema != null) {
							currentSchema.A = s;
						}
						else if (!IsStackEmpty ()) {
							schemaStack.G ().K.A = s;
						}
					}
					else {
						SetAttribute ( name );
					}
				}
			}
		}

		/// <summary>
		/// If the stack top was pushed under a different keyword, the finished node is
		/// currentSchema: it is added to the top's list for currentKeyword and then cleared, and
		/// nothing happens when it is null. If the top was pushed under currentKeyword, that level
		/// is finished: it is popped and its node is added to the next entry's list. A keyword that
		/// matches no test adds nothing.
		/// </summary>
		private void AttachToParent () {
			JsonSchemaNode item;
			if (!schemaStack.G ().T ().Equals ( currentKeyword )) {
				if (currentSchema != null) {
					if (IsProperties ( currentKeyword )) {
						schemaStack.G ().B ( currentSchema );
					}
					else if (IsItems ( currentKeyword )) {
						schemaStack.G ().G ( currentSchema );
					}
					else if (IsDefinitions ( currentKeyword )) {
						schemaStack.G ().u ( currentSchema );
					}
					else if (IsDependentSchemas ( currentKeyword )) {
						schemaStack.G ().m ( currentSchema );
					}
					else if (currentKeyword.Equals ( "allOf" )) {
						schemaStack.G ().r ( currentSchema );
					}
					else if (currentKeyword.Equals ( "anyOf" )) {
						schemaStack.G ().d ( currentSchema );
					}
					else if (currentKeyword.Equals ( "oneOf" )) {
						schemaStack.G ().l ( currentSchema );
					}
					else if (IsChildren ( currentKeyword )) {
						schemaStack.G ().c ( currentSchema );
					}
					else if (IsContains ( currentKeyword )) {
						schemaStack.G ().t ( currentSchema );
					}
					currentSchema = null;
				}
			}
			else {
				// Nested case: an entry ("properties", address node) is popped, and address goes
				// into the properties list of the entry below, which must exist.
				item = schemaStack.G ().y ();
				schemaStack.P ();
				if (IsProperties ( currentKeyword )) {
					schemaStack.G ().B ( item );
				}
				else if (IsItems ( currentKeyword )) {
					schemaStack.G ().G ( item );
				}
				else if (IsDefinitions ( currentKeyword )) {
					schemaStack.G ().u ( item );
				}
				else if (IsDependentSchemas ( currentKeyword )) {
					schemaStack.G ().m ( item );
				}
				else if (currentKeyword.Equals ( "allOf" )) {
					schemaStack.G ().r ( item );
				}
				else if (currentKeyword.Equals ( "anyOf" )) {
					schemaStack.G ().d ( item );
				}
				else if (currentKeyword.Equals ( "oneOf" )) {
					schemaStack.G ().l ( item );
				}
				else if (IsChildren ( currentKeyword )) {
					schemaStack.G ().c ( item );
				}
				else if (IsContains ( currentKeyword )) {
					schemaStack.G ().t ( item );
				}
			}
		}

		/// <summary>
		/// Stores the captured s on currentSchema if one is open, otherwise on the stack top's
		/// node, and nothing when neither exists. The tests run in order, so type/bsonType, title,
		/// description, id/$id, $schema and required are handled before the validation-keyword
		/// test, even though validationKeywords lists several of them.
		/// </summary>
		private void SetAttribute ( string name ) {
			if (currentSchema != null) {
				if (IsType ( name )) {
					currentSchema.F = s;
				}
				else if (name.Equals ( "title" )) {
					currentSchema.k = s;
				}
				else if (name.Equals ( "description" )) {
					currentSchema.m = s;
				}
				else if (IsId ( name )) {
					currentSchema.r = s;
				}
				else if (name.Equals ( "$schema" )) {
					currentSchema.D = s;
				}
				else if (name.Equals ( "required" )) {
					if (requiredValues != null && requiredValues.P () > 0) {
						currentSchema.ady = requiredValues;
					}
					else {
						currentSchema.ady = null;
					}
					requiredValues = null;
				}
				else if (IsValidationKeyword ( name )) {
					currentSchema.S.E ( name, s );
				}
				else if (!(IsObjectEnd ( name ) || name.Equals ( "]" ) || name.Equals ( "" ) || (IsObjectEnd ( previousName )))) {
					currentSchema.M.E ( name, s );
				}
			}
			else {
				if (!IsStackEmpty ()) {
					if (IsType ( name )) {
						schemaStack.G ().K.F = s;
					}
					else if (name.Equals ( "title" )) {
						schemaStack.G ().K.k = s;
					}
					else if (name.Equals ( "description" )) {
						schemaStack.G ().K.m = s;
					}
					else if (IsId ( name )) {
						schemaStack.G ().K.r = s;
					}
					else if (name.Equals ( "$schema" )) {
						schemaStack.G ().K.D = s;
					}
					else if (name.Equals ( "required" )) {
						if (requiredValues != null && requiredValues.P () > 0) {
							schemaStack.G ().K.ady = requiredValues;
						}
						else {
							schemaStack.G ().K.ady = null;
						}
						requiredValues = null;
					}
					else if (IsValidationKeyword ( name )) {
						schemaStack.G ().u ( name, s );
					}
					else if (!(IsObjectEnd ( name ) || name.Equals ( "]" ) || name.Equals ( "" ) || (IsObjectEnd ( previousName )))) {
						schemaStack.G ().d ( name, s );
					}
				}
			}
		}

		/// <summary>
		/// A schema starts at any element named $jsonSchema, or at a non-reference element whose
		/// full path equals schemaRoot plus its name. Example: with the default root, starting
		/// "person" at "/json/$jsonSchema/person" opens a node named "person". A node that is still
		/// open is first added to schemas, and currentKeyword restarts at "root".
		/// </summary>
		private void StartSchema ( string name ) {
			if (name.Equals ( "$jsonSchema" )) {
				if (currentSchema != null) {
					schemas.Add ( currentSchema );
				}
				currentSchema = new JsonSchemaNode ();
				currentSchema.I = currentPath;
				inSchema = true;
				currentKeyword = "root";
			}
			else if ((schemaRoot + "/" + name).Equals ( currentPath ) && !IsReference ( name )) {
				if (currentSchema != null) {
					schemas.Add ( currentSchema );
				}
				currentSchema = new JsonSchemaNode ();
				currentSchema.I = currentPath;
				inSchema = true;
				if (!reservedNames.Contains ( name )) {
					currentSchema.Y = name;
				}
				currentKeyword = "root";
			}
		}

		/// <summary>
		/// Returns true whenever peeking with G throws; there is no separate count check.
		/// </summary>
		private bool IsStackEmpty () {
			bool empty = false;
			try {
				schemaStack.G ();
			} catch (System.Exception) {
				empty = true;
			}

			return empty;
		}

		private bool IsProperties ( string name ) {
			return name.Equals ( "properties" );
		}

		private bool IsId ( string name ) {
			return (name.Equals ( "id" ) || name.Equals ( "$id" ));
		}

		private bool IsType ( string name ) {
			return (name.Equals ( "type" ) || name.Equals ( "bsonType" ));
		}

		/// <summary>
		/// These names cause a stack push in StartElement, while properties is tested separately by
		/// each caller.
		/// </summary>
		private bool IsContainer ( string name ) {
			return (IsDependentSchemas ( name ) || IsDefinitions ( name ) || IsItems ( name ) || IsCombinator ( name ) || IsChildren ( name ) || IsContains ( name ));
		}

		private bool IsDefinitions ( string name ) {
			return (name.Equals ( "$defs" ) || name.Equals ( "definitions" ));
		}

		private bool IsCombinator ( string name ) {
			return (name.Equals ( "allOf" ) || name.Equals ( "anyOf" ) || name.Equals ( "oneOf" ));
		}

		private bool IsItems ( string name ) {
			return (name.Equals ( "items" ) || name.Equals ( "prefixItems" ));
		}

		private bool IsDependentSchemas ( string name ) {
			return name.Equals ( "dependentSchemas" );
		}

		private bool IsDependentRequired ( string name ) {
			return name.Equals ( "dependentRequired" );
		}

		private bool IsContains ( string name ) {
			return name.Equals ( "contains" );
		}

		private bool IsChildren ( string name ) {
			return name.Equals ( "children" );
		}

		private bool IsReference ( string name ) {
			return (name.Equals ( "$ref" ) || name.Equals ( "$recursiveRef" ));
		}

		private bool IsObjectEnd ( string name ) {
			return name.Equals ( "}" );
		}

		private bool IsValidationKeyword ( string name ) {
			return validationKeywords.Contains ( name );
		}

		/// <summary>
		/// reservedNames holds keywords that are never used as a node's Y name. validationKeywords
		/// drives both the S-map routing in SetAttribute and the property-versus-value test in
		/// EndElement.
		/// </summary>
		private void InitKeywords () {
			reservedNames.Add ( "unevaluatedItems" );
			reservedNames.Add ( "$schema" );
			reservedNames.Add ( "$id" );
			reservedNames.Add ( "id" );
			reservedNames.Add ( "$recursiveAnchor" );
			reservedNames.Add ( "$jsonSchema" );
			reservedNames.Add ( "title" );
			reservedNames.Add ( "required" );
			reservedNames.Add ( "description" );
			reservedNames.Add ( "properties" );
			reservedNames.Add ( "dependentRequired" );
			reservedNames.Add ( "type" );
			reservedNames.Add ( "bsonType" );
			reservedNames.Add ( "unevaluatedProperties" );
			reservedNames.Add ( "exclusiveMinimum" );
			reservedNames.Add ( "exclusiveMaximum" );
			reservedNames.Add ( "minimum" );
			reservedNames.Add ( "maximum" );
			reservedNames.Add ( "minLength" );
			reservedNames.Add ( "maxLength" );
			reservedNames.Add ( "$defs" );
			reservedNames.Add ( "definitions" );
			reservedNames.Add ( "additionalProperties" );
			reservedNames.Add ( "$comment" );
			reservedNames.Add ( "readOnly" );
			reservedNames.Add ( "writeOnly" );
			reservedNames.Add ( "$anchor" );
			reservedNames.Add ( "maxContains" );
			reservedNames.Add ( "minContains" );
			reservedNames.Add ( "maxProperties" );
			reservedNames.Add ( "minProperties" );
			reservedNames.Add ( "contentEncoding" );
			reservedNames.Add ( "contentMediaType" );
			reservedNames.Add ( "deprecated" );
			reservedNames.Add ( "items" );
			validationKeywords.Add ( "maximum" );
			validationKeywords.Add ( "minimum" );
			validationKeywords.Add ( "exclusiveMaximum" );
			validationKeywords.Add ( "exclusiveMinimum" );
			validationKeywords.Add ( "multipleOf" );
			validationKeywords.Add ( "maxLength" );
			validationKeywords.Add ( "minLength" );
			validationKeywords.Add ( "pattern" );
			validationKeywords.Add ( "format" );
			validationKeywords.Add ( "maxItems" );
			validationKeywords.Add ( "minItems" );
			validationKeywords.Add ( "uniqueItems" );
			validationKeywords.Add ( "maxProperties" );
			validationKeywords.Add ( "minProperties" );
			validationKeywords.Add ( "title" );
			validationKeywords.Add ( "description" );
			validationKeywords.Add ( "$comment" );
			validationKeywords.Add ( "readOnly" );
			validationKeywords.Add ( "writeOnly" );
			validationKeywords.Add ( "type" );
			validationKeywords.Add ( "id" );
			validationKeywords.Add ( "$id" );
			validationKeywords.Add ( "required" );
			validationKeywords.Add ( "unevaluatedItems" );
		}

		/// <summary>
		/// Node being built for the current object; it is null between siblings and right after a
		/// container push.
		/// </summary>
		private JsonSchemaNode currentSchema;
		/// <summary>
		/// Array values gathered by R; required or a dependentRequired entry consumes and resets
		/// them.
		/// </summary>
		private SchemaNameList<string> requiredValues;
		/// <summary>
		/// Completed root schemas, in the order they finished.
		/// </summary>
		private SchemaNameList<JsonSchemaNode> schemas = new SchemaNameList<JsonSchemaNode> ();
		private SchemaNameList<string> reservedNames = new SchemaNameList<string> ();
		private SchemaNameList<string> validationKeywords = new SchemaNameList<string> ();
		/// <summary>
		/// Enclosing levels, each tagged with the keyword that was active when it was pushed.
		/// </summary>
		private ItemStack<SchemaStackEntry> schemaStack = new ItemStack<SchemaStackEntry> ();
		/// <summary>
		/// Collects dependentRequired entries until that keyword closes.
		/// </summary>
		private KeyMap<string, SchemaNameList<string>> dependentRequired = new KeyMap<string, SchemaNameList<string>> ();
		private string previousName;
		/// <summary>
		/// Path of the element being started or ended, refreshed at the top of q and n.
		/// </summary>
		private string currentPath;
		private string schemaRoot = "";
		/// <summary>
		/// Keyword whose children are being read; it is "root" right after a schema starts.
		/// </summary>
		private string currentKeyword = "";
		private bool inSchema = false;
	}

	/// <summary>
	/// Pairs a node K with the keyword W it was pushed under. The one-letter methods append a child
	/// to one of K's lists or set a map entry, and AttachToParent chooses among them by keyword.
	/// </summary>
	internal sealed class SchemaStackEntry {
		internal SchemaStackEntry ( string k, JsonSchemaNode l ) {
			this.W = k;
			K = l;
		}

		public void B ( JsonSchemaNode u ) {
			K.J.Add ( u );
		}

		public void G ( JsonSchemaNode u ) {
			K.X.Add ( u );
		}

		public void u ( JsonSchemaNode u ) {
			K.h.Add ( u );
		}

		public void m ( JsonSchemaNode u ) {
			K.P.Add ( u );
		}

		public void r ( JsonSchemaNode u ) {
			K.e.Add ( u );
		}

		public void d ( JsonSchemaNode u ) {
			K.u.Add ( u );
		}

		public void c ( JsonSchemaNode u ) {
			K.g.Add ( u );
		}

		public void l ( JsonSchemaNode u ) {
			K.v.Add ( u );
		}

		public void t ( JsonSchemaNode u ) {
			K.n.Add ( u );
		}

		/// <summary>
		/// Replaces K.w with the given map rather than merging into it.
		/// </summary>
		public void k ( KeyMap<string, SchemaNameList<string>> ua ) {
			K.w = ua;
		}

		public void u ( string name, string value ) {
			K.S.E ( name, value );
		}

		public void d ( string name, string value ) {
			K.M.E ( name, value );
		}

		public string T () {
			return W;
		}

		public JsonSchemaNode y () {
			JsonSchemaNode v2 = K;
			return v2;
		}

		internal JsonSchemaNode K;
		internal string W = "";
	}
}

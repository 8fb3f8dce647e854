/*
 * Builds JsonSchemaInfo objects from the name and text callbacks of JsonHandlerBase, for JSON
 * Schema keywords at or under a configured schema path. xJ has to run first, because it sets
 * schemaPath and fills the keyword lists. hM sends each name to StartSchema until a schema has
 * begun and to OpenElement after that, hE gathers E values into arrayValues, and hx sends names to
 * CloseElement. While a schema is open, currentSection and sectionCode name the keyword whose
 * members are being read, and SchemaFrame entries in frames hold the enclosing schemas. Finished
 * schemas are added to schemas when a root keyword closes or another schema starts.
 */
using System;


namespace ActiveDirectoryProvider.Settings {
internal class JsonSchemaReader : JsonHandlerBase
{
	/// <summary>
	/// Keyword codes returned by GetCode, where -1 stands for any other name. OpenBraceCode and
	/// CloseBraceCode are used only by UpdateDepth.
	/// </summary>
	private static int RootCode = 0;
	private static int PropertiesCode = 1;
	private static int IdCode = 2;
	private static int TypesCode = 3;
	private static int ChildrenCode = 4;
	private static int DefinitionsCode = 5;
	private static int ContainsCode = 6;
	private static int ItemsCode = 7;
	private static int DependentSchemasCode = 8;
	private static int DependentRequiredCode = 9;
	private static int RefCode = 10;
	private static int AllOfCode = 11;
	private static int AnyOfCode = 12;
	private static int OneOfCode = 13;
	private static int TitleCode = 14;
	private static int DescriptionCode = 15;
	private static int RequiredCode = 16;
	private static int SchemaUriCode = 17;
	private static int OpenBraceCode = 18;
	private static int CloseBraceCode = 19;
	/// <summary>
	/// The schema being filled. When it is null, SetAttribute writes to the schema in the frame
	/// from frames.I() instead.
	/// </summary>
	private JsonSchemaInfo currentSchema;
	/// <summary>
	/// Strings gathered by hE. Each consumer sets this back to null, so values from one array do
	/// not carry into the next keyword.
	/// </summary>
	private ItemList<string> arrayValues;
	private string currentPath;
	/// <summary>
	/// inSchema switches hM between StartSchema and OpenElement and is cleared when a root keyword
	/// closes. nestedProperties is recomputed by UpdateNestedState on every open and close.
	/// </summary>
	private bool inSchema, nestedProperties;
	private ItemList<JsonSchemaInfo> schemas=new ItemList<JsonSchemaInfo>();
	private ItemList<string> reservedKeywords=new ItemList<string>();
	private ItemList<string> constraintKeywords=new ItemList<string>();
	private efk<SchemaFrame> frames=new efk<SchemaFrame>();
	/// <summary>
	/// Collects dependentRequired entries until that section closes. The map is then handed to the
	/// frame from frames.I() and replaced with a new one.
	/// </summary>
	private KeyValueMap<string, ItemList<string>> dependentRequired=new KeyValueMap<string, ItemList<string>>();
	private string schemaPath="",currentSection="",lastName="";
	/// <summary>
	/// Holds the depths one below a properties or dependentSchemas keyword, while levelPaths maps
	/// the path where each was first seen to its depth. StartSchema resets both.
	/// </summary>
	private ItemList<int> propertyLevels=new ItemList<int>();
	/// <summary>
	/// depth starts at -1, so the first "{" brings it to 0.
	/// </summary>
	private int currentCode=-1,sectionCode=-1,depth=-1;
	private KeyValueMap<string, int> levelPaths=new KeyValueMap<string, int>();
	public		 JsonSchemaReader  () :
		base(new eve().j())
	{
	}
	/// <summary>
	/// The schemaPath chosen here is what StartSchema compares currentPath against, and GetCode's
	/// "json" rule checks it too. InitKeywords runs here rather than in the constructor, so the
	/// keyword lists stay empty until xJ is called. A second call adds the keywords again, which
	/// the Contains checks do not notice.
	/// </summary>
	public override void xJ  (ItemList<string> _uri)
	{
		base.xJ(_uri);
		if (_uri.pE() == 0) {
			this.schemaPath = "/json/$jsonSchema";
		}
		else {
			if (_uri.pE() > 1) {
				throw new ConnectorException("JsonSchemaReader","Only 1 repeat xPath supported!");
			}
			this.schemaPath = _uri.oJ(0);
		}
		this.InitKeywords();
	}
	/// <summary>
	/// currentPath and currentCode are refreshed first, so a "{" name raises depth before
	/// OpenElement runs. lastName is updated last, so OpenElement still sees the previous name
	/// there.
	/// </summary>
	public override void hM  (string _name)
	{
		base.hM(_name);
		this.currentPath = this.ddr.ToString();
		this.currentCode = this.GetCode(_name);
		this.UpdateDepth(this.currentCode);
		if (this.inSchema == false) {
			this.StartSchema(_name);
		}
		else {
			this.OpenElement(_name);
		}
		this.lastName = _name;
	}
	/// <summary>
	/// Nothing is gathered before a schema starts. Inside one, a value is kept only while
	/// ddx.l(ddx.T() - 1) is "[", and what gets stored is E as it reads after base.hE.
	/// </summary>
	public override void hE  (string _nextText)
	{
		base.hE(_nextText);
		if (this.inSchema == false) {
			return;
		}
		if (this.ddx.l(this.ddx.T() - 1).Equals("[")) {
			if (this.arrayValues == null) {
				this.arrayValues = new ItemList<string>();
			}
			this.arrayValues.Add(this.E);
		}
	}
	/// <summary>
	/// Outside a schema only the base handler runs. Inside one, CloseElement runs before base.hx,
	/// so it reads E and arrayValues as they were before the base handles the name. A "}" name
	/// lowers depth before CloseElement runs.
	/// </summary>
	public override void hx  (string _name)
	{
		this.currentPath = this.ddr.ToString();
		this.currentCode = this.GetCode(_name);
		this.UpdateDepth(this.currentCode);
		if (this.inSchema == false) {
			base.hx(_name);
			return;
		}
		this.CloseElement(_name);
		base.hx(_name);
		this.lastName = _name;
	}
	protected internal override void Mu ()
	{
	}
	/// <summary>
	/// Decides what a name opens inside a schema: a new section (properties or a schema container),
	/// a new member schema directly under the current section, or a dependentRequired section. Any
	/// other name opens nothing here and is handled when it closes.
	/// </summary>
	private void OpenElement  (string _name)
	{
		this.UpdateNestedState();
		// Entering a section while not nested saves the open schema, or a new empty one, in a
		// SchemaFrame keyed by the outer section, so the member schemas read next start from null.
		// The second branch adds another frame only when the keyword is a container and a schema
		// is in progress.
		if (this.currentCode == JsonSchemaReader.PropertiesCode || this.IsSchemaContainer(this.currentCode)) {
			if ( !this.nestedProperties) {
				// The first properties or dependentSchemas keyword seen at this depth records
				// depth + 1, the level where its member schemas sit, together with the current
				// path.
				if (this.IsPropertyContainer() && ( !this.propertyLevels.Contains(this.depth))) {
					this.nestedProperties = true;
					this.propertyLevels.Add(this.depth + 1);
					this.RecordLevel(this.depth + 1);
				}
				if (this.frames.d() == 0 || ( !this.frames.I().GetKey().Equals(this.currentSection))) {
					this.frames.e(new SchemaFrame(this.currentSection,this.currentSchema != ((JsonSchemaInfo) null) ? this.currentSchema : new JsonSchemaInfo()));
					this.currentSchema = ((JsonSchemaInfo) null);
				}
				else if (this.frames.I().GetKey().Equals(this.currentSection) && this.IsSchemaContainer(this.currentCode) && this.currentSchema != ((JsonSchemaInfo) null)) {
					this.frames.e(new SchemaFrame(this.currentSection,this.currentSchema));
					this.currentSchema = ((JsonSchemaInfo) null);
				}
				this.currentSection = _name;
				this.sectionCode = this.GetCode(this.currentSection);
				return;
			}
		}
		// A member is a name directly under the current section. For example, with currentSection
		// "properties" and a path ending in "properties/age", a schema named "age" starts here.
		// Names that fail og are matched as "~empty~", and a name is skipped when the level above
		// it is a recorded property level.
		if (this.currentPath.EndsWith(this.currentSection + "/" + (JsonStringUtil.og(_name) ? "~empty~" : _name)) && ( !this.IsRecordedLevel(this.depth - 1))) {
			if (this.currentSchema == ((JsonSchemaInfo) null)) {
				this.currentSchema = new JsonSchemaInfo();
				// For a constraint keyword such as "minimum", SourcePath is cut back to the text
				// before "/minimum", which ties the keyword to the schema that owns it. A reserved
				// name becomes the schema's Name only inside nested properties.
				this.currentSchema.SourcePath = this.constraintKeywords.Contains(_name) ? SubstringUtil.P(this.currentPath,0,this.currentPath.IndexOf("/" + _name)) : this.currentPath;
				if (( !this.reservedKeywords.Contains(_name)) || this.nestedProperties) {
					this.currentSchema.Name = _name;
					return;
				}
				else {
					return;
				}
			}
		}
		else if (this.currentCode == JsonSchemaReader.DependentRequiredCode) {
			this.currentSection = _name;
			this.sectionCode = this.GetCode(this.currentSection);
			return;
		}
	}
	/// <summary>
	/// Mirrors OpenElement according to sectionCode. Inside properties or a container it attaches
	/// finished member schemas or records attributes. Inside dependentRequired it collects entries,
	/// at a root keyword it finishes the whole schema, and anywhere else it records an attribute or
	/// a $ref.
	/// </summary>
	private void CloseElement  (string _name)
	{
		this.UpdateNestedState();
		if (this.sectionCode == JsonSchemaReader.PropertiesCode || this.IsSchemaContainer(this.sectionCode)) {
			// Closing the section keyword itself attaches whatever is pending and restores
			// currentSection from the key of the frame from frames.I().
			if (this.currentCode == this.sectionCode && ( !this.nestedProperties)) {
				this.AttachSchema(_name);
				if (this.sectionCode == this.currentCode) {
					this.currentSection = ((SchemaFrame) this.frames.I()).GetKey();
					this.sectionCode = this.GetCode(this.currentSection);
					return;
				}
			}
			else {
				// A member closes when its name sits directly under the section and is not a
				// container, or whenever nestedProperties is set. A constraint keyword only counts
				// as a member close when the previous name was "}".
				if ((this.currentPath.EndsWith(this.currentSection + "/" + (JsonStringUtil.og(_name) ? "~empty~" : _name)) && ( !this.IsSchemaContainer(this.currentCode)) && ((( !this.IsConstraintKeyword(_name)) || (this.IsConstraintKeyword(_name) && this.IsCloseBrace(this.lastName))))) || this.nestedProperties) {
					if (this.currentCode == JsonSchemaReader.RefCode) {
						this.currentSchema.Ref = this.ResolveRef();
					}
					this.AttachSchema(_name);
					this.currentSchema = ((JsonSchemaInfo) null);
					return;
				}
				// Inside allOf, anyOf or oneOf, members are matched by SourcePath. An open schema
				// with this path is attached, or else the schema of a combinator frame from
				// frames.I() with this path is attached; any other name is recorded as an
				// attribute.
				if (this.IsCombinator(this.sectionCode)) {
					if (this.currentSchema != ((JsonSchemaInfo) null) && this.currentSchema.SourcePath.Equals(this.currentPath)) {
						this.AttachSchema(_name);
						return;
					}
					else if (this.frames.d() != 0 && this.IsCombinator(this.GetCode(((SchemaFrame) this.frames.I()).Name)) && ((SchemaFrame) this.frames.I()).Schema.SourcePath.Equals(this.currentPath)) {
						this.AttachSchema(this.currentSection);
						return;
					}
					else {
						this.SetAttribute(_name);
						return;
					}
				}
				else {
					this.SetAttribute(_name);
					return;
				}
			}
		}
		else if (this.sectionCode == JsonSchemaReader.DependentRequiredCode) {
			// Closing dependentRequired hands the collected map to the frame from frames.I() and
			// restores the outer section. Closing a direct member stores its name with the
			// gathered array; for example, "bar": ["foo"] passes "bar" and ["foo"] to
			// dependentRequired.A.
			if (this.currentCode == this.sectionCode) {
				((SchemaFrame) this.frames.I()).SetDependentRequired(this.dependentRequired);
				this.dependentRequired = new KeyValueMap<string, ItemList<string>>();
				this.currentSection = ((SchemaFrame) this.frames.I()).GetKey();
				this.sectionCode = this.GetCode(this.currentSection);
				return;
			}
			if (this.currentPath.EndsWith(this.currentSection + "/" + _name)) {
				this.dependentRequired.A(_name,this.arrayValues);
				this.arrayValues = ((ItemList<string>) null);
				return;
			}
			return;
		}
		else if (this.currentCode == JsonSchemaReader.RootCode) {
			// At a root keyword, the frame from frames.I() supplies the finished schema and then
			// frames.A() is called. If either step throws, the open currentSchema is added
			// instead. In both cases inSchema is cleared, so hM goes back to looking for the next
			// schema.
			try
			{
				this.schemas.Add(((SchemaFrame) this.frames.I()).GetSchema());
				this.frames.A();
				this.inSchema = false;
			}
			catch (System.Exception)
			{
				this.schemas.Add(this.currentSchema);
				this.currentSchema = ((JsonSchemaInfo) null);
				this.inSchema = false;
			}
		}
		else {
			// A $ref outside any section resolves into the open schema. With no open schema it
			// falls through to SetAttribute, which sets Ref on the frame's schema.
			if (this.currentCode == JsonSchemaReader.RefCode && this.currentSchema != ((JsonSchemaInfo) null)) {
				this.currentSchema.Ref = this.ResolveRef();
				return;
			}
			this.SetAttribute(_name);
		}
	}
	/// <summary>
	/// Hands a finished schema to its owner according to sectionCode. Each of properties, items,
	/// definitions (keyed by currentPath), dependentSchemas, allOf, anyOf, oneOf, children and
	/// contains calls its matching SchemaFrame method.
	/// </summary>
	private void AttachSchema  (string _name)
	{
		// When no member schema is open and the frame from frames.I() was saved for this exact
		// path and name, that frame's own schema is the finished one. Its GetSchema result is
		// taken, frames.A() is called, and the frame that frames.I() then returns receives it.
		if (((this.frames.I().GetKey().Equals(this.currentSection) && ((SchemaFrame) this.frames.I()).Name.Equals(_name))) || ((this.frames.I().Name.Equals(((SchemaFrame) this.frames.I()).Key) && this.currentPath.EndsWith("~empty~")))) {
			if (((SchemaFrame) this.frames.I()).Schema.SourcePath.Equals(this.currentPath) && this.currentSchema == ((JsonSchemaInfo) null)) {
				JsonSchemaInfo schema = ((SchemaFrame) this.frames.I()).GetSchema();
				this.frames.A();
				if (this.sectionCode == JsonSchemaReader.PropertiesCode) {
					((SchemaFrame) this.frames.I()).AddProperty(schema);
					return;
				}
				else if (this.sectionCode == JsonSchemaReader.ItemsCode) {
					((SchemaFrame) this.frames.I()).AddItemSchema(schema);
					return;
				}
				else if (this.sectionCode == JsonSchemaReader.DefinitionsCode) {
					((SchemaFrame) this.frames.I()).AddNamedSchema(this.currentPath,schema);
					return;
				}
				else if (this.sectionCode == JsonSchemaReader.DependentSchemasCode) {
					((SchemaFrame) this.frames.I()).AddDependentSchema(schema);
					return;
				}
				else if (this.sectionCode == JsonSchemaReader.AllOfCode) {
					((SchemaFrame) this.frames.I()).AddAllOfSchema(schema);
					return;
				}
				else if (this.sectionCode == JsonSchemaReader.AnyOfCode) {
					((SchemaFrame) this.frames.I()).AddAnyOfSchema(schema);
					return;
				}
				else if (this.sectionCode == JsonSchemaReader.OneOfCode) {
					((SchemaFrame) this.frames.I()).AddOneOfSchema(schema);
					return;
				}
				else if (this.sectionCode == JsonSchemaReader.ChildrenCode) {
					((SchemaFrame) this.frames.I()).AddChildSchema(schema);
					return;
				}
				else if (this.sectionCode == JsonSchemaReader.ContainsCode) {
					((SchemaFrame) this.frames.I()).AddContainsSchema(schema);
					return;
				}
			}
		}
		// Otherwise an open member schema goes to the frame from frames.I(). currentSchema is
		// cleared even when sectionCode matches none of the nine cases, and in that case the
		// schema is attached nowhere.
		if (this.currentSchema != ((JsonSchemaInfo) null)) {
			if (this.sectionCode == JsonSchemaReader.PropertiesCode) {
				((SchemaFrame) this.frames.I()).AddProperty(this.currentSchema);
			}
			else if (this.sectionCode == JsonSchemaReader.ItemsCode) {
				((SchemaFrame) this.frames.I()).AddItemSchema(this.currentSchema);
			}
			else if (this.sectionCode == JsonSchemaReader.DefinitionsCode) {
				((SchemaFrame) this.frames.I()).AddNamedSchema(this.currentPath,this.currentSchema);
			}
			else if (this.sectionCode == JsonSchemaReader.DependentSchemasCode) {
				((SchemaFrame) this.frames.I()).AddDependentSchema(this.currentSchema);
			}
			else if (this.sectionCode == JsonSchemaReader.AllOfCode) {
				((SchemaFrame) this.frames.I()).AddAllOfSchema(this.currentSchema);
			}
			else if (this.sectionCode == JsonSchemaReader.AnyOfCode) {
				((SchemaFrame) this.frames.I()).AddAnyOfSchema(this.currentSchema);
			}
			else if (this.sectionCode == JsonSchemaReader.OneOfCode) {
				((SchemaFrame) this.frames.I()).AddOneOfSchema(this.currentSchema);
			}
			else if (this.sectionCode == JsonSchemaReader.ChildrenCode) {
				((SchemaFrame) this.frames.I()).AddChildSchema(this.currentSchema);
			}
			else if (this.sectionCode == JsonSchemaReader.ContainsCode) {
				((SchemaFrame) this.frames.I()).AddContainsSchema(this.currentSchema);
			}
			this.currentSchema = ((JsonSchemaInfo) null);
		}
	}
	/// <summary>
	/// Records one keyword on the open schema, or on the schema of the frame from frames.I() when
	/// none is open; with neither, it does nothing. Both branches follow the same rules.
	/// </summary>
	private void SetAttribute  (string _name)
	{
		if (this.currentSchema != ((JsonSchemaInfo) null)) {
			// For type or bsonType, an E for which og holds means the gathered array replaces
			// Types, or null if nothing was gathered; otherwise E is added to the existing Types
			// list. The required keyword takes the gathered array the same way.
			if (this.currentCode == JsonSchemaReader.TypesCode) {
				if (JsonStringUtil.og(this.E)) {
					this.currentSchema.Types = ((this.arrayValues != ((ItemList<string>) null) && this.arrayValues.k() > 0) ? this.arrayValues : ((ItemList<string>) null));
					this.arrayValues = ((ItemList<string>) null);
					return;
				}
				else {
					this.currentSchema.Types.Add(this.E);
					return;
				}
			}
			else if (this.currentCode == JsonSchemaReader.TitleCode) {
				this.currentSchema.Title = this.E;
				return;
			}
			else if (this.currentCode == JsonSchemaReader.DescriptionCode) {
				this.currentSchema.Description = this.E;
				return;
			}
			else if (this.currentCode == JsonSchemaReader.IdCode) {
				this.currentSchema.Id = this.E;
				return;
			}
			else if (this.currentCode == JsonSchemaReader.SchemaUriCode) {
				this.currentSchema.SchemaUri = this.E;
				return;
			}
			else if (this.currentCode == JsonSchemaReader.RequiredCode) {
				this.currentSchema.RequiredNames = (((this.arrayValues != ((ItemList<string>) null)) && this.arrayValues.k() > 0) ? this.arrayValues : ((ItemList<string>) null));
				this.arrayValues = ((ItemList<string>) null);
				return;
			}
			else if (this.currentCode == JsonSchemaReader.RefCode) {
				this.currentSchema.Ref = this.ResolveRef();
				return;
			}
			else if (this.IsConstraintKeyword(_name)) {
				this.currentSchema.Constraints.A(_name,this.E);
				return;
			}
			else if (( !this.IsCloseBrace(_name)) && ( !_name.Equals("]")) && ( !_name.Equals("")) && ( !this.IsCloseBrace(this.lastName))) {
				this.currentSchema.OtherKeywords.A(_name,this.GetCurrentValue());
				this.arrayValues = ((ItemList<string>) null);
				return;
			}
			return;
		}
		else if (this.frames.d() != 0) {
			if (this.currentCode == JsonSchemaReader.TypesCode) {
				if (JsonStringUtil.og(this.E)) {
					((JsonSchemaInfo) ((SchemaFrame) this.frames.I()).Schema).Types = (((this.arrayValues != ((ItemList<string>) null)) && this.arrayValues.k() > 0) ? this.arrayValues : ((ItemList<string>) null));
					this.arrayValues = ((ItemList<string>) null);
					return;
				}
				else {
					((JsonSchemaInfo) ((SchemaFrame) this.frames.I()).Schema).Types.Add(this.E);
					return;
				}
			}
			else if (this.currentCode == JsonSchemaReader.TitleCode) {
				((JsonSchemaInfo) ((SchemaFrame) this.frames.I()).Schema).Title = this.E;
				return;
			}
			else if (this.currentCode == JsonSchemaReader.DescriptionCode) {
				((JsonSchemaInfo) ((SchemaFrame) this.frames.I()).Schema).Description = this.E;
				return;
			}
			else if (this.currentCode == JsonSchemaReader.IdCode) {
				((JsonSchemaInfo) ((SchemaFrame) this.frames.I()).Schema).Id = this.E;
				return;
			}
			else if (this.currentCode == JsonSchemaReader.SchemaUriCode) {
				((JsonSchemaInfo) ((SchemaFrame) this.frames.I()).Schema).SchemaUri = this.E;
				return;
			}
			else if (this.currentCode == JsonSchemaReader.RequiredCode) {
				((JsonSchemaInfo) ((SchemaFrame) this.frames.I()).Schema).RequiredNames = (((this.arrayValues != ((ItemList<string>) null)) && this.arrayValues.k() > 0) ? this.arrayValues : ((ItemList<string>) null));
				this.arrayValues = ((ItemList<string>) null);
				return;
			}
			else if (this.currentCode == JsonSchemaReader.RefCode) {
				((JsonSchemaInfo) ((SchemaFrame) this.frames.I()).Schema).Ref = this.ResolveRef();
				return;
			}
			else if (this.IsConstraintKeyword(_name)) {
				((SchemaFrame) this.frames.I()).AddConstraint(_name,this.E);
				return;
			}
			else if (( !this.IsCloseBrace(_name)) && ( !_name.Equals("]")) && ( !_name.Equals("")) && ( !this.IsCloseBrace(this.lastName))) {
				((SchemaFrame) this.frames.I()).AddOtherKeyword(_name,this.GetCurrentValue());
				this.arrayValues = ((ItemList<string>) null);
				return;
			}
			return;
		}
		return;
	}
	/// <summary>
	/// Begins a schema in two cases, and each first adds any still-open currentSchema to schemas.
	/// The first case is a root keyword, or currentPath equal to schemaPath. The second is
	/// currentPath equal to schemaPath plus "/" and the name, unless the name is $ref. For example,
	/// with schemaPath "/json/$jsonSchema", the path "/json/$jsonSchema/user" starts a schema named
	/// "user", while a reserved name such as "title" starts one with no name.
	/// </summary>
	private void StartSchema  (string _name)
	{
		if (this.currentCode == JsonSchemaReader.RootCode || this.schemaPath.Equals(this.currentPath)) {
			if (this.currentSchema != ((JsonSchemaInfo) null)) {
				this.schemas.Add(this.currentSchema);
			}
			this.currentSchema = new JsonSchemaInfo();
			this.currentSchema.SourcePath = this.currentPath;
			this.inSchema = true;
			this.currentSection = "root";
			this.sectionCode = 0;
			this.propertyLevels = new ItemList<int>();
			this.levelPaths = new KeyValueMap<string, int>();
			return;
		}
		else if (((this.schemaPath + "/" + _name).Equals(this.currentPath) && this.currentCode != JsonSchemaReader.RefCode)) {
			if (this.currentSchema != ((JsonSchemaInfo) null)) {
				this.schemas.Add(this.currentSchema);
			}
			this.currentSchema = new JsonSchemaInfo();
			this.currentSchema.SourcePath = this.currentPath;
			this.inSchema = true;
			if ( !this.reservedKeywords.Contains(_name)) {
				this.currentSchema.Name = _name;
			}
			this.currentSection = "root";
			this.sectionCode = 0;
			this.propertyLevels = new ItemList<int>();
			this.levelPaths = new KeyValueMap<string, int>();
			return;
		}
		return;
	}
	/// <summary>
	/// Replaces every "#" in E with a base path: the SourcePath of the schema in the frame from
	/// frames.m(0), or of currentSchema when frames.d() is 0. For example, "#/definitions/addr"
	/// with the base "/json/$jsonSchema" gives "/json/$jsonSchema/definitions/addr".
	/// </summary>
	private string ResolveRef  ()
	{
		return this.E.Replace("#",this.frames.d() == 0 ? this.currentSchema.SourcePath : ((SchemaFrame) this.frames.m(0)).Schema.SourcePath);
	}
	/// <summary>
	/// The first depth recorded for a path is kept, and later calls for that same path are ignored.
	/// </summary>
	private void RecordLevel  (int _level)
	{
		if ( !this.levelPaths.ContainsKey(this.currentPath)) {
			this.levelPaths.A(this.currentPath,_level);
		}
	}
	/// <summary>
	/// Returns false unless _level is in propertyLevels. Otherwise the answer comes from the first
	/// levelPaths key for which JsonStringUtil.fv(currentPath, path, true) holds: true only if that
	/// key was recorded at _level, and false if no key matches.
	/// </summary>
	private bool IsRecordedLevel  (int _level)
	{
		if ( !this.propertyLevels.Contains(_level)) {
			return false;
		}
		KeyEnumerator e = this.levelPaths.O();
		while (e.DB()) {
			string path = (string) e.Di();
			if (JsonStringUtil.fv(this.currentPath,path,true)) {
				return _level == this.levelPaths.I(path);
			}
		}
		return false;
	}
	private void UpdateDepth  (int _code)
	{
		if (_code == JsonSchemaReader.OpenBraceCode) {
			this.depth = this.depth + 1;
			return;
		}
		else if (_code == JsonSchemaReader.CloseBraceCode) {
			this.depth = this.depth - 1;
		}
	}
	/// <summary>
	/// Set only while inside a properties section at a depth listed in propertyLevels, and cleared
	/// in every other case.
	/// </summary>
	private void UpdateNestedState  ()
	{
		if (this.propertyLevels.Contains(this.depth) && this.sectionCode == JsonSchemaReader.PropertiesCode) {
			this.nestedProperties = true;
			return;
		}
		this.nestedProperties = false;
	}
	/// <summary>
	/// Returns E when og does not hold for it, then the gathered array as text through
	/// ItemList.ToString, and otherwise "".
	/// </summary>
	private string GetCurrentValue  ()
	{
		if ( !JsonStringUtil.og(this.E)) {
			return this.E;
		}
		if (this.arrayValues != ((ItemList<string>) null) && this.arrayValues.k() > 0) {
			return this.arrayValues.ToString();
		}
		return "";
	}
	private bool IsPropertyContainer  ()
	{
		return (this.currentCode == JsonSchemaReader.PropertiesCode || this.currentCode == JsonSchemaReader.DependentSchemasCode);
	}
	/// <summary>
	/// Synonyms share one code, as with "items" and "prefixItems", or "type" and "bsonType". The
	/// section name "root" set by StartSchema maps back to RootCode, so a frame keyed "root"
	/// restores sectionCode 0. "json" counts as a root only when schemaPath is exactly "/json", and
	/// unmatched names return -1.
	/// </summary>
	private int GetCode  (string _name)
	{
		if (_name.Equals("$jsonSchema") || _name.Equals("schema") || _name.Equals("jsonSchema") || _name.Equals("root")) {
			return JsonSchemaReader.RootCode;
		}
		else if (_name.Equals("properties")) {
			return JsonSchemaReader.PropertiesCode;
		}
		else if (_name.Equals("id") || _name.Equals("$id")) {
			return JsonSchemaReader.IdCode;
		}
		else if (_name.Equals("type") || _name.Equals("bsonType")) {
			return JsonSchemaReader.TypesCode;
		}
		else if (_name.Equals("children")) {
			return JsonSchemaReader.ChildrenCode;
		}
		else if (_name.Equals("$defs") || _name.Equals("definitions")) {
			return JsonSchemaReader.DefinitionsCode;
		}
		else if (_name.Equals("contains")) {
			return JsonSchemaReader.ContainsCode;
		}
		else if (_name.Equals("items") || _name.Equals("prefixItems")) {
			return JsonSchemaReader.ItemsCode;
		}
		else if (_name.Equals("dependentSchemas")) {
			return JsonSchemaReader.DependentSchemasCode;
		}
		else if (_name.Equals("dependentRequired")) {
			return JsonSchemaReader.DependentRequiredCode;
		}
		else if (_name.Equals("$ref") || _name.Equals("$recursiveRef")) {
			return JsonSchemaReader.RefCode;
		}
		else if (_name.Equals("allOf")) {
			return JsonSchemaReader.AllOfCode;
		}
		else if (_name.Equals("anyOf")) {
			return JsonSchemaReader.AnyOfCode;
		}
		else if (_name.Equals("oneOf")) {
			return JsonSchemaReader.OneOfCode;
		}
		else if (_name.Equals("title")) {
			return JsonSchemaReader.TitleCode;
		}
		else if (_name.Equals("description")) {
			return JsonSchemaReader.DescriptionCode;
		}
		else if (_name.Equals("required")) {
			return JsonSchemaReader.RequiredCode;
		}
		else if (_name.Equals("$schema")) {
			return JsonSchemaReader.SchemaUriCode;
		}
		else if (_name.Equals("json") && this.schemaPath.Equals("/json")) {
			return JsonSchemaReader.RootCode;
		}
		else if (_name.Equals("{")) {
			return JsonSchemaReader.OpenBraceCode;
		}
		else if (_name.Equals("}")) {
			return JsonSchemaReader.CloseBraceCode;
		}
		return -1;
	}
	/// <summary>
	/// properties is not counted as a container here; OpenElement and CloseElement test for it
	/// separately.
	/// </summary>
	private bool IsSchemaContainer  (int _code)
	{
		return (_code == JsonSchemaReader.DependentSchemasCode || _code == JsonSchemaReader.DefinitionsCode || _code == JsonSchemaReader.ItemsCode || _code == JsonSchemaReader.AllOfCode || _code == JsonSchemaReader.AnyOfCode || _code == JsonSchemaReader.OneOfCode || _code == JsonSchemaReader.ChildrenCode || _code == JsonSchemaReader.ContainsCode);
	}
	private bool IsCombinator  (int _code)
	{
		return (_code == JsonSchemaReader.AllOfCode || _code == JsonSchemaReader.AnyOfCode || _code == JsonSchemaReader.OneOfCode);
	}
	private bool IsCloseBrace  (string _code)
	{
		return _code.Equals("}");
	}
	private bool IsConstraintKeyword  (string _code)
	{
		return this.constraintKeywords.Contains(_code);
	}
	/// <summary>
	/// Names in reservedKeywords never become a schema's Name except inside nested properties.
	/// constraintKeywords drives IsConstraintKeyword, the SourcePath trim in OpenElement and the
	/// member-close test in CloseElement. Many names appear in both lists.
	/// </summary>
	private void InitKeywords  ()
	{
		this.reservedKeywords.Add("unevaluatedItems");
		this.reservedKeywords.Add("$schema");
		this.reservedKeywords.Add("$id");
		this.reservedKeywords.Add("id");
		this.reservedKeywords.Add("$recursiveAnchor");
		this.reservedKeywords.Add("$jsonSchema");
		this.reservedKeywords.Add("title");
		this.reservedKeywords.Add("required");
		this.reservedKeywords.Add("description");
		this.reservedKeywords.Add("properties");
		this.reservedKeywords.Add("dependentRequired");
		this.reservedKeywords.Add("type");
		this.reservedKeywords.Add("bsonType");
		this.reservedKeywords.Add("unevaluatedProperties");
		this.reservedKeywords.Add("exclusiveMinimum");
		this.reservedKeywords.Add("exclusiveMaximum");
		this.reservedKeywords.Add("minimum");
		this.reservedKeywords.Add("maximum");
		this.reservedKeywords.Add("minLength");
		this.reservedKeywords.Add("maxLength");
		this.reservedKeywords.Add("$defs");
		this.reservedKeywords.Add("definitions");
		this.reservedKeywords.Add("additionalProperties");
		this.reservedKeywords.Add("$comment");
		this.reservedKeywords.Add("readOnly");
		this.reservedKeywords.Add("writeOnly");
		this.reservedKeywords.Add("$anchor");
		this.reservedKeywords.Add("maxContains");
		this.reservedKeywords.Add("minContains");
		this.reservedKeywords.Add("maxProperties");
		this.reservedKeywords.Add("minProperties");
		this.reservedKeywords.Add("contentEncoding");
		this.reservedKeywords.Add("contentMediaType");
		this.reservedKeywords.Add("deprecated");
		this.reservedKeywords.Add("items");
		this.constraintKeywords.Add("maximum");
		this.constraintKeywords.Add("minimum");
		this.constraintKeywords.Add("exclusiveMaximum");
		this.constraintKeywords.Add("exclusiveMinimum");
		this.constraintKeywords.Add("multipleOf");
		this.constraintKeywords.Add("maxLength");
		this.constraintKeywords.Add("minLength");
		this.constraintKeywords.Add("pattern");
		this.constraintKeywords.Add("format");
		this.constraintKeywords.Add("maxItems");
		this.constraintKeywords.Add("minItems");
		this.constraintKeywords.Add("uniqueItems");
		this.constraintKeywords.Add("maxProperties");
		this.constraintKeywords.Add("minProperties");
		this.constraintKeywords.Add("title");
		this.constraintKeywords.Add("description");
		this.constraintKeywords.Add("$comment");
		this.constraintKeywords.Add("readOnly");
		this.constraintKeywords.Add("writeOnly");
		this.constraintKeywords.Add("type");
		this.constraintKeywords.Add("bsonType");
		this.constraintKeywords.Add("id");
		this.constraintKeywords.Add("$id");
		this.constraintKeywords.Add("required");
		this.constraintKeywords.Add("unevaluatedItems");
		this.constraintKeywords.Add("additionalProperties");
	}
}
}

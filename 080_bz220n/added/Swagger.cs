using System;
using Newtonsoft.Json.Linq;

namespace bz220n
{
	/// <summary>A property schema of the API description: its type (NN), description (NI) and required flag (NM).</summary>
	internal interface IPropertySchema
	{
		string NN();

		string NI();

		void NM(bool required);
	}

	/// <summary>A model (a definition or a body's schema) of the API description.</summary>
	internal interface IModel
	{
	}

	/// <summary>A parameter of an operation of the API description.</summary>
	internal interface IParameter
	{
	}

	/// <summary>A parameter with a simple type (SimpleParameter).</summary>
	internal interface ISimpleParameter
	{
	}

	/// <summary>
	/// The methods of a path's operations (PathItem.e): CCz GET (also cyN, V), CCg PUT (cyP), CCl POST (cyM), CCr DELETE
	/// (cyO), CCs PATCH, CCx HEAD, CCt OPTIONS; they sort in this order.
	/// </summary>
	internal enum OperationMethod
	{
		CCz,
		CCg,
		CCl,
		CCr,
		CCs,
		CCx,
		CCt,
		GET = CCz,
		cyN = CCz,
		V = CCz,
		cyP = CCg,
		cyM = CCl,
		cyO = CCr
	}

	/// <summary>The forms of a reference: CCj local (#/...), CCh a URL, CCu a relative file.</summary>
	internal enum RefFormat
	{
		CCj,
		CCh,
		CCu
	}

	/// <summary>The XML naming of a property schema (kept, not read).</summary>
	internal class XmlNaming
	{
	}

	/// <summary>A tag of the API description: its name and description.</summary>
	internal class ApiTag
	{
		internal string Name;
		internal string Description;
	}

	/// <summary>
	/// Reads the API description (swagger 2.0 JSON) the service gives at a URL (W, with the request settings' token or
	/// authorization): its paths with their operations, parameters and responses, and its definitions (SwaggerSpec). An
	/// operation's name (ApiOperation.x) is its method (get, put, post, delete, patch), which the column listing reads.
	/// </summary>
	internal class SwaggerReader
	{
		public SwaggerSpec W(NamedValues settings, string url) {
			ServiceRequest request = new ServiceRequest(settings);
			request.Method = "GET";
			request.HK(url);
			return Read((JObject)JsonRowReader.Parse(new HttpRequestSender().q(new HttpExchange(request))));
		}

		internal static SwaggerSpec Read(JObject document) {
			SwaggerSpec spec = new SwaggerSpec();
			spec.p((string)document["swagger"] ?? "2.0");
			JObject info = document["info"] as JObject;
			if (info != null) {
				ApiInfo about = new ApiInfo();
				about.V((string)info["description"]);
				about.B((string)info["version"]);
				about.e((string)info["title"]);
				about.p((string)info["termsOfService"]);
				spec.O(about);
			}
			spec.x((string)document["host"]);
			spec.f((string)document["basePath"]);
			Xqp<UrlScheme> schemes = new Xqp<UrlScheme>();
			foreach (JToken scheme in Items(document["schemes"])) {
				schemes.Add(UrlScheme.h((string)scheme));
			}
			spec.T(schemes);
			Xqp<ApiTag> tags = new Xqp<ApiTag>();
			foreach (JToken tag in Items(document["tags"])) {
				tags.Add(new ApiTag { Name = (string)tag["name"], Description = (string)tag["description"] });
			}
			spec.r(tags);
			aZm<string, IModel> definitions = new aZm<string, IModel>();
			JObject models = document["definitions"] as JObject ?? new JObject();
			foreach (JProperty model in models.Properties()) {
				definitions.q(model.Name, new ObjectTypeModel());
			}
			foreach (JProperty model in models.Properties()) {
				Model((ObjectTypeModel)definitions.u(model.Name), model.Name, (JObject)model.Value);
			}
			spec.Y(definitions);
			aZm<string, PathItem> paths = new aZm<string, PathItem>();
			foreach (JProperty path in ((JObject)document["paths"] ?? new JObject()).Properties()) {
				PathItem item = new PathItem();
				foreach (JProperty method in ((JObject)path.Value).Properties()) {
					if (!(method.Value is JObject)) {
						continue;
					}
					ApiOperation operation = Operation((JObject)method.Value, definitions);
					operation.i(method.Name.ToLowerInvariant());
					switch (method.Name.ToLowerInvariant()) {
						case "get": item.d(operation); break;
						case "put": item.i(operation); break;
						case "post": item.e(operation); break;
						case "delete": item.S(operation); break;
						case "patch": item.r(operation); break;
					}
				}
				paths.q(path.Name, item);
			}
			spec.d(paths);
			return spec;
		}

		private static JToken[] Items(JToken list) {
			return list is JArray ? ((JArray)list).ToObject<JToken[]>() : new JToken[0];
		}

		private static ApiOperation Operation(JObject value, aZm<string, IModel> definitions) {
			ApiOperation operation = new ApiOperation();
			Xqp<string> tags = new Xqp<string>();
			foreach (JToken tag in Items(value["tags"])) {
				tags.Add((string)tag);
			}
			operation.L(tags);
			operation.m((string)value["summary"]);
			operation.f((string)value["description"]);
			Xqp<IParameter> parameters = new Xqp<IParameter>();
			foreach (JToken parameter in Items(value["parameters"])) {
				parameters.Add(Parameter((JObject)parameter, definitions));
			}
			operation.B(parameters);
			aZm<string, ApiResponse> responses = new aZm<string, ApiResponse>();
			foreach (JProperty response in ((JObject)value["responses"] ?? new JObject()).Properties()) {
				ApiResponse answer = new ApiResponse();
				answer.q((string)response.Value["description"]);
				if (response.Value["schema"] is JObject) {
					answer.i(Property((JObject)response.Value["schema"]));
				}
				responses.q(response.Name, answer);
			}
			operation.j(responses);
			return operation;
		}

		private static IParameter Parameter(JObject value, aZm<string, IModel> definitions) {
			string place = (string)value["in"];
			ParameterBase parameter;
			if (place == "body") {
				BodyParameter body = new BodyParameter();
				JObject schema = value["schema"] as JObject ?? new JObject();
				string reference = (string)schema["$ref"];
				if (reference != null) {
					body.p(definitions.u(new SchemaRef(RefType.F, reference).Y()));
				} else if ((string)schema["type"] == "array") {
					ArrayModel array = new ArrayModel();
					array.m((string)schema["description"]);
					array.T(schema["items"] is JObject ? Property((JObject)schema["items"]) : null);
					body.p(array);
				} else {
					ObjectTypeModel model = new ObjectTypeModel();
					Model(model, null, schema);
					body.p(model);
				}
				parameter = body;
			} else {
				if (place == "path") {
					parameter = Simple(new PathParameter(), value);
				} else if (place == "formData") {
					parameter = Simple(new FormParameter(), value);
				} else {
					QueryStringParameter query = Simple(new QueryStringParameter(), value);
					query.NP(place);
					parameter = query;
				}
			}
			parameter.NR((string)value["name"]);
			parameter.Ny((string)value["description"]);
			if (value["required"] != null) {
				parameter.No((bool)value["required"]);
			}
			return (IParameter)parameter;
		}

		/// <summary>A parameter of a simple type: its type and format.</summary>
		private static T Simple<T>(SimpleParameter<T> parameter, JObject value) where T : SimpleParameter<T> {
			parameter.FX((string)value["type"]);
			parameter.Ft((string)value["format"]);
			return (T)parameter;
		}

		/// <summary>A model: its type, name, properties and required properties.</summary>
		private static void Model(ObjectTypeModel model, string name, JObject value) {
			model.B((string)value["type"] ?? "object");
			model.h(name);
			model.NE((string)value["title"]);
			aZm<string, IPropertySchema> properties = new aZm<string, IPropertySchema>();
			foreach (JProperty property in ((JObject)value["properties"] ?? new JObject()).Properties()) {
				if (property.Value is JObject) {
					properties.q(property.Name, Property((JObject)property.Value));
				}
			}
			model.j(properties);
			Xqp<string> required = new Xqp<string>();
			foreach (JToken item in Items(value["required"])) {
				required.Add((string)item);
			}
			model.q(required);
		}

		/// <summary>A property schema of its type and format (a reference for $ref).</summary>
		private static IPropertySchema Property(JObject value) {
			PropertySchema property;
			string reference = (string)value["$ref"];
			string type = (string)value["type"];
			string format = (string)value["format"];
			if (reference != null) {
				RefProperty link = new RefProperty();
				link.W(reference);
				property = link;
			} else if (type == "string" && format == "date-time") {
				property = new DateTimeProperty(format);
			} else if (type == "string" && format == "date") {
				property = new DateProperty(format);
			} else if (type == "integer") {
				property = format == "int32" ? new Int32Property() : format == "int64" ? (PropertySchema)new Int64Property() : new IntegerProperty(format);
			} else if (type == "number") {
				property = format == "double" ? new DoubleProperty() : format == "float" ? (PropertySchema)new FloatProperty() : new NumberProperty(format);
			} else if (type == "boolean") {
				property = new BooleanProperty();
			} else if (type == "array") {
				ArrayProperty array = new ArrayProperty();
				array.i(value["items"] is JObject ? Property((JObject)value["items"]) : null);
				property = array;
			} else if (type == "object") {
				property = new ObjectProperty();
			} else {
				StringProperty text = new StringProperty(format);
				if (value["enum"] is JArray) {
					Xqp<string> values = new Xqp<string>();
					foreach (JToken item in value["enum"]) {
						values.Add((string)item);
					}
					text.W(values);
				}
				property = text;
			}
			property.NQ((string)value["description"]);
			return property;
		}
	}
}

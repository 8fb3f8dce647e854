/*
 * Chooses how a response is read. After H(true) the raw reader is returned; otherwise the JSON
 * reader's parser settings come from the request properties in N. Those settings use the
 * separator's first character, with FlattenObjects off and FlattenArrays at 0 unless they are set.
 */
namespace ew220P
{
	internal class RequestBuilder : RequestBuilderBase, IOperation, IResponseReaderSource, d, IPagedHandler
	{
		private bool plainResponse = false;
		
		public void H(bool value) {
			this.plainResponse = value;
		}

		public override ResponseReader LD()
		{
			if (this.plainResponse)
			{
				RawResponseReader reader = new RawResponseReader(this.N, true);
				reader.i.I(false);
				reader.i.l(false);

				return reader;
			}

			JsonResponseReader jsonReader = new JsonResponseReader(this.N, false);
			jsonReader.e = new JsonParserSettings(this.N);

			JsonParserSettings parser = new JsonParserSettings(this.N);

			string separator = this.N.RT("SeparatorCharacter");
			((JsonPathRules) parser).f(vm.ec(separator) ? '.' : separator[0]);
			parser.J(false);
			string repeatXpath = this.N.RT("repeatElementXpath");
			parser.Q(vm.Ry(this.N.RT("FlattenObjects"), false));
			int flattenArrays = vm.RE(this.N.RT("FlattenArrays"), 0);
			parser.l(flattenArrays);
			parser.g(this.N.RT("tokenxpath"));
			parser.a(repeatXpath);
			jsonReader.e = parser;

			return jsonReader;
		}
	}}

/*
 * Colorizes markup-like script text for display by wrapping each tag's parts in styled span
 * elements. The constructor builds a name-to-color table and two regular expressions. Format runs
 * the tag expression over the whole value and hands each match to ProcessTag. ProcessTag runs the
 * argument expression over the tag's argument text through ArgEvaluator, and text between tags
 * passes through unchanged.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for MIRORELHtmlFormatter.
	/// </summary>
	class PrB : AttributeFormatterBase, IFormatter
	{
		/// <summary>
		/// Captures a tag as four named groups: the opening bracket with any slashes or question
		/// marks, the element name, the lazily matched arguments, and the closing sequence.
		/// </summary>
		private Regex _HTML_TAG;
		/// <summary>
		/// Matches an equals sign, optional whitespace and a quoted value. The bracketed class also
		/// admits a pipe as the quote character.
		/// </summary>
		private Regex _HTML_ARG;
		/// <summary>
		/// Maps each syntax part name to the color written into a style attribute. ProcessTag and
		/// ArgEvaluator look colors up here by key.
		/// </summary>
		private NameValueCollection _SYNTAX_COLORS;

		public PrB()
		{
			_SYNTAX_COLORS = new NameValueCollection();
			_SYNTAX_COLORS.Add("tag","#0000FF");
			_SYNTAX_COLORS.Add("element","#0000FF");
			_SYNTAX_COLORS.Add("args","#0000A0");
			_SYNTAX_COLORS.Add("arg value","#FF0080");
			_SYNTAX_COLORS.Add("comment","#008000");
			_SYNTAX_COLORS.Add("equals","#000000");
        
			_HTML_TAG = new Regex("(?<starttag></*\\?*)(?<element>[^\\s?>]+)(?<args>\\s*[^>]*?)(?<endtag>/*\\?*-*>)" ,
			   RegexOptions.Singleline );
			_HTML_ARG = new Regex( "=\\s*[\"|'].*?[\"|']" ,
			   RegexOptions.Singleline|RegexOptions.Compiled);
		}

		public string GetInfo() 
		{
			string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "()]' desc='Colorizes MIRORELScript for easier viewing.'>"
				+"<ns prefix=HTML             name=http://www.formatters.example/formatters/html />"
				+"<output desc='The colorized HTML string.' />"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms )
		{
			string output = value;

			// Each tag match is replaced by the span markup that ProcessTag returns for it.
			output = _HTML_TAG.Replace( output , new MatchEvaluator(ProcessTag) );

			return (output);
		}

		private string ProcessTag( Match m ) 
		{
			string output="";
			string starttag = m.Groups["starttag"].Value;
			string element = m.Groups["element"].Value;
			string args = m.Groups["args"].Value;
			string endtag = m.Groups["endtag"].Value;

			// A match whose element group is "!--" and whose closing group is "-->" becomes one
			// comment span. Every other match is split into spans for opening, element, arguments
			// and closing.
			if ((element == "!--") && (endtag == "-->"))
			{
				// process comment
				output += "<span style='color:" + _SYNTAX_COLORS["comment"]+"'>" + "&lt;--"
					+ args + "--&gt; " + "</span>";
			}
			else 
			{
				// tag
				output += "<span style='color:" + _SYNTAX_COLORS["tag"]+"'>"
					+ starttag.Replace("<","&lt;").Replace(">","&gt;")
					+"</span>";

				// element
				output += "<span style='color:" + _SYNTAX_COLORS["element"]+"'>"
					+ element
					+ "</span>";

				// process args
				if (args!="")
					output += "<span style='color:" + _SYNTAX_COLORS["args"]+"'>"
						+ _HTML_ARG.Replace(args , new MatchEvaluator(this.ArgEvaluator))
						+ "</span>" ;

				// tag
				output += "<span style='color:" + _SYNTAX_COLORS["tag"]+"'>"
					+ endtag.Replace("<","&lt;").Replace(">","&gt;")
					+"</span>";
			}

			return output;
		}

		private string ArgEvaluator(Match m) 
		{
			string res;
			res = "<span style='color:"+_SYNTAX_COLORS["equals"]
				  +"'>=</span><span style='color:"+_SYNTAX_COLORS["arg value"]
				  +"'>"+m.Value.Substring(1)+"</span>";
			return res;
		}
	}
}

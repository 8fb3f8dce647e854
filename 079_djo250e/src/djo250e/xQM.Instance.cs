/*
 * Declares an internal sealed class derived from jhV that keeps a shared instance of itself in the
 * static field A.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using CM;
using lG_;
using Q3u3X4T;
using WZ2W4H;
using Zd9U8z;
using xj1U67;
using System.Text.Json.Serialization;
using CData.System.Text.Json.Serialization;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Xml.Schema;
using System.Text.Encodings.Web;
using System.Text.Encodings;
using CData.System.Text.Json;
using System.Security;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using CData.System;
using CData.System.Collections.Specialized;
using System.Data.Common;
using NS;
using System.Net.Http;
using System.Net.Http.Headers;

#pragma warning disable

	namespace djo250e {
		internal sealed partial class xQM : jhV {

			/// <summary>
			/// Does no setup of its own beyond running the parameterless jhV constructor.
			/// </summary>
			public xQM() : base() {
			}

			/// <summary>
			/// Built once during static initialization of xQM; the field is not readonly, so code
			/// with access can assign another instance.
			/// </summary>
			public static xQM A = new xQM();
		}
	}

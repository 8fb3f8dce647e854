/*
 * Builds and posts a single engagement record from the action's input values. Execute reads each
 * input with Dl and sets the engagement type, the active flag, the timestamp and the association
 * id lists. It then adds the metadata fields for the chosen type, after ValidateAnyRequired has
 * checked that at least one of that type's inputs passed. AddJsonValue converts each value into a
 * typed JSON path entry. The serialized body, the engagements URL and POST are stored in Request
 * before the call to fZ, so every value has to be set before that call.
 */
using System;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class EngagementInserter : QueryCommandBase, IRequestHandler, IDefinitionReader
	{
		public void Execute(ActionContext c)
		{
			// Initialize and the OAuth requirement run before any input is read, because
			// ValidateAnyRequired reads through this.Context.
			this.Initialize(c);
			RequireOAuth();
			RequestClient gC = new RequestClient();
			string text = c.Dl("engagementtype");
			// When the type input fails the Qj test, the request defaults to a NOTE engagement.
			if (StringHelper.Qj(text))
			{
				text = "NOTE";
			}
			gC.C("/json/engagement/type", text, JsonFieldTypes<RequestMethod>.K);
			AddJsonValue(gC, "/json/engagement/active", c.Dl("engagementisactive"), "boolean");
			AddJsonValue(gC, "/json/engagement/timestamp", c.Dl("engagementtime"), "datetime");
			AddJsonValue(gC, "/json/associations/contactIds", c.Dl("associatedcontacts"), "array");
			AddJsonValue(gC, "/json/associations/companyIds", c.Dl("associatedcompanies"), "array");
			AddJsonValue(gC, "/json/associations/dealIds", c.Dl("associateddeals"), "array");
			AddJsonValue(gC, "/json/associations/ownerIds", c.Dl("associatedowners"), "array");
			// Type comparisons are case-sensitive, so a value such as "note" matches none of the
			// branches below and the request carries no metadata fields.
			if (text.Equals("NOTE"))
			{
				// NOTE is the only type whose single field is mandatory; the other types accept
				// any one of their listed fields.
				if (StringHelper.Qj(c.Dl("notebody")))
				{
					throw ErrorFactory3.CreateSqlError("NoteBody must be specified to execute InsertEngagement.", new object[0]);
				}
				AddJsonValue(gC, "/json/metadata/body", c.Dl("notebody"), "string");
			}
			else if (text.Equals("EMAIL"))
			{
				// The listed names are lowercased inside ValidateAnyRequired before lookup, so
				// "FromEmail" reads the "fromemail" input.
				this.ValidateAnyRequired(new string[]
				{
					"FromEmail",
					"FromFirstName",
					"FromLastName",
					"ToEmail",
					"EmailCC",
					"EmailBCC",
					"EmailSubject",
					"EmailHtml",
					"EmailText"
				});
				AddJsonValue(gC, "/json/metadata/from/email", c.Dl("fromemail"), "string");
				AddJsonValue(gC, "/json/metadata/from/firstName", c.Dl("fromfirstname"), "string");
				AddJsonValue(gC, "/json/metadata/from/lastName", c.Dl("fromlastname"), "string");
				AddJsonValue(gC, "/json/metadata/to", c.Dl("toemail"), "emailarray");
				AddJsonValue(gC, "/json/metadata/cc", c.Dl("emailcc"), "emailarray");
				AddJsonValue(gC, "/json/metadata/bcc", c.Dl("emailbcc"), "emailarray");
				AddJsonValue(gC, "/json/metadata/subject", c.Dl("emailsubject"), "string");
				AddJsonValue(gC, "/json/metadata/html", c.Dl("emailhtml"), "string");
				AddJsonValue(gC, "/json/metadata/text", c.Dl("emailtext"), "string");
			}
			else if (text.Equals("TASK"))
			{
				this.ValidateAnyRequired(new string[]
				{
					"TaskBody",
					"TaskStatus",
					"TaskForObjectType"
				});
				AddJsonValue(gC, "/json/metadata/body", c.Dl("taskbody"), "string");
				AddJsonValue(gC, "/json/metadata/status", c.Dl("taskstatus"), "string");
				AddJsonValue(gC, "/json/metadata/forObjectType", c.Dl("taskforobjecttype"), "string");
			}
			else if (text.Equals("MEETING"))
			{
				this.ValidateAnyRequired(new string[]
				{
					"MeetingBody",
					"MeetingStartTime",
					"MeetingEndTime",
					"MeetingTitle"
				});
				AddJsonValue(gC, "/json/metadata/body", c.Dl("meetingbody"), "string");
				AddJsonValue(gC, "/json/metadata/startTime", c.Dl("meetingstarttime"), "datetime");
				AddJsonValue(gC, "/json/metadata/endTime", c.Dl("meetingendtime"), "datetime");
				AddJsonValue(gC, "/json/metadata/title", c.Dl("meetingtitle"), "string");
			}
			string content = gC.ToString();
			this.Request.KK("postdata", content);
			this.Request.KK("url", HubSpotEndpoints.GetEndpointUrl(HubSpotEndpoints.EndpointKind.Engagements));
			this.Request.KK("requesttype", "POST");
			this.Request.KK("repeatelement", "/json/engagement");
			c.fZ(new PagedQueryExecutor(), this.Request, this);
		}

		public string GetSourceName()
		{
			string text = "";
			return text;
		}

		/// <summary>
		/// Joins the names into a readable list while checking each one, and throws only when none
		/// of them passes the Qj test. For example, ["TaskBody","TaskStatus","TaskForObjectType"]
		/// produces "TaskBody, TaskStatus or TaskForObjectType".
		/// </summary>
		protected internal void ValidateAnyRequired(string[] c)
		{
			bool flag = false;
			string text = "";
			for (int i = 0; i < c.Length; i++)
			{
				// The separator is ", " between items and " or " before the last item, and nothing
				// comes before the first.
				text += ((i > 0) ? ((i == c.Length - 1) ? " or " : ", ") : "");
				string text2 = c[i];
				text += text2;
				if (!StringHelper.Qj(this.Context.Dl(text2.ToLower())))
				{
					flag = true;
				}
			}
			if (!flag)
			{
				text = "At least one of the " + text + " must be specified to execute InsertEngagement.";
				throw ErrorFactory3.CreateSqlError(text, new object[0]);
			}
		}

		/// <summary>
		/// Adds value g at path d using the conversion named by h. A value that fails the Qj test
		/// adds nothing, and so does an unrecognised h.
		/// </summary>
		private void AddJsonValue(RequestClient c, string d, string g, string h)
		{
			if (!StringHelper.Qj(g))
			{
				if (h.Equals("boolean"))
				{
					c.C(d, StringHelper.ob(g, true) ? "true" : "false", JsonFieldTypes<RequestMethod>.D);
					return;
				}
				if (h.Equals("datetime"))
				{
					// The result of vT() is multiplied by 1000 and written as a number.
					c.C(d, "" + DateValue.L(g, false, true).vT() * 1000L, JsonFieldTypes<RequestMethod>.r);
					return;
				}
				if (h.Equals("string"))
				{
					c.C(d, g, JsonFieldTypes<RequestMethod>.K);
					return;
				}
				if (h.Equals("array"))
				{
					string[] array = StringHelper.mj(g, true);
					for (int i = 0; i < array.Length; i++)
					{
						// Each element gets its own indexed path, for example
						// "/json/associations/contactIds[0]" and then "[1]".
						c.C(d + "[" + i + "]", array[i], JsonFieldTypes<RequestMethod>.r);
					}
					return;
				}
				if (h.Equals("emailarray"))
				{
					string[] array = StringHelper.mj(g, true);
					for (int i = 0; i < array.Length; i++)
					{
						// Each address becomes an object, for example
						// "/json/metadata/to[0]/email".
						c.C(d + "[" + i + "]/email", array[i], JsonFieldTypes<RequestMethod>.K);
					}
				}
			}
		}

		public void WriteRow(ResultRow c)
		{
			this.Context.WM().ON(true);
			this.Context.WM().OD(c.WD());
			this.Context.WM().Ob(c.Wb());
			this.Context.WI();
		}
	}
}

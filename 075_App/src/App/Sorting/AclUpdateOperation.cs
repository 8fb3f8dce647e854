/*
 * Changes the role on one access-control entry of a Docs item in two requests. Execute first
 * fetches the feed that holds the entry and looks for the entry whose edit link equals the aclid
 * parameter, keeping its role, scope value and scope type. It then sends a rebuilt entry, with the
 * new role if one was given, to that same edit link. Finally it copies the fields of the returned
 * entry onto the context.
 */
using System;


namespace App.Sorting
{
	internal class AclUpdateOperation: DocsToolBase, IRequestHandler
	{
		public string GetEmptyText()
		{
			return "";
		}

		public void Execute(RequestContext context)
		{
			string token = null;
			string aclId = null;
			string aclUrl = null;
			string response = null;
			string role = null;
			string scopeValue = null;
			string scopeType = null;
			FeedReader reader;
			string entryPath = null;
			int entryCount = 0;
			int index;
			string newRole;
			string entryXml;
			bool check = ! FeatureChecker.B();
			if ( ! check ) FeatureChecker.kL(context, (RequestContext) null);
			this.ahm = context;
			token = this.X(context, DocsToolBase.DocsScope);
			aclId = context.ES("aclid");
			check = FeatureChecker.tG(aclId);
			if ( check ) throw ErrorFactory.h("DocsACLUpdateException", "The ACL Id must be specified.");
			// The feed is fetched from aclId up to its last slash, while the update at the end is
			// sent to the full aclId.
			aclUrl = StringHelper.I(aclId, 0, aclId.LastIndexOf("/"));
			// response is reset before each request, so the catch block never sees text left over
			// from an earlier call.
			response = "";
			try
			{
				response = this.N(HttpMethods.Q, null, token, aclUrl, "3.0");
			}
			catch (GoogleSheetsException ex)
			{
				check = FeatureChecker.tG(response);
				if ( ! check ) throw new GoogleApiException(response);
				throw new GoogleApiException((Exception) ex);
			}
			role = "";
			scopeValue = "";
			scopeType = "";
			reader = new FeedReader(context, response);
			entryPath = "/feed/entry";
			entryCount = reader.L(entryPath);
			// XPath positions are 1-based, so the loop runs from 1 through entryCount inclusive.
			// The first entry whose edit href equals aclId supplies role and scope and ends the
			// search.
			for (index = 1; index <= entryCount; index++)
			{
				check = ! aclId.Equals(reader.j(entryPath + "[" + index + "]/link[@rel='edit']", "href"));
				if ( ! check )
				{
					role = reader.j(entryPath + "[" + index + "]/gAcl:role", "value");
					scopeValue = reader.j(entryPath + "[" + index + "]/gAcl:scope", "value");
					scopeType = reader.j(entryPath + "[" + index + "]/gAcl:scope", "type");
					break;
				}
			}
			// scopeType keeps its empty start value unless an entry matched, so it serves as the
			// found marker.
			check = FeatureChecker.tG(scopeType);
			if ( check ) throw ErrorFactory.h("DocsACLUpdateException", "The specified Id of the ACL entry cannot be found.");
			newRole = FeatureChecker.gC(context.ES("role"), "reader");
			check = FeatureChecker.tG(newRole);
			if ( ! check )
			{
				// Only owner, writer and reader are accepted. An accepted value replaces the role
				// read from the feed; otherwise the stored role is sent back unchanged.
				check = FeatureChecker.gS(newRole, "owner") || FeatureChecker.gS(newRole, "writer") || FeatureChecker.gS(newRole, "reader");
				if ( ! check ) throw new GoogleApiException("Role should be set one of these values: owner, writer or reader");
				role = newRole;
			}
			// Role and scope type are lower-cased before the entry is built; the scope value is
			// sent exactly as it was read.
			entryXml = this.BuildAclEntryXml(role.ToLower(), scopeValue, scopeType.ToLower());
			aclUrl = aclId;
			response = "";
			try
			{
				response = this.N(HttpMethods.l, entryXml, token, aclUrl, "3.0");
			}
			catch (GoogleSheetsException ex)
			{
				check = FeatureChecker.tG(response);
				if ( ! check ) throw new GoogleApiException(response);
				throw new GoogleApiException((Exception) ex);
			}
			reader = new FeedReader(context, response);
			// Fields are copied only when reader.q() returns "entry". Any other result leaves the
			// context without the success flag or the closing message.
			check = reader.q().Equals("entry");
			if ( check )
			{
				context.uG("aclid", reader.j("/entry/link[@rel='edit']", "href"));
				context.uG("updated", reader.j("/entry/updated", (string) null));
				context.uG("title", reader.j("/entry/title", (string) null));
				context.uG("role", reader.j("/entry/gAcl:role", "value"));
				context.uG("scope", reader.j("/entry/gAcl:scope", "value"));
				context.uG("type", reader.j("/entry/gAcl:scope", "type"));
				context.uG("success", "True");
				context.ua(scopeValue + " updated success", null);
			}
		}

		public AclUpdateOperation()
		{
		}
	}
}

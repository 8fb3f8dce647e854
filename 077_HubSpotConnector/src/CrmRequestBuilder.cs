/*
 * Turns a parsed SQL statement into a CRM REST request: a path with {name} placeholders plus query
 * parameters. IncludeColumn gathers the selected ColumnInfo entries and two aggregation flags.
 * HandleComparison and TryAddFilter store WHERE comparisons as FilterEntry items in Criteria,
 * renaming and reformatting each for its endpoint or returning false so the caller filters rows
 * itself. BuildOutput then chooses an EndpointKind from the alias and the Criteria keys, writes
 * the path and appends the remaining criteria. Many choices act only while objectKind is still
 * None, and the getters hand the collected state back after the build.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace HubSpotConnector
{
    internal partial class CrmRequestBuilder : QueryTranslator
    {
		/// <summary>
		/// Accepts every column, since bol is never changed from true. A wildcard replaces the
		/// selection with every column in ColumnMapper and turns on form-submission aggregation.
		/// List memberships are turned on only for a primary query on the Contacts table. The
		/// dedupe list d is created fresh on each call, so repeated names are caught only within
		/// one call, for example inside one formula.
		/// </summary>
		public override bool IncludeColumn(SqlColumn c) {
			bool bol = true;
			ItemList<string> d = new ItemList<string>();
			
			if (c is SqlWildcardColumn) {
				this.needsFormSubmissions = true;
				this.needsListMemberships = this.primaryQuery && StringHelper.oE(this.Statement.GetTableName(), "Contacts");
				// Clearing first makes a wildcard replace any columns picked by earlier calls
				// rather than add them a second time.
				this.selectedColumns.Clear();
				for(int ii=0;ii<this.ColumnMapper.r();ii++) {
					ColumnInfo ci = this.ColumnMapper.C(ii);
					this.selectedColumns.Add(ci);
				}
			}
			else if (c is SqlGeneralColumn) {
				this.AddColumn((SqlGeneralColumn)c, d, this.selectedColumns);
			}
			else if (c is SqlFormulaColumn) {
				this.AddFormulaColumns((SqlFormulaColumn)c, d, this.selectedColumns);
			}
			
			return bol;
		}
		
		/// <summary>
		/// The dedupe key is the lowercased name, so "Email" and "email" count as one column. A
		/// name that ColumnLookup.i cannot resolve is neither added nor recorded in d. The
		/// aggregate flags below are still set for it, because they depend only on the name.
		/// </summary>
		private void AddColumn(SqlGeneralColumn c, ItemList<string> d, ItemList<ColumnInfo> e) {
			if (!d.Contains(c.GetColumnName().ToLower())) {
				ColumnInfo ci = ColumnLookup.i(c.GetColumnName(), this.ColumnMapper);
				if (ci != null) {
					e.Add(ci);
					d.Add(c.GetColumnName().ToLower());
				}
				// List memberships are requested only for the primary query. Form submissions are
				// requested whenever their aggregate column is named.
				if (StringHelper.oE(c.GetColumnName(), "ListMembershipsAggregate") && this.primaryQuery)
					this.needsListMemberships = true;
				else if (StringHelper.oE(c.GetColumnName(), "FormSubmissionsAggregate"))
					this.needsFormSubmissions = true;
			}
		}
		
		/// <summary>
		/// Walks a formula's parameters depth-first, so columns nested in inner functions are
		/// collected into the same list and dedupe set. A wildcard argument is skipped so it does
		/// not expand to every column. Expressions that are not columns, such as literals, are
		/// ignored.
		/// </summary>
		private void AddFormulaColumns(SqlFormulaColumn c, ItemList<string> d, ItemList<ColumnInfo> e) {
			foreach (SqlExpression se in c.GetParameters()) {
				if (se is SqlFormulaColumn) {
					this.AddFormulaColumns((SqlFormulaColumn)se, d, e);
				}
				else if (se is SqlWildcardColumn) {
					continue;
				}
				else if (se is SqlGeneralColumn) {
					this.AddColumn((SqlGeneralColumn)se, d, e);
				}
			}
		}
		
		/// <summary>
		/// Hides the base SetAlias and assigns objectKind only while it is None, so the first kind
		/// resolved wins and later calls just return it. The names are tested in the order written,
		/// and the first match decides. Several names share one kind: DealAssociations, Deals and
		/// DealStages all give Deals; DealPipelines and DealPipelineStages give DealPipelines. A
		/// name that matches nothing leaves the kind as None.
		/// </summary>
		public new HubSpotEndpoints.EndpointKind SetAlias(string c) {
			if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
				if (TextHelper.r(c, "AnalyticsViews")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.AnalyticsViews;
				}
				else if (TextHelper.r(c, "Blogs")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Blogs;
				}
				else if (TextHelper.r(c, "BlogAuthors")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.BlogAuthors;
				}
				else if (TextHelper.r(c, "BlogPosts")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.BlogPosts;
				}
				else if (TextHelper.r(c, "BlogTopics")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.BlogTopics;
				}
				else if (TextHelper.r(c, "Comments")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Comments;
				}
				else if (TextHelper.r(c, "Contacts")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Contacts;
				}
				else if (TextHelper.r(c, "ContactFormSubmissions")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.ContactFormSubmissions;
				}
				else if (TextHelper.r(c, "ContactIdentityProfiles")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.ContactIdentityProfiles;
				}
				else if (TextHelper.r(c, "Companies")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Companies;
				}
				else if (TextHelper.r(c, "CompanyProperties")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.CompanyProperties;
				}
				else if (TextHelper.r(c, "CompanyPropertyGroups")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.CompanyPropertyGroups;
				}
				else if (TextHelper.r(c, "ContactProperties")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.ContactProperties;
				}
				else if (TextHelper.r(c, "ContactPropertyGroups")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.ContactPropertyGroups;
				}
				else if (TextHelper.r(c, "DealAssociations")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Deals;
				}
				else if (TextHelper.r(c, "Deals")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Deals;
				}
				else if (TextHelper.r(c, "DealStages")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Deals;
				}
				else if (TextHelper.r(c, "DealPipelines")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.DealPipelines;
				}
				else if (TextHelper.r(c, "DealPipelineStages")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.DealPipelines;
				}
				else if (TextHelper.r(c, "DealProperties")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.DealProperties;
				}
				else if (TextHelper.r(c, "DealPropertyGroups")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.DealPropertyGroups;
				}
				else if (TextHelper.r(c, "Domains")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Domains;
				}
				else if (TextHelper.r(c, "EmailCampaigns")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.EmailCampaigns;
				}
				else if (TextHelper.r(c, "EmailCampaignEvents")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.EmailCampaignsEvents;
				}
				else if (TextHelper.r(c, "EmailSubscriptions")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.EmailSubscriptions;
				}
				else if (TextHelper.r(c, "EmailSubscriptionTypes")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.EmailSubscriptionTypes;
				}
				else if (TextHelper.r(c, "Engagements")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Engagements;
				}
				else if (TextHelper.r(c, "EngagementScheduledTasks")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.EngagementScheduledTasks;
				}
				else if (StringHelper.oE(c, "Events")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.EventLog;
				}
				else if (TextHelper.r(c, "Files")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Files;
				}
				else if (TextHelper.r(c, "Folders")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Folders;
				}
				else if (TextHelper.r(c, "Forms")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Forms;
				}
				else if (TextHelper.r(c, "FormFields")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.FormFields;
				}
				else if (TextHelper.r(c, "FormSubmissions")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.FormSubmissions;
				}
				else if (TextHelper.r(c, "Pages")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Pages;
				}
				else if (TextHelper.r(c, "Settings")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Settings;
				}
				else if (TextHelper.r(c, "SocialMediaChannels")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.SocialChannels;
				}
				else if (TextHelper.r(c, "SocialMediaMessages")) {
					// SocialMediaMessages resolves to the broadcast-result kind, the same kind
					// BuildOutput uses for status and channel queries.
					this.objectKind = HubSpotEndpoints.EndpointKind.SocialBroadcastResult;
				}
				else if (TextHelper.r(c, "Templates")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Templates;
				}
				else if (TextHelper.r(c, "UrlMappings")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.UrlMappings;
				}
				else if (TextHelper.r(c, "Workflows")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Workflows;
				}
				else if (TextHelper.r(c, "Products")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Products;
				}
				else if (TextHelper.r(c, "ContactPropertiesHistory")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.ContactPropertiesHistory;
				}
				else if (TextHelper.r(c, "DealPropertiesHistory")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.DealPropertiesHistory;
				}
				else if (TextHelper.r(c, "CompanyPropertiesHistory")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.CompanyPropertiesHistory;
				}
				else if (TextHelper.r(c, "LineItems")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.LineItems;
				}
				else if (TextHelper.r(c, "CRMAssociations")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.CrmAssociations;
				}
				else if (TextHelper.r(c, "MarketingEmails")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.MarketingEmails;
				}
				else if (TextHelper.r(c, "Tickets")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Tickets;
				}
				else if (TextHelper.r(c, "TicketProperties")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.TicketProperties;
				}
				else if (TextHelper.r(c, "TicketPropertyGroups")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.TicketPropertyGroups;
				}
				else if (StringHelper.bb(c, "analytics", true)) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Analytics;
				}
				else if (StringHelper.oE(c, "LineItemProperties")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.LineItemProperties;
				}
				else if (StringHelper.oE(c, "ProductProperties")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.ProductProperties;
				}
			}
			
			return this.objectKind;
		}
		
		/// <summary>
		/// Used only when the statement's table is Tasks. A start of 01/01/2010 is added when the
		/// builder text has no startDate, unless rawOptions contains "false". An end from
		/// DateValue.p() is added when the builder text has no endDate. Both checks are plain
		/// substring tests on the whole text built so far.
		/// </summary>
		public void AppendDateRange(JoinBuilder c) {
			if (!c.ToString().Contains("startDate") && !this.rawOptions.Contains("false")) {
				this.startDate = QueryCommandBase.ParseTimestamp("01/01/2010", false);
				c.Tf("startDate=").Tf(this.startDate);
			}
			if (!c.ToString().Contains("endDate")) {
				this.endDate = QueryCommandBase.ParseTimestamp(DateValue.p().ToString(), false);
				c.Tf("&endDate=").Tf(this.endDate);
			}
			// When a bound is not added here, its field keeps its previous value, which is 0 by
			// default. For example, with startDate skipped, 0 is compared against endDate and the
			// check passes.
			if (this.startDate > this.endDate)
				throw ErrorFactory3.CreateDataSourceError("StartDate can not be greater than EndDate.", new object[0]);
		}

		/// <summary>
		/// Picks the endpoint and builds the request text. Most aliases follow one shape. An
		/// identifying criterion such as id switches to the single-item kind and writes a path
		/// ending in a literal placeholder like /{id}. Without it, the list kind is written only
		/// while objectKind is None. Any branch that writes nothing falls through to the SetAlias
		/// fallback further down.
		/// </summary>
		public override string BuildOutput() {
			JoinBuilder c = new JoinBuilder();
			if (StringHelper.oE(this.Alias, "Blogs")) {
				// The id criterion overrides any kind set earlier, and c.F(0) is called on the
				// builder before the single-item path is written. The criterion stays in Criteria,
				// so it is passed to ColumnLookup.d at the end together with the path holding
				// {id}.
				if (this.Criteria.ContainsKey("id")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Blog;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Blogs;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "BlogAuthors")) {
				// Same id-versus-list shape as Blogs; the branches for BlogPosts, BlogTopics,
				// Comments, Domains, Files, Folders, Pages, Templates and UrlMappings repeat it.
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.BlogAuthor;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.BlogAuthors;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "BlogPosts")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.BlogPost;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.BlogPosts;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "BlogTopics")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.BlogTopic;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.BlogTopics;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "Comments")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Comment;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Comments;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "Domains")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Domain;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Domains;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "FormSubmissions")) {
				// Form submissions need a formguid and an unset kind. Otherwise nothing is written
				// here and the table-name fallback decides the endpoint.
				if (this.Criteria.ContainsKey("formguid") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					this.objectKind = HubSpotEndpoints.EndpointKind.FormSubmissions;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "EmailCampaigns")) {
				// Unlike Blogs, both the single-campaign and the all-campaigns paths are chosen
				// only while no kind is set. No c.F(0) call is made here.
				if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					if (this.Criteria.ContainsKey("id")) {
							this.objectKind = HubSpotEndpoints.EndpointKind.EmailCampaign;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
					}
					else {
							this.objectKind = HubSpotEndpoints.EndpointKind.AllEmailCampaigns;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "EmailCampaignEvents")) {
				// A single event needs id together with createdat compared by EQUAL. With id but
				// no such createdat, the kind is set but no path is written. The fallback then
				// resets the kind to None and resolves it again from the table name.
				if (this.Criteria.ContainsKey("id")) {
						if (this.objectKind == HubSpotEndpoints.EndpointKind.None || this.objectKind == HubSpotEndpoints.EndpointKind.EmailCampaignEvent) {
							this.objectKind = HubSpotEndpoints.EndpointKind.EmailCampaignEvent;
							if (this.Criteria.ContainsKey("createdat") && this.Criteria.C("createdat").GetOperator() == ComparisonType.EQUAL) {
							c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{createdat}/{id}");
							}
						}
				}
				else {
						if (this.objectKind == HubSpotEndpoints.EndpointKind.None || this.objectKind == HubSpotEndpoints.EndpointKind.EmailCampaignsEvents) {
							this.objectKind = HubSpotEndpoints.EndpointKind.EmailCampaignsEvents;
							c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
						}
				}
			}
			else if (StringHelper.oE(this.Alias, "Companies")) {
				// The order decides precedence: companyid first, then last-modified, then created
				// date. The two date endpoints also need allowDateFilters. Anything else lists
				// every company and sets requiresFullScan. This else branch has no None check, so
				// it overrides an earlier kind.
				if (this.Criteria.ContainsKey("companyid") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Company;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{companyid}");
				}
				else if ((this.Criteria.ContainsKey("Last Modified Date") || this.Criteria.ContainsKey("hs_lastmodifieddate")) && this.objectKind == HubSpotEndpoints.EndpointKind.None && this.allowDateFilters) {
						this.objectKind = HubSpotEndpoints.EndpointKind.CompanyRecentlyModified;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
				else if ((this.Criteria.ContainsKey("Create Date") || this.Criteria.ContainsKey("createdate")) && this.objectKind == HubSpotEndpoints.EndpointKind.None && this.allowDateFilters) {
						this.objectKind = HubSpotEndpoints.EndpointKind.CompanyRecentlyCreated;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
				else {
						this.objectKind = HubSpotEndpoints.EndpointKind.Companies;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					this.requiresFullScan = true;
				}
			}
			else if (StringHelper.bb(this.Alias, "Contacts", true)) {
				if (this.Criteria.ContainsKey("vid")) {
						FilterEntry d = this.Criteria.C("vid");
					if (d.GetOperator() == ComparisonType.BIGGER)  {
						if (this.objectKind == HubSpotEndpoints.EndpointKind.None || this.objectKind == HubSpotEndpoints.EndpointKind.Contacts || this.objectKind == HubSpotEndpoints.EndpointKind.ContactsRecentlyUpdated || this.objectKind == HubSpotEndpoints.EndpointKind.ContactSearch || this.objectKind == HubSpotEndpoints.EndpointKind.ContactInList) {
							this.vidOffset = d.GetValue();
						}
					}
					else {
						// Any other vid operator selects the by-vid endpoint with a trailing
						// slash. For IN, at most 100 vid parameters are written and vid is removed
						// from Criteria. For EQUAL, vid stays in Criteria for the final parameter
						// step.
						this.objectKind = HubSpotEndpoints.EndpointKind.ContactVid;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/");
						if (d.GetOperator() == ComparisonType.IN)
							this.AppendRepeatedParameter(c, d.GetValue(), "vid", 100);
					}
				}
				else {
						if (this.Criteria.ContainsKey("email")) {
						FilterEntry nm = this.Criteria.C("email");
						this.objectKind = HubSpotEndpoints.EndpointKind.ContactEmail;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
						// A limit of -1 never equals the running count, so every email in an IN
						// list is written.
						if (nm.GetOperator() == ComparisonType.IN)
							this.AppendRepeatedParameter(c, nm.GetValue(), "email", -1);
					}
					else if (this.Criteria.ContainsKey("searchterms")) {
							// Search terms become a q parameter followed by a trailing &. With
							// LIKE, % wildcards are stripped first, so '%smith%' is sent as smith.
							// The key is then removed from Criteria so it is not sent a second
							// time by the parameter loop.
							string st = this.Criteria.C("searchterms").GetValue();
						this.objectKind = HubSpotEndpoints.EndpointKind.ContactSearch;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
							if (this.Criteria.C("searchterms").GetOperator() == ComparisonType.LIKE)
								st = st.Replace("%", "");
						c.Tf("?").Tf("q=").Tf(StringHelper.Qk(st)).Tf("&");
						this.Criteria.t("searchterms");
					}
					else if (this.Criteria.ContainsKey("listid")) {
							this.objectKind = HubSpotEndpoints.EndpointKind.ContactInList;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
						this.requiresFullScan = true;
					}
						else if (this.Criteria.ContainsKey("associatedcompanyid")) {
							this.objectKind = HubSpotEndpoints.EndpointKind.ContactAssociatedCompanyID;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
					else if ((this.Criteria.ContainsKey("LastModifiedDate") || this.Criteria.ContainsKey("Last Modified Date")) && (this.objectKind == HubSpotEndpoints.EndpointKind.None || this.objectKind == HubSpotEndpoints.EndpointKind.Contacts || this.objectKind == HubSpotEndpoints.EndpointKind.ContactsRecentlyUpdated)) {
							this.objectKind = HubSpotEndpoints.EndpointKind.ContactsRecentlyUpdated;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
					else {
							// The fallback lists every contact and sets requiresFullScan, whatever
							// kind was set before.
							this.objectKind = HubSpotEndpoints.EndpointKind.Contacts;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
						this.requiresFullScan = true;
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "CompanyProperties")) {
				if (this.Criteria.ContainsKey("name") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.CompanyPropertiesByName;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{name}");
				}
			}
			else if (StringHelper.oE(this.Alias, "CompanyPropertyGroups")) {
				if (this.Criteria.ContainsKey("name") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.CompanyPropertyGroupsByName;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{name}");
				}
			}
			else if (StringHelper.oE(this.Alias, "ContactProperties")) {
				// groupname is tested before name, so a query giving both is sent to the
				// property-group endpoint.
				if (this.Criteria.ContainsKey("groupname") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.ContactPropertyGroup;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{groupname}");
				}
				else if (this.Criteria.ContainsKey("name") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.ContactProperty;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{name}");
				}
			}
			else if (StringHelper.oE(this.Alias, "TicketProperties")) {
				if (this.Criteria.ContainsKey("name") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.TicketPropertiesByName;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{name}");
				}
			}
			else if (StringHelper.oE(this.Alias, "ContactPropertyGroups")) {
				if (this.Criteria.ContainsKey("name") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.ContactPropertyGroupsByName;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{name}");
				}
			}
			else if (StringHelper.oE(this.Alias, "TicketPropertyGroups")) {
				if (this.Criteria.ContainsKey("name") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.TicketPropertyGroupsByName;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{name}");
				}
			}
			else if (StringHelper.oE(this.Alias, "DealAssociations")) {
				if (this.Criteria.ContainsKey("dealid") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					this.objectKind = HubSpotEndpoints.EndpointKind.DealAssociations;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{dealid}");
				}
			}
			else if (StringHelper.oE(this.Alias, "DealPipelines") || StringHelper.oE(this.Alias, "DealPipelineStages")) {
				if (this.Criteria.ContainsKey("dealid") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Pipelines;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{dealid}");
				}
			}
			else if (StringHelper.oE(this.Alias, "Deals") || StringHelper.oE(this.Alias, "DealStages")) {
				// A dealid switches Deals and DealStages to the associations endpoint even when a
				// kind was already set. The date endpoints below, by contrast, need an unset kind
				// and allowDateFilters.
				if (this.Criteria.ContainsKey("dealid")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.DealAssociations;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{dealid}");
				}
				else  if ((this.Criteria.ContainsKey("Last Modified Date") || this.Criteria.ContainsKey("hs_lastmodifieddate")) && this.objectKind == HubSpotEndpoints.EndpointKind.None && this.allowDateFilters) {
						this.objectKind = HubSpotEndpoints.EndpointKind.DealRecentlyModified;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
				else if ((this.Criteria.ContainsKey("Create Date") || this.Criteria.ContainsKey("createdate")) && this.objectKind == HubSpotEndpoints.EndpointKind.None && this.allowDateFilters) {
						this.objectKind = HubSpotEndpoints.EndpointKind.DealRecentlyCreated;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
				else {
					this.objectKind = HubSpotEndpoints.EndpointKind.Deals;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					this.requiresFullScan = true;
				}
			}
			else if (StringHelper.oE(this.Alias, "DealProperties")) {
				if (this.Criteria.ContainsKey("groupname") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.DealPropertyGroup;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{groupname}");
				}
				else if (this.Criteria.ContainsKey("name") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.DealProperty;
					// Deal properties by name use a /named/ segment before the {name} placeholder,
					// unlike the other property lookups.
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/named/{name}");
				}
			}
			else if (StringHelper.oE(this.Alias, "DealPropertyGroups")) {
				if (this.Criteria.ContainsKey("name") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.DealPropertyGroupsByName;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{name}");
				}
			}
			else if (StringHelper.oE(this.Alias, "EmailSubscriptions")) {
					this.objectKind = HubSpotEndpoints.EndpointKind.EmailSubscriptions;
				c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{email}");
			}
			else if (StringHelper.oE(this.Alias, "Engagements")) {
				if (this.Criteria.ContainsKey("id") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Engagement;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else if (this.Criteria.ContainsKey("updatedat") && this.objectKind == HubSpotEndpoints.EndpointKind.None && this.allowDateFilters) {
						this.objectKind = HubSpotEndpoints.EndpointKind.EngagementRecentlyModified;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "EngagementScheduledTasks")) {
				if (this.Criteria.ContainsKey("engagementid") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Tasks;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{engagementid}");
				}
			}
			else if (StringHelper.oE(this.Alias, "Files")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.File;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Files;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "Folders")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Folder;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Folders;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "Forms")) {
				if (this.Criteria.ContainsKey("guid") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Form;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{guid}");
				}
			}
			else if (StringHelper.oE(this.Alias, "FormFields")) {
				if (this.Criteria.ContainsKey("formguid") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					this.objectKind = HubSpotEndpoints.EndpointKind.FormFields;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "Pages")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Page;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Pages;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "SocialMediaChannels")) {
				if (this.Criteria.ContainsKey("channelguid") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.SocialChannel;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{channelguid}");
				}
			}
			else if (StringHelper.oE(this.Alias, "SocialMediaMessages")) {
				if (this.Criteria.ContainsKey("messageguid") && (this.objectKind == HubSpotEndpoints.EndpointKind.None)) {
						this.objectKind = HubSpotEndpoints.EndpointKind.SocialMessage;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{messageguid}");
				}
				else if (this.Criteria.ContainsKey("status") || this.Criteria.ContainsKey("channelguid") || (this.Criteria.ContainsKey("triggerat") && (this.objectKind == HubSpotEndpoints.EndpointKind.None || this.objectKind == HubSpotEndpoints.EndpointKind.SocialBroadcastResult))) {
						this.objectKind = HubSpotEndpoints.EndpointKind.SocialBroadcastResult;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "Templates")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Template;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Templates;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "UrlMappings")) {
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.UrlMapping;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.UrlMappings;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "Workflows")) {
				if (this.Criteria.ContainsKey("id") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.Workflow;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
			}
			else if (StringHelper.oE(this.Alias, "ContactFormSubmissions")) {
				// The placeholder is appended with no leading slash, and only while the kind is
				// unset. The check below then gives the general listing if neither write happened.
				if (this.Criteria.ContainsKey("contactvid")) {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.FormSubmissionsByContact;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("{contactvid}/profile");
					}
				}
				if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					this.objectKind = HubSpotEndpoints.EndpointKind.ContactFormSubmissions;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "ContactIdentityProfiles")) {
				if (this.Criteria.ContainsKey("contactvid")) {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.ProfileByVid;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("{contactvid}/profile");
					}
				}
				if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					this.objectKind = HubSpotEndpoints.EndpointKind.ContactIdentityProfiles;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "Products")) {
				if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					if (this.Criteria.ContainsKey("id")) {
							this.objectKind = HubSpotEndpoints.EndpointKind.Product;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("{id}");
					}
					else {
							this.objectKind = HubSpotEndpoints.EndpointKind.Products;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
						this.requiresFullScan = true;
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "ContactPropertiesHistory")) {
				if (this.Criteria.ContainsKey("vid")) {
						FilterEntry nm1 = this.Criteria.C("vid");
					if (nm1.GetOperator() == ComparisonType.EQUAL) {
						this.objectKind = HubSpotEndpoints.EndpointKind.ContactPropertyHistoryByVid;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("{vid}/profile");
					}
					else if (nm1.GetOperator() == ComparisonType.IN) {
						this.objectKind = HubSpotEndpoints.EndpointKind.BatchContactPropertyHistoryByVids;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
						this.AppendRepeatedParameter(c, nm1.GetValue(), "vid", -1);
						StringHelper.Sm<string>(this.historyVids, StringHelper.ml(nm1.GetValue(), ","));
					}
				}
				else {
					if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.ContactPropertiesHistory;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
				// The propertyname filter is turned into the included and excluded lists, which
				// GetOutput and GetCriteria return. It is then always removed from Criteria, so it
				// is never sent as a URL parameter. An operator outside the four handled here,
				// such as LIKE, leaves both lists unchanged.
				if (this.Criteria.ContainsKey("propertyname")) {
						ComparisonType cType = this.Criteria.C("propertyname").GetOperator();
					if (cType == ComparisonType.EQUAL) {
						this.includedProperties.Add(this.Criteria.C("propertyname").GetValue());
					}
					else if (cType == ComparisonType.NOT_EQUAL) {
						this.excludedProperties.Add(this.Criteria.C("propertyname").GetValue());
					}
					else if (cType == ComparisonType.IN) {
						this.includedProperties.F(StringHelper.ko(StringHelper.ml(this.Criteria.C("propertyname").GetValue(), ",")));
					}
					else if (cType == ComparisonType.NOT_IN) {
						this.excludedProperties.F(StringHelper.ko(StringHelper.ml(this.Criteria.C("propertyname").GetValue(), ",")));
					}
					this.Criteria.t("propertyname");
				}
			}
			else if (StringHelper.oE(this.Alias, "DealPropertiesHistory")) {
				// Deal history is handled only while the kind is None or already the deal history
				// kind. Unlike contact history, propertyname is not removed here, so it passes on
				// to the parameter loop.
				if (this.objectKind == HubSpotEndpoints.EndpointKind.None || this.objectKind == HubSpotEndpoints.EndpointKind.DealPropertiesHistory) {
					if (this.Criteria.ContainsKey("vid")) {
							FilterEntry nm1 = this.Criteria.C("vid");
						if (nm1.GetOperator() == ComparisonType.EQUAL) {
							this.objectKind = HubSpotEndpoints.EndpointKind.DealPropertyHistoryByVid;
							c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("{vid}").Tf("/profile");
						}
						else if (nm1.GetOperator() == ComparisonType.IN) {
							this.objectKind = HubSpotEndpoints.EndpointKind.BatchDealPropertyHistoryByVids;
							c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
							this.AppendRepeatedParameter(c, nm1.GetValue(), "vid", -1);
						}
					}
					else if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
							this.objectKind = HubSpotEndpoints.EndpointKind.DealPropertiesHistory;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "LineItems")) {
				if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					if (this.Criteria.ContainsKey("id")) {
							this.objectKind = HubSpotEndpoints.EndpointKind.LineItem;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("{id}");
					}
					else {
							this.objectKind = HubSpotEndpoints.EndpointKind.LineItems;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
						this.requiresFullScan = true;
					}
				}
			}
			else if (StringHelper.oE(this.Alias, "CRMAssociations")) {
				// Associations need both a fromobjectid and a definitionid. With either missing,
				// the fallback applies.
				if (this.Criteria.ContainsKey("fromobjectid") && this.Criteria.ContainsKey("definitionid")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.CrmAssociations;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "MarketingEmails")) {
				// An id switches marketing emails to the statistics endpoint, whatever kind was
				// set before.
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.MarketingEmailStatistics;
					c.F(0);
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
				}
				else if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
						this.objectKind = HubSpotEndpoints.EndpointKind.MarketingEmails;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "Enrollments")) {
				// The enrollment statistics path gets no id placeholder. The id criterion still
				// reaches the parameter step.
				if (this.Criteria.ContainsKey("id")) {
						this.objectKind = HubSpotEndpoints.EndpointKind.WorkflowEnrollmentStatistics;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
			else if (StringHelper.oE(this.Alias, "AnalyticsViews")) {
				this.objectKind = HubSpotEndpoints.EndpointKind.AnalyticsViews;
				c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
			}
			else if (StringHelper.bb(this.Alias, "analytics", true)) {
				if (this.objectKind == HubSpotEndpoints.EndpointKind.None) {
					this.objectKind = HubSpotEndpoints.EndpointKind.Analytics;
					c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
				}
			}
				else if (StringHelper.oE(this.Alias, "Tickets")) {
					if (this.Criteria.ContainsKey("id") && this.objectKind == HubSpotEndpoints.EndpointKind.None) {
							FilterEntry nm1 = this.Criteria.C("id");
							if (nm1.GetOperator() == ComparisonType.EQUAL) {
								this.objectKind = HubSpotEndpoints.EndpointKind.Ticket;
								c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/{id}");
							}
							else {
								this.objectKind = HubSpotEndpoints.EndpointKind.BatchTickets;
								c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind)).Tf("/");
								this.batchBody = "{ \"ids\": " + this.Criteria.t("id").GetValue() + " }";
							}
				}
					else {
							// Reached when there is no id or a kind was already set. It always
							// lists all tickets and sets requiresFullScan.
							this.objectKind = HubSpotEndpoints.EndpointKind.Tickets;
						c.Tf(HubSpotEndpoints.GetEndpointUrl(this.objectKind));
						this.requiresFullScan = true;
					}
				}
								
			// Fallback for aliases whose branch wrote nothing. objectKind is reset to None first,
			// because SetAlias assigns only while the kind is None. Without the reset, the kind
			// chosen by a branch that wrote no path would be kept, and its URL used instead.
			if (c.r() == 0) {
				this.objectKind = HubSpotEndpoints.EndpointKind.None;
				c.Tf(HubSpotEndpoints.GetEndpointUrl(this.SetAlias(this.Statement.GetTableName())));
			}
				
			c.Tf((c.n("?") < 0 ? "?" : "" ));
			// The date range is driven by the statement's table name, not by the alias used in the
			// branches above.
			if (StringHelper.oE(this.Statement.GetTableName(), "Tasks")) {
				this.AppendDateRange(c);
			}
				
			// Every alias passing the StringHelper.bq test against PropertiesHistory asks for
			// values together with their history.
			if (StringHelper.bq(this.Alias, "PropertiesHistory", true))
				c.Tf("propertyMode=value_and_history");
				
			// Each criterion still in Criteria becomes one request parameter. Keys removed
			// earlier, such as searchterms or propertyname, and the repeated vid and email lists,
			// are not sent again. For Analytics, granularity is skipped and IN filters are
			// expanded one parameter per value.
			ItemList<RequestParameter> arrayMapping = new ItemList<RequestParameter>();
			MapEntryEnumerator keys = this.Criteria.C();
			while (keys.SU()) {
				FilterEntry exp = this.Criteria.C((string)keys.Sf());
				string propname = exp.GetName();
				if (this.objectKind == HubSpotEndpoints.EndpointKind.Analytics && StringHelper.oE(propname, "granularity")) {
					continue;
				}
				if (this.objectKind == HubSpotEndpoints.EndpointKind.Analytics && this.Criteria.C(propname).GetOperator() == ComparisonType.IN) {
					this.AddSplitValues(arrayMapping, propname, exp);
				}
				else {
					arrayMapping.Add(new RequestParameter(propname, exp.GetValue(), propname, ""));
				}
			}
			// For Analytics, the path text is used as it stands. Every other kind passes the path
			// and the parameters to ColumnLookup.d. ColumnLookup.e is appended in both cases, and
			// the result is kept in Output as well as returned.
			this.Output = (this.objectKind == HubSpotEndpoints.EndpointKind.Analytics ? c.ToString() :
						ColumnLookup.d(arrayMapping, new string[]{c.ToString()}, false, true)
						) + ColumnLookup.e(arrayMapping, true, false);
				
			return this.Output;
		}
		
		/// <summary>
		/// Adds one RequestParameter per item that StringHelper.ml returns for the value and ','.
		/// Each parameter repeats the same name, so a list of three values yields three parameters
		/// named d.
		/// </summary>
		private void AddSplitValues(ItemList<RequestParameter> c, string d, FilterEntry e) {
			string[] ar = StringHelper.ml(e.GetValue(), ",");
			foreach (string propertyvalue in ar) {
				c.Add(new RequestParameter(d, propertyvalue, d, ""));
			}
		}
		
		/// <summary>
		/// Before the base class handles the comparison, the expression is stored under the column
		/// name, after StringHelper.js. It goes to primaryExpressions for content types and
		/// Contacts, and to secondaryExpressions for EmailCampaignEvents. The caller reads these
		/// through the two getters; a comparison for any other alias is not stored.
		/// </summary>
		public override bool HandleComparison(ComparisonType c, ColumnReference d, ColumnReference e, bool f, SqlExpression i) {
			if (this.contentObjectTypes.Contains(StringHelper.js(this.Alias)) || StringHelper.oE(this.Alias, "Contacts"))
				this.primaryExpressions.t(StringHelper.js(d.C), i);
			else if (StringHelper.oE(this.Alias, "EmailCampaignEvents"))
				this.secondaryExpressions.t(StringHelper.js(d.C), i);
			bool bol = base.HandleComparison(c, d, e, f, i);
			return bol;
		}
		
		public override bool TryAddFilter(ComparisonType c, ColumnReference d, ColumnReference e, bool f) {
			ColumnInfo ci = d.t;
			// A negated comparison, or in a SELECT a column whose metadata is not filterable or
			// whose allowed operators exclude this one, is not pushed to the API. Returning false
			// makes the caller filter those rows itself.
			if (f || this.StatementKind == StatementType.SELECT && (!StringHelper.ob(ci.GetExtraInfo("other:filterable"), false) || !ColumnLookup.rt(ci.GetExtraInfo("other:supportedoperators"), c))) {
				return false;
			}
			else
			{
				bool bol = true;
				// The API-side name comes from the column's filtername metadata, its selectname,
				// and its column name with underscores replaced by dots. These are combined
				// through StringHelper.ov and js.
				string propname = StringHelper.ov(ci.GetExtraInfo("other:filtername"), StringHelper.js(StringHelper.ov(ci.GetExtraInfo("other:selectname"), d.C.Replace('_', '.'))));
				string vname = propname;
				string vvalue = e.US();
				int dt = ci.GetDataType();
				if (StringHelper.oE(propname, "ExtraUrlParameters") || c == ComparisonType.EQUAL) {
					vvalue = e.US();
				} 
				else if (c == ComparisonType.IN) {
					vvalue = this.JoinValues(e.UD());
				}
				// For an analytics object type with IN, the name comes from the column's
				// relativexpath with every slash removed.
				bool isSearch = StringHelper.bY(HubSpotEndpoints.AnalyticsObjectTypes, this.Alias, true) && c == ComparisonType.IN;
				if (isSearch) {
					vname = StringHelper.ov(ci.GetExtraInfo("other:relativexpath"), propname).Replace("/", "");
					propname = vname;
				}
				// Content types and analytics IN filters encode the operator into the parameter
				// name. The name comes from relativexpath, with slashes turned into underscores
				// and a leading underscore dropped. A suffix is added, and the operator is then
				// set to EQUAL. For example, /author/name with LIKE 'abc%' is sent as
				// author_name__contains=abc.
				if (this.contentObjectTypes.Contains(this.Alias.ToLower()) || isSearch) {
					vname = StringHelper.ov(ci.GetExtraInfo("other:relativexpath"), propname).Replace("/", "_");
					if (vname.StartsWith("_"))
						vname = TextHelper.F(vname, 1);
					if (c == ComparisonType.EQUAL) {
						// do nothing
					} else if (c == ComparisonType.BIGGER) {
						vname += "__gt";
					} else if (c == ComparisonType.BIGGER_EQUAL) {
						vname += "__gte";
					} else if (c == ComparisonType.SMALLER) {
						vname += "__lt";
					} else if (c == ComparisonType.SMALLER_EQUAL) {
						vname += "__lte";
					} else if (c == ComparisonType.NOT_EQUAL) {
						vname += "__ne";
					} else if (c == ComparisonType.LIKE) {
						vvalue = vvalue.Replace("%", "");
						// Comments searched by comment text use the single query parameter instead
						// of a __contains suffix.
						if (StringHelper.oE(this.Alias, "Comments") && StringHelper.oE(propname, "comment")) {
							vname = "query";
						} else {
							vname += "__contains";
						}
					} else if (c == ComparisonType.IN) {
						vname += "__in";
					}
					propname = vname;
					// Because the operator is now EQUAL, the one-millisecond shift below never
					// applies to content types. The __gt style suffix already carries the bound.
					c = ComparisonType.EQUAL;
				}
				// Date columns (data type 5) are sent as eight digits in yyyyMMdd order. Datetime
				// columns (data type 6) are sent as milliseconds.
				if (dt == 5) //Date
				{
					vvalue = DateValue.q(e.C).Ey("yyyyMMdd");
				} 
				else if (dt == 6) // DateTime
				{
					long millis = (StringHelper.jd(e.C) ? StringHelper.ox(e.C, 0L) : DateValue.L(e.C, false, true).vU());

					// A strict bound is moved one millisecond inward, so > 1000 becomes 1001 and <
					// 1000 becomes 999. The comparison itself stays BIGGER or SMALLER.
					if (c == ComparisonType.BIGGER) {
						millis++;
					} else if (c == ComparisonType.SMALLER) {
						millis--;
					}
					// A createdat range on campaign events is renamed to startTimestamp for lower
					// bounds and endTimestamp for upper bounds. Since the Criteria key changes
					// too, a two-sided range keeps two separate entries.
					if (StringHelper.oE(this.Alias, "EmailCampaignEvents")) {
						if (StringHelper.oE(propname, "createdat") && c != ComparisonType.EQUAL) {
							if (c == ComparisonType.BIGGER || c == ComparisonType.BIGGER_EQUAL) {
								vname = "startTimestamp";
							} else {
								vname = "endTimestamp";
							}
							propname = vname;
						}
					} else if (StringHelper.oE(this.Alias, "EmailCampaigns")) {
						// lastupdatedtime on campaigns is not sent as a parameter. It is kept for
						// the caller, read through GetLastUpdatedTime, and reported as handled.
						if (StringHelper.oE(propname, "lastupdatedtime")) {
							this.lastUpdatedTime = millis;
							return true;
						}
					} else  if (!this.contentObjectTypes.Contains(this.Alias.ToLower())) {
						if (this.referenceTimestamp == 0)
							this.referenceTimestamp = DateValue.p().vU();
						// SocialMediaMessages skips both the Contacts rule and the window check.
						if (!StringHelper.oE("SocialMediaMessages", this.Alias) && (StringHelper.oE(this.Alias, "Contacts") || millis < this.referenceTimestamp - RecentWindowMillis || millis > this.referenceTimestamp)) {
							return false;
						}
						if (this.allowDateFilters) {
							vname = "since";
							c = ComparisonType.EQUAL;
						} else {
							return false;
						}
					}
					vvalue = StringHelper.ju(millis);
				}
				// Criteria is keyed by propname, while the entry carries vname as its parameter
				// name. For content types, both are the suffixed name.
				this.Criteria.t(propname, new FilterEntry(vname, vvalue, c, ci));
				return bol;
			}
		}
		
		/// <summary>
		/// Writes "?" and then key=value&amp; for each item that StringHelper.ml returns for the
		/// value and ','. It stops once maxCount items are written: with 100 and 150 vids, only the
		/// first 100 are sent, and -1 sends them all. The key is then removed from Criteria so the
		/// parameter loop does not add it again.
		/// </summary>
		void AppendRepeatedParameter(JoinBuilder c, string vid, string key, int maxCount)
		{
			c.Tf("?");
			int count = 0;
			foreach(string str in StringHelper.ml(vid, ",")) {
				c.Tf(key).Tf("=").Tf(str).Tf("&");
				if ((++count) == maxCount)
					break;
			}
			
			this.Criteria.t(key);
		}
		/// <summary>
		/// Joins the items with commas and no spaces, so a, b and c give "a,b,c". A comma is
		/// written only when d.r() is above 0. The enumerator is disposed in the finally block even
		/// if appending throws.
		/// </summary>
		public string JoinValues(ItemList<string> c) {
			JoinBuilder d = new JoinBuilder();
			ItemEnumerator<string> items = c.Y();
			try {
				while (items.MoveNext()) {
					string e = items.Current;
					if (d.r() > 0)
					    d.Tf(",");
					d.Tf(e);
				}
			}
			finally {
				if (items != null)
					((IDisposable)items).Dispose();
			}
			string str = d.ToString();
			return str;
		}

        /// <summary>
        /// Returns the JSON body built for a batch ticket lookup. It stays empty unless BuildOutput
        /// took the batch tickets path.
        /// </summary>
        public string BuildDelete() {
            string str = this.batchBody;
            return str;
        }

        /// <summary>
        /// The stored text is also searched for "false" by AppendDateRange to suppress the default
        /// start date.
        /// </summary>
        public void SetRawOptions(string c) {
            this.rawOptions = c;
        }

        /// <summary>
        /// Returns rawOptions exactly as SetRawOptions stored it.
        /// </summary>
        public string BuildInsert() {
            string str = this.rawOptions;
            return str;
        }

        /// <summary>
        /// Must be set before BuildOutput and TryAddFilter to matter. It gates the recently
        /// modified and created endpoints and the since parameter.
        /// </summary>
        public void SetAllowDateFilters(bool c) {
            this.allowDateFilters = c;
        }

        /// <summary>
        /// Must be set before IncludeColumn, because the list-membership flag is decided there.
        /// </summary>
        public void SetPrimaryQuery(bool c) {
            this.primaryQuery = c;
        }

        /// <summary>
        /// Returns historyVids, the list passed to StringHelper.Sm on the batch contact history
        /// path.
        /// </summary>
        public ItemList<string> CollectColumns() {
            ItemList<string> c = this.historyVids;
            return c;
        }
		
		/// <summary>
		/// Returns the property names a propertyname filter asked to include.
		/// </summary>
		public ItemList<string> GetOutput() {
			ItemList<string> c = this.includedProperties;
			return c;
		}

        /// <summary>
        /// Returns the property names a propertyname filter asked to exclude.
        /// </summary>
        public ItemList<string> GetCriteria() {
            ItemList<string> c = this.excludedProperties;
            return c;
        }

        /// <summary>
        /// Returns the vid paging offset captured from a vid &gt; filter, or "" when there was
        /// none.
        /// </summary>
        public string GetAlias() {
            string str = this.vidOffset;
            return str;
        }

        /// <summary>
        /// Returns whether list memberships are needed, set by a wildcard or by the
        /// ListMembershipsAggregate column.
        /// </summary>
        public bool GetMapper() {
            bool b = this.needsListMemberships;
            return b;
        }

        /// <summary>
        /// Returns whether form submissions are needed, set by a wildcard or by the
        /// FormSubmissionsAggregate column.
        /// </summary>
        public bool GetUnsupportedItems() {
            bool b = this.needsFormSubmissions;
            return b;
        }

        /// <summary>
        /// -1 means no lastupdatedtime filter was given on EmailCampaigns.
        /// </summary>
        public long GetLastUpdatedTime() {
            long l = this.lastUpdatedTime;
            return l;
        }

        /// <summary>
        /// Returns the kind chosen by BuildOutput or SetAlias, or None if neither has resolved one
        /// yet.
        /// </summary>
        public HubSpotEndpoints.EndpointKind GetCurrentObjectKind() {
            HubSpotEndpoints.EndpointKind c = this.objectKind;
            return c;
        }

        public ItemList<ColumnInfo> GetSelectedColumns() {
            ItemList<ColumnInfo> c = this.selectedColumns;
            return c;
        }

        public LookupDictionary<string, SqlExpression> GetPrimaryExpressions() {
            LookupDictionary<string, SqlExpression> c = this.primaryExpressions;
            return c;
        }

        public LookupDictionary<string, SqlExpression> GetSecondaryExpressions() {
            LookupDictionary<string, SqlExpression> c = this.secondaryExpressions;
            return c;
        }
		
        /// <summary>
        /// True after BuildOutput chose a list-everything endpoint for Companies, Contacts, Deals,
        /// Products, LineItems or Tickets.
        /// </summary>
        public bool GetRequiresFullScan() {
            bool b = this.requiresFullScan;
            return b;
        }
		
        /// <summary>
        /// Must be called before TryAddFilter. A value of 0 leaves the reference to be taken from
        /// DateValue.p() on first use.
        /// </summary>
        public void SetReferenceTimestamp(long l) {
            this.referenceTimestamp = l;
        }
		
		/// <summary>
		/// 0 means not yet set. TryAddFilter fills it at most once, and later filters reuse the
		/// same reference.
		/// </summary>
		private long referenceTimestamp;
		/// <summary>
		/// Set only on the batch tickets path of BuildOutput, and returned by BuildDelete.
		/// </summary>
		private string batchBody = "";
		private string vidOffset = "";
        private string rawOptions = "";
        /// <summary>
        /// Both bounds hold values from ParseTimestamp and stay 0 until AppendDateRange writes
        /// them.
        /// </summary>
        private long startDate = 0;
		private long endDate = 0;
		private long lastUpdatedTime = -1;
		/// <summary>
		/// Defaults to true, so date endpoints and since filters are used unless
		/// SetAllowDateFilters turns them off.
		/// </summary>
		private bool allowDateFilters = true;
		private bool needsListMemberships = false;
		private bool needsFormSubmissions = false;
        /// <summary>
        /// Shared by SetAlias, BuildOutput and TryAddFilter. None means no endpoint has been chosen
        /// yet.
        /// </summary>
        private HubSpotEndpoints.EndpointKind objectKind = HubSpotEndpoints.EndpointKind.None;
        private ItemList<ColumnInfo> selectedColumns = new ItemList<ColumnInfo>();
        private ItemList<string> historyVids = new ItemList<string>();
        private ItemList<string> includedProperties = new ItemList<string>();
        private ItemList<string> excludedProperties = new ItemList<string>();
		private bool primaryQuery = true;
        /// <summary>
        /// Built once from HubSpotEndpoints.ContentObjectTypes through StringHelper.ko. It is
        /// tested with the lowercased alias in TryAddFilter and with the js form of the alias in
        /// HandleComparison.
        /// </summary>
        private HashSet<string> contentObjectTypes = new HashSet<string>(StringHelper.ko(HubSpotEndpoints.ContentObjectTypes));
        private LookupDictionary<string, SqlExpression> primaryExpressions = new LookupDictionary<string, SqlExpression>();
        private LookupDictionary<string, SqlExpression> secondaryExpressions = new LookupDictionary<string, SqlExpression>();
        private bool requiresFullScan = false;
        /// <summary>
        /// Thirty days in milliseconds: 30 × 24 × 60 × 60 × 1000 = 2,592,000,000.
        /// </summary>
        private static long RecentWindowMillis = 30L * 24L * 60L * 60L * 1000L;
    }

}

/*
 * Pairs each table name with an ordered array of key column names and serves as the QuerySlicer
 * type set in ConnectorBootstrap. RegisterKeyColumns makes fifty-two T.G calls, one per table, and
 * has no other logic. The table names are lower-case, while the column names are in Pascal case.
 */
using EvdeFen.Sql;
using System.Data.Common;

using System.Security.Policy;

namespace MailChimpConnector {
  internal class TableKeyColumns : QuerySlicerBase {
    public override void RegisterKeyColumns() {
      // Several top-level tables, such as this one, lists and campaigns, list only Id.
      this.T.G("authorizedapps", new string[] { "Id" });
      // Several nested tables list outer ids before their own Id, as here: WorkflowId, EmailId and
      // ListId come before Id.
      this.T.G("automationemailqueues", new string[] { "WorkflowId", "EmailId", "ListId", "Id" });
      this.T.G("automationemails", new string[] { "WorkflowId", "Id" });
      this.T.G("automations", new string[] { "Id" });
      this.T.G("automationsremovedsubscribers", new string[] { "WorkflowId", "ListId", "Id" });
      // This entry has no Id column; its four columns are CampaignId, FeedbackId, ParentId and
      // BlockId.
      this.T.G("campaignfeedback", new string[] { "CampaignId", "FeedbackId", "ParentId", "BlockId" });
      this.T.G("campaignfolders", new string[] { "Id" });
      this.T.G("campaigns", new string[] { "Id" });
      // Some tables list only one outer id, for example CampaignId here, and ListId for
      // listactivity, listclients, listgrowthhistory and listsignupforms.
      this.T.G("campaignopenemaildetails", new string[] { "CampaignId" });
      this.T.G("conversationmessages", new string[] { "ConversationId", "Id", "ListId" });
      this.T.G("conversations", new string[] { "CampaignId", "Id", "ListId" });
      // The longest entries, this one and ecommerceorderlines, have five columns that end with
      // ProductId and ProductVariantId.
      this.T.G("ecommercecartlines", new string[] { "StoreId", "CartId", "Id", "ProductId", "ProductVariantId" });
      this.T.G("ecommercecarts", new string[] { "StoreId", "Id", "CampaignId" });
      this.T.G("ecommercecustomers", new string[] { "StoreId", "Id" });
      this.T.G("ecommerceorderlines", new string[] { "StoreId", "OrderId", "Id", "ProductId", "ProductVariantId" });
      this.T.G("ecommerceorders", new string[] { "StoreId", "Id", "CampaignId" });
      this.T.G("ecommerceproducts", new string[] { "StoreId", "Id" });
      this.T.G("ecommerceproductvariants", new string[] { "StoreId", "ProductId", "Id" });
      this.T.G("filemanagerfiles", new string[] { "FolderId", "Id" });
      this.T.G("filemanagerfolders", new string[] { "Id" });
      // Adds UniqueEmailId after Id; listsegmentmembers follows the same pattern after SegmentId.
      this.T.G("listmembers", new string[] { "ListId", "Id", "UniqueEmailId" });
      this.T.G("listmemberactivity", new string[] { "ListId", "MemberId", "EmailId", "CampaignId" });
      this.T.G("listmemberevents", new string[] { "ListId", "MemberId" });
      this.T.G("listmembernotes", new string[] { "ListId", "MemberId", "Id" });
      // Uses ListMemberId, while listmembernotes and listmemberevents use MemberId for their
      // second column.
      this.T.G("listmembertags", new string[] { "ListId", "ListMemberId", "Id" });
      this.T.G("listmergefields", new string[] { "ListId", "MergeId" });
      this.T.G("lists", new string[] { "Id" });
      this.T.G("listsegments", new string[] { "ListId", "Id" });
      this.T.G("listsegmentmembers", new string[] { "ListId", "SegmentId", "Id", "UniqueEmailId" });
      this.T.G("listactivity", new string[] { "ListId" });
      this.T.G("listclients", new string[] { "ListId" });
      this.T.G("listinterestcategories", new string[] { "ListId", "Id" });
      this.T.G("listgrowthhistory", new string[] { "ListId" });
      this.T.G("liststwitterleadgencards", new string[] { "ListId", "TwitterCardId", "TwitterAccountId", "Id" });
      this.T.G("listsignupforms", new string[] { "ListId" });
      this.T.G("listswebhooks", new string[] { "ListId", "Id" });
      this.T.G("listinterests", new string[] { "ListId", "CategoryId", "Id" });
      this.T.G("listabuse", new string[] { "ListId", "Id", "CampaignId", "EmailId" });
      this.T.G("reportabuse", new string[] { "CampaignId", "Id", "ListId", "EmailId" });
      this.T.G("reportadvice", new string[] { "CampaignId" });
      this.T.G("reportclickdetails", new string[] { "CampaignId", "Id" });
      this.T.G("reportdomainperformance", new string[] { "CampaignId" });
      this.T.G("reportemailactivity", new string[] { "CampaignId", "ListId", "EmailId" });
      this.T.G("reportlocations", new string[] { "CampaignId" });
      this.T.G("reportsentto", new string[] { "CampaignId", "ListId", "EmailId" });
      this.T.G("reports", new string[] { "Id" });
      this.T.G("templatefolders", new string[] { "Id" });
      // Id comes before FolderId here, the reverse of the FolderId, Id order in filemanagerfiles.
      this.T.G("templates", new string[] { "Id", "FolderId" });
      // The entries are not in alphabetical order; this report table and the last few come after
      // the template tables.
      this.T.G("reportunsubscribes", new string[] { "CampaignId", "ListId", "EmailId" });
      this.T.G("reportclickdetailsmembers", new string[] { "CampaignId", "UrlId", "ListId", "EmailId" });
      this.T.G("transactionalmessagecontent", new string[] { "Id" });
      this.T.G("surveyresponses", new string[] { "SurveyId" });
    }
  }
}

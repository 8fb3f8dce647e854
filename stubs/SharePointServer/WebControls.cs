// Stand-in for the page and control classes of Microsoft.SharePoint.WebControls and Microsoft.SharePoint.WebPartPages that application pages derive from.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>A page under _layouts: it works on the web of the current request.</summary>
    public class LayoutsPageBase : Page
    {
        public SPWeb Web => SPContext.Current?.Web;
        public SPSite Site => SPContext.Current?.Site;
        protected virtual bool RequireSiteAdministrator => false;
        protected virtual SPBasePermissions RightsRequired => SPBasePermissions.EmptyMask;
        public object PageTarget { get; set; }
    }

    /// <summary>A literal whose text is HTML-encoded when rendered.</summary>
    public class EncodedLiteral : Literal
    {
        protected override void Render(HtmlTextWriter writer) { writer.Write(HttpUtility.HtmlEncode(Text)); }
    }

    /// <summary>A titled section of an input form.</summary>
    public class InputFormSection : Control
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string CssClass { get; set; }
    }

    /// <summary>A labelled field row inside an InputFormSection.</summary>
    public class InputFormControl : Control
    {
        public string LabelText { get; set; }
        public string CssClass { get; set; }
    }

    public class MenuItemTemplate : Control
    {
        public string Text { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string ClientOnClickNavigateUrl { get; set; }
    }

    public class DateTimeControl : Control
    {
        public DateTime SelectedDate { get; set; } = DateTime.Now;
        public bool DateOnly { get; set; }
        public bool Enabled { get; set; } = true;
        public string DatePickerFrameUrl { get; set; }
        public bool IsDateEmpty => SelectedDate == DateTime.MinValue;
        public void ClearSelection() { SelectedDate = DateTime.MinValue; }
    }
}

namespace Microsoft.SharePoint
{
    /// <summary>Shows the wait page while a long action runs, then redirects to the given URL.</summary>
    public class SPLongOperation : IDisposable
    {
        private readonly Page _page;
        public SPLongOperation(Page page) { _page = page; }
        public string LeadingHTML { get; set; }
        public string TrailingHTML { get; set; }
        public void Begin() { }
        public void End(string strRedirectPage, Utilities.SPRedirectFlags rgfRedirect, HttpContext context, string queryString) =>
            Utilities.SPUtility.Redirect(strRedirectPage + (string.IsNullOrEmpty(queryString) ? string.Empty : "?" + queryString), rgfRedirect, context);
        public void Dispose() { }
    }

    public static class SPResource
    {
        /// <summary>A core resource text (the stand-in has no core resource file, so the name is the format), filled with the arguments.</summary>
        public static string GetString(string name, params object[] values) =>
            string.Format(System.Globalization.CultureInfo.CurrentCulture, Utilities.SPUtility.GetLocalizedString("$Resources:core," + name, "core", 1033), values);
    }
}

namespace Microsoft.SharePoint.WebPartPages
{
    /// <summary>The web part that shows a list view; ListName holds the list id.</summary>
    public class ListViewWebPart : System.Web.UI.WebControls.WebParts.WebPart
    {
        public string ListName { get; set; }
    }
}

namespace Microsoft.SharePoint.JSGrid
{
    public enum GridSerializerMode { Default = 0 }
}

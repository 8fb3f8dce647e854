/*
 * Builds a JSON message card that describes changed data rows and posts it to a webhook URL. The
 * constructor adds one leading section that has an empty title and carries only an activity image.
 * AddRowToCard then appends one section of column facts per row, unless details are skipped. The
 * caller sets Text and Summary and then calls WriteCard, which serializes the whole object with
 * Json.NET and sends it. Sections only accumulate; nothing here removes them.
 */
using Syrilix.Data;
using Syrilix.Web;
using Syrilix.Data.WebHooks;
using Syrilix.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Syrilix.Office365Groups
{
  public class Card
  {
    private readonly string _webhookUrl;
    private readonly bool _skipDetails;
    private string _cardTitle;
    private string _cardSummary;
    private string _cardText;
    private List<Section> _sections;
    private string _customerSetCardSummary;

    [JsonProperty(PropertyName = "text")]
    public string Text
    {
      get { return _cardText; }
      set { _cardText = value; }
    }

    [JsonProperty(PropertyName = "summary")]
    public string Summary
    {
      get { return _cardSummary; }
      // The setter prefixes the summary given to the constructor. For example, with "Orders" as
      // the constructor summary, setting "Initial Notification" gives "Orders - Initial
      // Notification". Setting it again does not nest prefixes, because the prefix always comes
      // from _customerSetCardSummary.
      set { _cardSummary = string.Format("{0} - {1}", _customerSetCardSummary, value); }
    }

    /// <summary>
    /// Has no JsonProperty name, so Json.NET writes it as "Sections". The private fields above are
    /// not serialized.
    /// </summary>
    public Section[] Sections { get { return _sections.ToArray(); } }

    public Card(string webhookUrl, bool skipDetails, string cardSummary)
    {
      _webhookUrl = webhookUrl;
      _skipDetails = skipDetails;
      _cardSummary = cardSummary;
      _customerSetCardSummary = cardSummary;
      // This untitled section stays first on every card, even when details are skipped.
      var cloudConnectorsSection = CreateSection(string.Empty);
      cloudConnectorsSection.ActivityImage = "http://www.images.example/CC-Icon_40x40px.jpg";
    }

    public void AddRowToCard(DataRow row, string dataEntityName)
    {
      if (_skipDetails)
        return;
      var keys = row.Table.PrimaryKey;
      var state = row.RowState;
      var action = GetActionText(row);
      using (row.AccessDeleted())
      {
        var sectionTitle = CreateSectionTitle(dataEntityName, action, row, keys);
        var section = CreateSection(sectionTitle);
        // The Metabase_ID column is never listed as a fact.
        foreach (var column in row.Table.Columns.Cast<DataColumn>().Where(x => x.ColumnName != "Metabase_ID"))
        {
          // Deleted rows list every column. Other rows list only the columns that IsColumnChanged
          // reports.
          if (state == DataRowState.Deleted || row.IsColumnChanged(column.ColumnName))
            section.AddFact(column.ColumnName, row[column.ColumnName].ToString());
        }
      }
    }

    public void WriteCard()
    {
      if (string.IsNullOrEmpty(_webhookUrl))
        throw new ArgumentNullException("No WebHookUrl specified");

      var serializedCard = JsonConvert.SerializeObject(this);
      var result = WebHookRequestExecutor.SendWebRequest(_webhookUrl, serializedCard).ReadResponseAsText();

      // Any reply other than "1", including an empty one, becomes an exception.
      if (result != "1")
        throw ErrorHandling.CreateException("Target responded with '{0}'!", result);
    }

    private Section CreateSection(string title)
    {
      return CreateSection(title, string.Empty);
    }

    private Section CreateSection(string sectionTitle, string sectionText)
    {
      if (_sections == null)
        _sections = new List<Section>();
      var section = new Section(sectionTitle, sectionText);
      _sections.Add(section);
      return section;
    }

    private string CreateSectionTitle(string dataEntityName, string action, DataRow row, IEnumerable<DataColumn> keys)
    {
      // With keys Id=5 and Region=EU on an added row of "Orders", this gives "Item '5, EU' was
      // added to 'Orders'.".
      return string.Format("Item '{0}' was {1} '{2}'.", GetPrimaryKeyValues(row, keys), action, dataEntityName);
    }

    private string GetPrimaryKeyValues(DataRow row, IEnumerable<DataColumn> keys)
    {
      var builder = new StringBuilder();
      foreach (var key in keys)
      {
        builder.Append(string.Format("{0}, ", row[key.ColumnName]));
      }
      // Drops the trailing ", ". With no primary key the builder stays empty and the title reads
      // "Item '' was …".
      if (builder.Length >= 2)
        builder.Remove(builder.Length - 2, 2);
      return builder.ToString();
    }

    private string GetActionText(DataRow row)
    {
      // Unchanged and Detached rows get only their lowercase state name, with no preposition.
      var action = row.RowState.ToString().ToLower();
      if (row.RowState == DataRowState.Added)
        action = action + " to";
      else if (row.RowState == DataRowState.Deleted)
        action = action + " from";
      else if (row.RowState == DataRowState.Modified)
        action = action + " on";
      return action;
    }
  }
}

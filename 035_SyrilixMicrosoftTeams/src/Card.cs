/*
 * Builds a JSON message card from changed data rows and posts it to a webhook. A Card starts with
 * one image-only section, and each AddRowToCard call appends a Section whose Facts list the row's
 * column values. WriteCard serializes the whole Card with Json.NET, sends it to the webhook URL
 * and treats any response text other than "1" as failure. Fact and Image are immutable name/value
 * holders that live inside a Section.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.WebHooks;
using Syrilix.Web;
using Newtonsoft.Json;

namespace Syrilix.MicrosoftTeams
{
	public class Card
	{
		private readonly string _webhookUrl;
		private readonly bool _skipDetails;

		private string _entryTitle;
		private string _cardText;
		private List<Section> _sections;
		
		[JsonProperty(PropertyName = "title")]
		public string Title
		{
			get { return _entryTitle; }

			set { _entryTitle = value; }
		}
		
		[JsonProperty(PropertyName = "text")]
		public string Text
		{
			get { return _cardText; }

			set { _cardText = value; }
		}

		public Section[] Sections
		{
			get { return _sections.ToArray(); }
		}

		/// <summary>
		/// When skipDetails is true, AddRowToCard adds nothing, so the card holds only the first
		/// section created here.
		/// </summary>
		public Card(string webhookUrl, bool skipDetails)
		{
			_webhookUrl = webhookUrl;
			_skipDetails = skipDetails;

			CreateSection(string.Empty).ActivityImage = "https://www.connector-vendor.example/images/products/cc-logo-150.png";
		}

		/// <summary>
		/// Adds one section per row, titled by its key values and change type, with a fact for each
		/// reported column.
		/// </summary>
		public void AddRowToCard(DataRow row, string dataEntityName)
		{
			if (_skipDetails)
			{
				return;
			}

			var keys = row.Table.PrimaryKey;
			// The state is read before entering the AccessDeleted scope, and that saved value
			// picks which columns are reported.
			var originalState = row.RowState;
			var actionText = GetActionText(row);
			using (row.AccessDeleted())
			{
				var sectionTitle = CreateSectionTitle(dataEntityName, actionText, row, keys);
				var section = CreateSection(sectionTitle);

				foreach (var column in row.Table.Columns.Cast<DataColumn>().Where(x => x.ColumnName != "Metabase_ID"))
				{
					// A deleted row reports every column except Metabase_ID; any other row reports
					// only columns that IsColumnChanged flags.
					if (originalState == DataRowState.Deleted || row.IsColumnChanged(column.ColumnName))
					{
						section.AddFact(column.ColumnName, row[column.ColumnName].ToString());
					}
				}
			}
		}

		/// <summary>
		/// Must be called after all rows are added, because the payload is serialized once from the
		/// current state of this Card.
		/// </summary>
		public void WriteCard()
		{
			if (string.IsNullOrEmpty(_webhookUrl))
			{
				throw new ArgumentNullException("No WebHookUrl specified");
			}

			var payload = JsonConvert.SerializeObject(this);

			var webResponse = WebHookRequestExecutor.SendWebRequest(_webhookUrl,payload);

			var result = webResponse.ReadResponseAsText();

			// The exact text "1" counts as success; any other reply, including an empty one,
			// raises an exception that includes the reply.
			if (result != "1")
			{
				throw ErrorHandling.CreateException("Target responded with '{0}'!", result);
			}
		}

		private Section CreateSection(string title)
		{
			return CreateSection(title, string.Empty);
		}

		/// <summary>
		/// The section list is created lazily, so the constructor's first call is the one that
		/// allocates it.
		/// </summary>
		private Section CreateSection(string sectionTitle, string sectionText)
		{
			if (_sections == null)
			{
				_sections = new List<Section>();
			}

			var result = new Section(sectionTitle, sectionText);
			_sections.Add(result);

			return result;
		}

		/// <summary>
		/// For example, key 5, action "added to" and entity "Orders" produce "Item '5' was added to
		/// 'Orders'.".
		/// </summary>
		private string CreateSectionTitle(string dataEntityName, string action, DataRow row, IEnumerable<DataColumn> keys)
		{
			return string.Format("Item '{0}' was {1} '{2}'.", 
				GetPrimaryKeyValues(row, keys), 
				action,
				dataEntityName);
		}

		/// <summary>
		/// Joins key values with ", " and trims the trailing separator: keys 5 and EU give "5, EU";
		/// a table with no primary key gives an empty string.
		/// </summary>
		private string GetPrimaryKeyValues(DataRow row, IEnumerable<DataColumn> keys)
		{
			var primaryKeyBuilder = new StringBuilder();
			foreach (var key in keys)
			{
				primaryKeyBuilder.Append(string.Format("{0}, ", row[key.ColumnName]));
			}

			if (primaryKeyBuilder.Length >= 2)
			{
				primaryKeyBuilder.Remove(primaryKeyBuilder.Length - 2, 2);
			}

			return primaryKeyBuilder.ToString();
		}

		/// <summary>
		/// Lower-cases the row state and adds a preposition: Added gives "added to", Deleted gives
		/// "deleted from", Modified gives "modified on", and any other state (such as Unchanged) is
		/// returned bare, such as "unchanged".
		/// </summary>
		private string GetActionText(DataRow row)
		{
			var action = row.RowState.ToString().ToLower();

			if (row.RowState == DataRowState.Added)
			{
				return action + " to";
			}

			if (row.RowState == DataRowState.Deleted)
			{
				return action + " from";
			}

			if (row.RowState == DataRowState.Modified)
			{
				return action + " on";
			}

			return action;
		}
	}

	public class Fact
	{
		[JsonProperty(PropertyName = "name")]
		public string Name { get; private set; }

		[JsonProperty(PropertyName = "value")]
		public string Value { get; private set; }

		public Fact(string name, string value)
		{
			// A colon is appended to the name, so "Price" is stored as "Price:".
			Name = $"{name}:";
			Value = value;
		}
	}
	
	public class Image
	{
		private string _title;
		
		private string _image;

		[JsonProperty(PropertyName = "image")]
		public string ImageUrl
		{
			get { return _image; }
		}
		
		[JsonProperty(PropertyName = "title")]
		public string Title
		{
			get { return _title; }
		}

		public Image(string title, string image)
		{
			_title = title;
			_image = image;
		}
	}

	public class Section
	{
		[JsonProperty(PropertyName = "activityTitle")]
		public string ActivityTitle;
		
		[JsonProperty(PropertyName = "activitySubtitle")]
		public string ActivitySubtitle;
		
		[JsonProperty(PropertyName = "activityText")]
		public string ActivityText;
		
		[JsonProperty(PropertyName = "activityImage")]
		public string ActivityImage;

		[JsonProperty(PropertyName = "title")]
		public string Title { get; private set; }

		[JsonProperty(PropertyName = "text")]
		public string Text { get; private set; }

		private List<Fact> _facts;

		/// <summary>
		/// Returns null until a fact is added; otherwise it returns a new array built from the list
		/// on each read.
		/// </summary>
		public Fact[] Facts
		{
			get
			{
				if (_facts == null)
				{
					return null;
				}

				return _facts.ToArray();
			}
		}

		private List<Image> _images;
		
		/// <summary>
		/// Like Facts, this is null until an image is added, then a fresh array on each read.
		/// </summary>
		public Image[] Images
		{
			get
			{
				if (_images == null)
				{
					return null;
				}

				return _images.ToArray();
			}
		}

		public Section(string title, string cardText)
		{
			Title = title;
			Text = cardText;
		}

		public void AddFact(string name, string value)
		{
			if (_facts == null)
			{
				_facts = new List<Fact>();
			}

			_facts.Add(new Fact(name, value));
		}
		
		public void AddImage(string title, string image)
		{
			if (_images == null)
			{
				_images = new List<Image>();
			}

			_images.Add(new Image(title, image));
		}
	}
}

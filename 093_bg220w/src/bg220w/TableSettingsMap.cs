/*
 * Holds the static catalogue of tables. y maps each table name to its own settings map. Most
 * settings are API paths without a host, one per operation: TablePathSelect, TablePathInsert,
 * TablePathUpdate and TablePathDelete. A few tables also carry PageSize, StartEndDateDefaults or
 * StartEndTimeDefaults, TableExceptionMessage, or SendAtOtherAttrs. The static constructor fills y
 * through Initialize before the class is first used, and every value is a fixed literal.
 */
using System.Data.Common;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualBasic;

namespace bg220w
{
	internal class TableSettingsMap
	{
		/// <summary>
		/// Outer key is the table name, such as "alerts". The inner map goes from a setting name to
		/// its string value.
		/// </summary>
		public static pzA<string, pzA<string, string>> y;

		static TableSettingsMap()
		{
			TableSettingsMap.Initialize();
		}

		private static void Initialize()
		{
			// Guard so a second call leaves the filled catalogue as it is instead of rebuilding
			// it.
			if (TableSettingsMap.y != null)
			{
				return;
			}
			TableSettingsMap.y = new pzA<string, pzA<string, string>>();
			// A fresh tableInfo is made before every table. Reusing one map would put later
			// tables' paths into earlier tables' entries.
			pzA<string, string> tableInfo = new pzA<string, string>();
			// users has only a select path and no insert, update or delete entry.
			tableInfo.jZ("TablePathSelect", "user/profile");
			TableSettingsMap.y.jZ("users", tableInfo);
			tableInfo = new pzA<string, string>();
			// A path value may list several forms separated by ';'. Names in braces, such as {id},
			// are slots to be filled from query values.
			tableInfo.jZ("TablePathSelect", "alerts;alerts/{id}");
			tableInfo.jZ("TablePathInsert", "alerts");
			tableInfo.jZ("TablePathDelete", "alerts/{id}");
			tableInfo.jZ("TablePathUpdate", "alerts/{id}");
			TableSettingsMap.y.jZ("alerts", tableInfo);
			tableInfo = new pzA<string, string>();
			// Here the delete path lists the same two forms as select, while spam below gives
			// delete only the per-email form.
			tableInfo.jZ("TablePathSelect", "suppression/invalid_emails;suppression/invalid_emails/{email}");
			tableInfo.jZ("TablePathDelete", "suppression/invalid_emails;suppression/invalid_emails/{email}");
			// "PageSize": the service answers the table by pages of this many rows, asked by limit and offset.
			tableInfo.jZ("PageSize", "500");
			TableSettingsMap.y.jZ("invalidemails", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "senders;senders/{id}");
			tableInfo.jZ("TablePathInsert", "senders");
			tableInfo.jZ("TablePathUpdate", "senders/{id}");
			tableInfo.jZ("TablePathDelete", "senders/{id}");
			TableSettingsMap.y.jZ("senderidentities", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "marketing/senders;marketing/senders/{id}");
			tableInfo.jZ("TablePathInsert", "marketing/senders");
			tableInfo.jZ("TablePathUpdate", "marketing/senders/{id}");
			tableInfo.jZ("TablePathDelete", "marketing/senders/{id}");
			TableSettingsMap.y.jZ("nmcsenders", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "suppression/spam_reports;suppression/spam_reports/{email}");
			tableInfo.jZ("TablePathDelete", "suppression/spam_reports/{email}");
			tableInfo.jZ("PageSize", "500");
			TableSettingsMap.y.jZ("spam", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "categories");
			// categories pages by 50 rows, while the other paged tables use 500.
			tableInfo.jZ("PageSize", "50");
			TableSettingsMap.y.jZ("categories", tableInfo);
			tableInfo = new pzA<string, string>();
			// Scheduled sends are keyed by {batch_id} rather than {id}.
			tableInfo.jZ("TablePathSelect", "user/scheduled_sends;user/scheduled_sends/{batch_id}");
			tableInfo.jZ("TablePathDelete", "user/scheduled_sends/{batch_id}");
			tableInfo.jZ("TablePathUpdate", "user/scheduled_sends/{batch_id}");
			TableSettingsMap.y.jZ("cancelscheduledsends", tableInfo);
			tableInfo = new pzA<string, string>();
			// The key name is "apikeys". SendGridUpdateObject compares cvp with "apikeys" and
			// switches the method to PUT for it.
			tableInfo.jZ("TablePathSelect", "api_keys;api_keys/{apikeyid}");
			tableInfo.jZ("TablePathDelete", "api_keys/{apikeyid}");
			tableInfo.jZ("TablePathInsert", "api_keys");
			tableInfo.jZ("TablePathUpdate", "api_keys/{apikeyid}");
			TableSettingsMap.y.jZ("apikeys", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "geo/stats?start_date={start_date}&end_date={end_date}");
			// Set on the tables whose select path carries start_date and end_date slots.
			tableInfo.jZ("StartEndDateDefaults", "true");
			TableSettingsMap.y.jZ("statsbylocation", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "devices/stats?start_date={start_date}&end_date={end_date}");
			tableInfo.jZ("StartEndDateDefaults", "true");
			TableSettingsMap.y.jZ("statsbydevice", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "clients/stats?start_date={start_date}&end_date={end_date}");
			tableInfo.jZ("StartEndDateDefaults", "true");
			TableSettingsMap.y.jZ("statsbyclient", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "mailbox_providers/stats?start_date={start_date}&end_date={end_date}");
			tableInfo.jZ("StartEndDateDefaults", "true");
			TableSettingsMap.y.jZ("statsbymailboxprovider", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "browsers/stats?start_date={start_date}&end_date={end_date}");
			tableInfo.jZ("StartEndDateDefaults", "true");
			TableSettingsMap.y.jZ("statsbybrowser", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "asm/groups;asm/groups/{id}");
			tableInfo.jZ("TablePathUpdate", "asm/groups/{id}");
			tableInfo.jZ("TablePathDelete", "asm/groups/{id}");
			tableInfo.jZ("TablePathInsert", "asm/groups");
			TableSettingsMap.y.jZ("unsubscribegroups", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "contactdb/segments;contactdb/segments/{id};");
			tableInfo.jZ("TablePathUpdate", "contactdb/segments/{id};");
			tableInfo.jZ("TablePathDelete", "contactdb/segments/{id};");
			tableInfo.jZ("TablePathInsert", "contactdb/segments");
			TableSettingsMap.y.jZ("segments", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "marketing/segments;marketing/segments/{id};");
			tableInfo.jZ("TablePathUpdate", "marketing/segments/{id};");
			tableInfo.jZ("TablePathDelete", "marketing/segments/{id};");
			tableInfo.jZ("TablePathInsert", "marketing/segments");
			TableSettingsMap.y.jZ("nmcsegments", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "marketing/singlesends;marketing/singlesends/{id};");
			tableInfo.jZ("TablePathUpdate", "marketing/singlesends/{id};");
			tableInfo.jZ("TablePathDelete", "marketing/singlesends/{id};");
			tableInfo.jZ("TablePathInsert", "marketing/singlesends");
			TableSettingsMap.y.jZ("nmcsinglesends", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "contactdb/reserved_fields");
			TableSettingsMap.y.jZ("reservedfields", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "marketing/field_definitions");
			TableSettingsMap.y.jZ("nmcreservedfields", tableInfo);
			tableInfo = new pzA<string, string>();
			// messages lists the bare path first and the {msg_id} form second.
			tableInfo.jZ("TablePathSelect", "messages;messages/{msg_id}");
			TableSettingsMap.y.jZ("messages", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "messages/{msg_id}");
			// messageevents has only the {msg_id} form. Its message names MessageId as the column
			// the WHERE clause must give.
			tableInfo.jZ("TableExceptionMessage", TextHelpers.ac("Column `{0}` should be specified in the WHERE clause to SELECT from this table.", "{0}", "MessageId"));
			TableSettingsMap.y.jZ("messageevents", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "teammates;teammates/{username}");
			tableInfo.jZ("TablePathDelete", "teammates/{username}");
			tableInfo.jZ("TablePathInsert", "teammates");
			tableInfo.jZ("TablePathUpdate", "teammates/{username}");
			tableInfo.jZ("PageSize", "500");
			TableSettingsMap.y.jZ("teammates", tableInfo);
			tableInfo = new pzA<string, string>();
			// The query string ?generations=dynamic is part of the stored path itself.
			tableInfo.jZ("TablePathSelect", "templates?generations=dynamic");
			TableSettingsMap.y.jZ("dynamictemplates", tableInfo);
			tableInfo = new pzA<string, string>();
			// Select reads under suppression/unsubscribes, but insert and delete use
			// asm/suppressions/global. No StartEndTimeDefaults flag is set here, though the second
			// select form has start_time and end_time slots.
			tableInfo.jZ("TablePathSelect", "suppression/unsubscribes;suppression/unsubscribes?start_time={start_time}&end_time={end_time}");
			tableInfo.jZ("TablePathInsert", "asm/suppressions/global");
			tableInfo.jZ("TablePathDelete", "asm/suppressions/global/{email}");
			tableInfo.jZ("PageSize", "500");
			TableSettingsMap.y.jZ("globalunsubscribes", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "access_settings/activity");
			TableSettingsMap.y.jZ("ipaccessmanagement", tableInfo);
			tableInfo = new pzA<string, string>();
			// Every operation lists both campaigns and campaigns/{id}. Insert is "campaigns;" with
			// an empty second piece.
			tableInfo.jZ("TablePathSelect", "campaigns;campaigns/{id}");
			tableInfo.jZ("TablePathUpdate", "campaigns;campaigns/{id}");
			tableInfo.jZ("TablePathDelete", "campaigns;campaigns/{id}");
			tableInfo.jZ("TablePathInsert", "campaigns;");
			TableSettingsMap.y.jZ("marketingcampaigns", tableInfo);
			tableInfo = new pzA<string, string>();
			// lists puts the {id} form first, the reverse of most other tables; nmclists and
			// customfields follow the same order.
			tableInfo.jZ("TablePathSelect", "contactdb/lists/{id};contactdb/lists");
			tableInfo.jZ("TablePathUpdate", "contactdb/lists/{id}");
			tableInfo.jZ("TablePathDelete", "contactdb/lists/{id}");
			tableInfo.jZ("TablePathInsert", "contactdb/lists");
			TableSettingsMap.y.jZ("lists", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "marketing/lists/{id};marketing/lists");
			tableInfo.jZ("TablePathUpdate", "marketing/lists/{id}");
			tableInfo.jZ("TablePathDelete", "marketing/lists/{id}");
			tableInfo.jZ("TablePathInsert", "marketing/lists");
			TableSettingsMap.y.jZ("nmclists", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "stats?start_date={start_date}&end_date={end_date}");
			tableInfo.jZ("StartEndDateDefaults", "true");
			TableSettingsMap.y.jZ("globalstats", tableInfo);
			tableInfo = new pzA<string, string>();
			// Three select forms: a field by {id}, one recipient by {recipient_id}, and the plain
			// field list.
			tableInfo.jZ("TablePathSelect", "contactdb/custom_fields/{id};contactdb/recipients/{recipient_id};contactdb/custom_fields");
			tableInfo.jZ("TablePathUpdate", "contactdb/custom_fields/{id}");
			tableInfo.jZ("TablePathDelete", "contactdb/custom_fields/{id}");
			tableInfo.jZ("TablePathInsert", "contactdb/custom_fields");
			TableSettingsMap.y.jZ("customfields", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "marketing/field_definitions/{id};marketing/contacts/{contact_id};marketing/field_definitions");
			tableInfo.jZ("TablePathUpdate", "marketing/field_definitions/{id}");
			tableInfo.jZ("TablePathDelete", "marketing/field_definitions/{id}");
			tableInfo.jZ("TablePathInsert", "marketing/field_definitions");
			TableSettingsMap.y.jZ("nmccustomfields", tableInfo);
			tableInfo = new pzA<string, string>();
			// categorystats needs Name in the WHERE clause. Its value fills {name} in the
			// categories= query slot.
			tableInfo.jZ("TableExceptionMessage", TextHelpers.ac("Column `{0}` should be specified in the WHERE clause to SELECT from this table.", "{0}", "Name"));
			tableInfo.jZ("TablePathSelect", "categories/stats?start_date={start_date}&end_date={end_date}&categories={name}");
			tableInfo.jZ("StartEndDateDefaults", "true");
			TableSettingsMap.y.jZ("categorystats", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TableExceptionMessage", TextHelpers.ac("Column `{0}` should be specified in the WHERE clause to SELECT from this table.", "{0}", "SubuserName"));
			// The first form filters by {subusername}; the second drops the subusers filter. The
			// message names SubuserName.
			tableInfo.jZ("TablePathSelect", "subusers/stats?start_date={start_date}&end_date={end_date}&subusers={subusername};subusers/stats?start_date={start_date}&end_date={end_date}");
			tableInfo.jZ("StartEndDateDefaults", "true");
			TableSettingsMap.y.jZ("subuserstats", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "suppression/blocks?start_time={start_time}&end_time={end_time}");
			tableInfo.jZ("TablePathDelete", "suppression/blocks/{email}");
			// blocks and bounces use start_time and end_time slots, so they carry
			// StartEndTimeDefaults instead of the date flag.
			tableInfo.jZ("StartEndTimeDefaults", "true");
			tableInfo.jZ("PageSize", "500");
			TableSettingsMap.y.jZ("blocks", tableInfo);
			tableInfo = new pzA<string, string>();
			tableInfo.jZ("TablePathSelect", "suppression/bounces?start_time={start_time}&end_time={end_time}");
			tableInfo.jZ("TablePathDelete", "suppression/bounces/{email}");
			tableInfo.jZ("StartEndTimeDefaults", "true");
			tableInfo.jZ("PageSize", "500");
			TableSettingsMap.y.jZ("bounces", tableInfo);
			tableInfo = new pzA<string, string>();
			// All four operations share one path keyed by {campaign_id}, and the message requires
			// CampaignId in the WHERE clause.
			tableInfo.jZ("TableExceptionMessage", TextHelpers.ac("Column `{0}` should be specified in the WHERE clause to SELECT from this table.", "{0}", "CampaignId"));
			tableInfo.jZ("TablePathSelect", "campaigns/{campaign_id}/schedules");
			tableInfo.jZ("TablePathUpdate", "campaigns/{campaign_id}/schedules");
			tableInfo.jZ("TablePathDelete", "campaigns/{campaign_id}/schedules");
			tableInfo.jZ("TablePathInsert", "campaigns/{campaign_id}/schedules");
			// Pairs with SendGridUpdateObject, which for schedules reads the sendat column and
			// sends it as send_at.
			tableInfo.jZ("SendAtOtherAttrs", "other:urlname=send_at");
			TableSettingsMap.y.jZ("schedules", tableInfo);
			tableInfo = new pzA<string, string>();
			// Four select forms: all recipients, by {segment_id}, by {list_id}, or one recipient
			// by {id}.
			tableInfo.jZ("TablePathSelect", "contactdb/recipients;contactdb/segments/{segment_id}/recipients;contactdb/lists/{list_id}/recipients;contactdb/recipients/{id}");
			// The update path has no {id} slot. SendGridUpdateObject takes the recipient Id from
			// the WHERE clause and passes it in recipientid instead.
			tableInfo.jZ("TablePathUpdate", "contactdb/recipients;");
			tableInfo.jZ("TablePathDelete", "contactdb/recipients/{id};");
			tableInfo.jZ("TablePathInsert", "contactdb/recipients;");
			TableSettingsMap.y.jZ("recipients", tableInfo);
			tableInfo = new pzA<string, string>();
			// nmccontacts is select-only: either the exports path or one contact by {contact_id}.
			tableInfo.jZ("TablePathSelect", "marketing/contacts/exports;marketing/contacts/{contact_id}");
			TableSettingsMap.y.jZ("nmccontacts", tableInfo);
			tableInfo = new pzA<string, string>();
			// groupsuppressions needs GroupId in the WHERE clause to fill {groupid}.
			tableInfo.jZ("TablePathSelect", "asm/groups/{groupid}/suppressions");
			tableInfo.jZ("TableExceptionMessage", TextHelpers.ac("Column `{0}` should be specified in the WHERE clause to SELECT from this table.", "{0}", "GroupId"));
			TableSettingsMap.y.jZ("groupsuppressions", tableInfo);
		}
	}
}

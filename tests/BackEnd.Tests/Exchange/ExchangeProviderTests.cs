using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Net.Security;
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Common.Appointments;
using Syrilix.Exchange;
using Xunit;
using Ex = Syrilix.Exchange;

namespace BackEnd.Tests.Exchange
{
    /// <summary>
    /// The Exchange provider against the stand-in mailbox (an in-memory ExchangeMailbox per service Url):
    /// folders are read through the provider's connection, command, reader and adapter, and rows written
    /// through it change the mailbox.
    /// </summary>
    public class ExchangeProviderTests : IDisposable
    {
        private readonly string _url = "https://localhost/t" + Guid.NewGuid().ToString("N") + "/EWS/Exchange.asmx";
        private readonly ExchangeService _service;

        public ExchangeProviderTests()
        {
            _service = new ExchangeService(ExchangeVersion.Exchange2013_SP1) { Url = new Uri(_url) };
        }

        public void Dispose()
        {
            ExchangeMailbox.Remove(_url);
        }

        private DbConnection Open(string settings = "")
        {
            var connection = Ex.Provider.Instance.CreateConnection();
            connection.ConnectionString = "Url=" + _url + ";User=jdoe@localhost;Password=secret;Version=Exchange2013_SP1" + settings;
            connection.Open();
            return connection;
        }

        private static DbDataAdapter CreateAdapter(DbConnection connection, string commandText)
        {
            var command = Ex.Provider.Instance.CreateCommand();
            command.Connection = connection;
            command.CommandText = commandText;
            var adapter = Ex.Provider.Instance.CreateDataAdapter();
            adapter.SelectCommand = command;
            var builder = Ex.Provider.Instance.CreateCommandBuilder();
            builder.DataAdapter = adapter;
            return adapter;
        }

        private void AddAppointment(string subject, DateTime start, TimeSpan duration, Recurrence recurrence = null)
        {
            new Appointment(_service) { Subject = subject, Start = start, End = start + duration, Recurrence = recurrence }
                .Save(WellKnownFolderName.Calendar);
        }

        [Fact]
        public void CalendarIsFilledPageByPageWithItsColumnsAndRows()
        {
            var start = new DateTime(2024, 3, 4, 9, 0, 0);
            AddAppointment("Standup", start, TimeSpan.FromMinutes(15), new Recurrence.DailyPattern());
            AddAppointment("Review", start.AddDays(1), TimeSpan.FromHours(2));
            var table = new DataTable();

            using (var connection = Open(";BatchReadItems=1"))
            {
                CreateAdapter(connection, "SELECT Subject, Start, Duration, IsRecurring, RecurrencePattern FROM Calendar").Fill(table);
            }

            Assert.Equal("ID", table.PrimaryKey.Single().ColumnName, StringComparer.OrdinalIgnoreCase);
            Assert.Equal(typeof(DateTime), table.Columns["Start"].DataType);
            var rows = table.Rows.Cast<DataRow>().OrderBy(x => (DateTime)x["Start"]).ToArray();
            Assert.Equal(new object[] { "Standup", "Review" }, rows.Select(x => x["Subject"]));
            Assert.Equal(TimeSpan.FromMinutes(15), rows[0]["Duration"]);
            Assert.Equal((true, "Daily"), ((bool)rows[0]["IsRecurring"], (string)rows[0]["RecurrencePattern"]));
            Assert.False((bool)rows[1]["IsRecurring"]);
        }

        [Fact]
        public void ContactsAreReadUnderSharePointNames()
        {
            new Contact(_service) { GivenName = "Ada", Surname = "Lovelace", CompanyName = "Engines" }.Save(WellKnownFolderName.Contacts);

            using (var connection = Open(";NamingScheme=SharePoint"))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT GivenName, Surname, CompanyName FROM Contacts";
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    var values = Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetValue);
                    Assert.Equal(("Ada", "Lovelace", "Engines"), (values["FirstName"], values["Title"], values["Company"]));
                    Assert.False(reader.Read());
                }
            }
        }

        [Fact]
        public void CommandGivenANewTextReadsTheNewFolder()
        {
            new Contact(_service) { GivenName = "Ada" }.Save(WellKnownFolderName.Contacts);
            AddAppointment("Review", new DateTime(2024, 3, 4, 9, 0, 0), TimeSpan.FromHours(1));

            using (var connection = Open())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT Subject FROM Calendar";
                command.ExecuteReader().Dispose();
                command.CommandText = "SELECT GivenName FROM Contacts";
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("Ada", reader["GivenName"]);
                }
            }
        }

        [Fact]
        public void TrustAllSslAcceptsAnyCertificateOnlyFromTheConnectionsServer()
        {
            var previous = ServicePointManager.ServerCertificateValidationCallback;
            try
            {
                Open(";TrustAllSSL=true").Dispose();
                var callback = ServicePointManager.ServerCertificateValidationCallback;

                Assert.True(callback(WebRequest.Create(_url), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
                Assert.False(callback(WebRequest.Create("https://mail.example.com/EWS/Exchange.asmx"), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = previous;
            }
        }

        [Fact]
        public void DurationSetTwiceBeforeTheSaveKeepsTheLaterValue()
        {
            var duration = new DurationProperty(ExchangeVersion.Exchange2013_SP1);
            var item = new ExchangeItem(new Appointment(_service), null, null);

            duration.SetValue(item, TimeSpan.FromHours(1));
            duration.SetValue(item, TimeSpan.FromHours(2));

            Assert.Equal(TimeSpan.FromHours(2), duration.GetValue(item));
        }

        [Fact]
        public void AppointmentInsertedThroughTheProviderIsStoredWithEndAndRecurrence()
        {
            var table = new DataTable();
            DataRow row;
            using (var connection = Open())
            {
                var adapter = CreateAdapter(connection, "SELECT Subject, Start, Duration, RecurrencePattern, RecurrenceDays, RecurrenceInterval, RecurrenceEnd FROM Calendar");
                adapter.Fill(table);
                row = table.NewRow();
                row["Subject"] = "Gym";
                row["Start"] = new DateTime(2024, 3, 4, 18, 0, 0);
                row["Duration"] = TimeSpan.FromHours(1);
                row["RecurrencePattern"] = "Weekly";
                row["RecurrenceDays"] = "Monday, Thursday";
                row["RecurrenceInterval"] = 2;
                row["RecurrenceEnd"] = "10";
                table.Rows.Add(row);
                adapter.Update(table);
            }

            var stored = Assert.IsType<Appointment>(ExchangeMailbox.For(_url).GetItems(WellKnownFolderName.Calendar).Single());
            Assert.Equal(("Gym", new DateTime(2024, 3, 4, 19, 0, 0)), (stored.Subject, stored.End));
            var weekly = Assert.IsType<Recurrence.WeeklyPattern>(stored.Recurrence);
            Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Thursday }, weekly.DaysOfTheWeek.ToArray());
            Assert.Equal((2, 10), (weekly.Interval, weekly.NumberOfOccurrences.Value));
            Assert.Equal(stored.Id.UniqueId, row["ID"]);
        }

        [Theory]
        [InlineData("Calendar", "Start", "IsReminderSet")]
        [InlineData("Contacts", "GivenName", "Start")]
        [InlineData("Tasks", "PercentComplete", "GivenName")]
        [InlineData("Inbox", "IsRead", "ItemClass")]
        [InlineData("Notes", "TextBody.Text", "Recurrence")]
        [InlineData("Journal", "Id", "Subject")]
        public void FolderClassDecidesTheColumns(string folder, string present, string absent)
        {
            using (var connection = Open())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM " + folder;
                using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                {
                    var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
                    Assert.Contains(present, names);
                    Assert.DoesNotContain(absent, names);
                }
            }
        }

        [Theory]
        [InlineData("15.0.847.32", "TextBody.Text", "IsReminderSet")]
        [InlineData("14.1.218.15", "LastModifiedTime", "TextBody.Text")]
        [InlineData("8.3.83.6", "StartTimeZone", "LastModifiedTime")]
        public void ServerVersionDetectedWithoutASettingDecidesTheColumns(string serverBuild, string present, string absent)
        {
            ExchangeMailbox.For(_url).ServerVersion = serverBuild;
            var connection = Ex.Provider.Instance.CreateConnection();
            connection.ConnectionString = "Url=" + _url + ";User=jdoe@localhost;Password=secret";

            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM Calendar";
                using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                {
                    var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
                    Assert.Contains(present, names);
                    Assert.DoesNotContain(absent, names);
                }
            }
        }

        [Theory]
        [InlineData("SELECT * FROM [Calendar/Holidays]", "Holidays")]
        [InlineData("SELECT * FROM Projects", "Projects")]
        [InlineData("SELECT Nonsense FROM Calendar", "Nonsense")]
        public void UnknownFoldersAndFieldsAreReportedByName(string commandText, string name)
        {
            using (var connection = Open())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = commandText;

                var error = Assert.Throws<InvalidOperationException>(() => command.ExecuteReader());

                Assert.Contains(name, error.Message);
            }
        }

        [Fact]
        public void AllDayEventIsRefusedAndTheHalfCreatedItemRemoved()
        {
            var table = new DataTable();
            using (var connection = Open())
            {
                var adapter = CreateAdapter(connection, "SELECT Subject, Start, IsAllDayEvent FROM Calendar");
                adapter.Fill(table);
                var row = table.NewRow();
                row["Subject"] = "Holiday";
                row["Start"] = new DateTime(2024, 5, 1);
                row["IsAllDayEvent"] = true;
                table.Rows.Add(row);

                var error = Record.Exception(() => adapter.Update(table));

                Assert.Contains("All day events", error?.ToString() ?? row.RowError);
            }

            Assert.Empty(ExchangeMailbox.For(_url).GetItems(WellKnownFolderName.Calendar));
        }

        [Theory]
        [InlineData("Daily")]
        [InlineData("Weekly")]
        [InlineData("AbsoluteMonthly")]
        [InlineData("RelativeMonthly")]
        [InlineData("Yearly")]
        public void RecurrenceKeepsItsRulesThroughTheNeutralFields(string kind)
        {
            var start = new DateTime(2024, 2, 13, 8, 0, 0);
            var original = CreatePattern(kind);
            var fields = new[] { "RecurrencePattern", "RecurrenceInterval", "RecurrenceDays", "RecurrenceFirstDayOfWeek", "RecurrenceEnd" };
            var manager = RecurrenceInfoManagerFactory.Create();

            var values = fields.ToDictionary(x => x, x => manager.GetValue(new RecurrenceItem(start, original), x));
            var written = new RecurrenceItem(start, null);
            foreach (var field in fields)
            {
                manager.SetValue(written, field, values[field]);
            }
            written.Save();

            Assert.Equal(Describe(original), Describe((Recurrence)written.GetValue()));
        }

        private static Recurrence CreatePattern(string kind)
        {
            switch (kind)
            {
                case "Daily":
                    return new Recurrence.DailyPattern { Interval = 3, NumberOfOccurrences = 4 };
                case "Weekly":
                    var weekly = new Recurrence.WeeklyPattern { Interval = 2, FirstDayOfWeek = DayOfWeek.Monday, EndDate = new DateTime(2024, 6, 1) };
                    weekly.DaysOfTheWeek.Add(DayOfWeek.Tuesday);
                    weekly.DaysOfTheWeek.Add(DayOfWeek.Friday);
                    return weekly;
                case "AbsoluteMonthly":
                    return new Recurrence.MonthlyPattern { DayOfMonth = 13 };
                case "RelativeMonthly":
                    return new Recurrence.RelativeMonthlyPattern { Interval = 2, DayOfTheWeek = DayOfTheWeek.Tuesday, DayOfTheWeekIndex = DayOfTheWeekIndex.Second };
                default:
                    return new Recurrence.YearlyPattern { Month = Month.February, DayOfMonth = 13 };
            }
        }

        private static string Describe(Recurrence recurrence)
        {
            var interval = (recurrence as Recurrence.IntervalPattern)?.Interval;
            var weekly = recurrence as Recurrence.WeeklyPattern;
            var monthly = recurrence as Recurrence.MonthlyPattern;
            var relative = recurrence as Recurrence.RelativeMonthlyPattern;
            var yearly = recurrence as Recurrence.YearlyPattern;
            return string.Join("|", recurrence.GetType().Name, interval, recurrence.EndDate, recurrence.NumberOfOccurrences,
                weekly == null ? null : string.Join(",", weekly.DaysOfTheWeek) + " from " + weekly.FirstDayOfWeek,
                monthly?.DayOfMonth, relative?.DayOfTheWeekIndex + " " + relative?.DayOfTheWeek, yearly?.Month + " " + yearly?.DayOfMonth);
        }

        private class RecurrenceItem : IRecurrenceItem
        {
            private readonly DateTime _start;
            private object _recurrence;

            public RecurrenceItem(DateTime start, Recurrence recurrence)
            {
                _start = start;
                _recurrence = recurrence;
            }

            public object Instance => this;

            public object GetValue() => _recurrence;

            public void SetValue(object value) => _recurrence = value;

            public DateTime GetStart() => _start;

            public void Save() => BeforeSave?.Invoke(this, EventArgs.Empty);

            public event EventHandler<EventArgs> BeforeSave;
        }
    }
}

/*
 * Checks the shared helpers: text and enum conversions, CSV export of model rows, error logging to
 * a daily file, the time-span format strings, and message lookup. The export and logger tests
 * write real files, to the Documents folder and to the log folder. Each of those tests puts a Guid
 * into its title or source so it can pick out its own output among files or lines left by other
 * runs. The export test switches the current culture and restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using Common.Helper;
using Common.Helper.Extention;
using Common.MessageDictionary;
using Common.Model;
using Common.Model.Internal;
using Common.StringFormat;
using MessageDictionary._LR_Message;
using StandardHelper.Enum;
using Xunit;

namespace VisualApplicationFramework.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Besides its own properties, the export lists the inherited ID and UpdateDate. It leaves
        /// out Lines and the non-browsable Note, as the assertion on the field keys shows.
        /// </summary>
        public class OrderModel : Models
        {
            public string Name { get; set; }
            /// <summary>
            /// The display name, not the property name, becomes the CSV column header, as the
            /// expected first line "Name,Unit price" shows.
            /// </summary>
            [DisplayName("Unit price")]
            public decimal Price { get; set; }
            public List<int> Lines { get; set; }
            [Browsable(false)]
            public string Note { get; set; }
        }

        private class NamesResourceManager : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture)
            {
                // Only the key formed from "State" and "OnError" resolves. Every other key returns
                // null, and the lookup then falls back to the raw value name.
                return name == "State_OnError" ? "On error" : null;
            }
        }

        [Fact]
        public void Conversions_TakeNullAndEnumValues()
        {
            Assert.True(((string)null).IsNullOrEmpties());
            // A string of only whitespace counts as empty, while one with any other character does
            // not.
            Assert.True(" \t".IsNullOrEmpties());
            Assert.False(" a ".IsNullOrEmpties());

            Assert.Equal(2, FilterNumericType.Greater.ToInt());
            Assert.Equal(12, "12".ToInt());
            Assert.Null(((object)null).ToIntOrNull());
            // A null input passes through both nullable conversions and stays null instead of
            // throwing.
            Assert.Null(((object)null).ToIntOrNull().ToEnumOrNull<FilterStringType>());
            Assert.Equal(FilterStringType.Contains, ((object)2).ToIntOrNull().ToEnumOrNull<FilterStringType>());
            Assert.Equal(FilterDateTimeType.Between, 3.ToEnum<FilterDateTimeType>());
        }

        [Fact]
        public void ExportToExcel_WritesTheChosenFieldsOfTheRows()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under the invariant culture, 1.5m is written as "1.5" rather than "1,5", which would
            // also clash with the comma separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var fields = new List<KeyString>();
                ExportToExcelHelper.ListDescriptorTrue(fields, typeof(OrderModel));
                // The keys are sorted so the assertion does not depend on the order the
                // descriptors come back in.
                Assert.Equal(new[] { "ID", "Name", "Price", "UpdateDate" }, fields.Select(f => f.Key).OrderBy(k => k));

                string title = "Orders" + Guid.NewGuid().ToString("N");
                var rows = new List<OrderModel>
                {
                    new OrderModel { Name = "Tea, \"green\"", Price = 1.5m },
                    new OrderModel { Name = "Rice", Price = 2m },
                };
                // Sorting puts Name before Price, and that order sets the CSV column order.
                var chosen = fields.Where(f => f.Key == "Name" || f.Key == "Price").OrderBy(f => f.Key).ToList();
                Assert.True(ExportToExcelHelper.ExportToExcel(chosen, title, rows));

                // The export writes into My Documents. Create makes the folder exist so the search
                // below cannot fail on a missing path.
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
                string file = Directory.GetFiles(folder, title + "_*.csv").Single();
                string[] lines = File.ReadAllLines(file);
                File.Delete(file);
                // A value holding a comma or quote is wrapped in quotes with its inner quotes
                // doubled: Tea, "green" becomes "Tea, ""green""". Decimals keep no trailing zeros,
                // so 2m gives "2".
                Assert.Equal(new[] { "Name,Unit price", "\"Tea, \"\"green\"\"\",1.5", "Rice,2" }, lines);

                // A field the rows do not have fails the export instead of throwing.
                Assert.False(ExportToExcelHelper.ExportToExcel(new List<KeyString> { new KeyString { Key = "Missing" } }, title, rows));
                // The failed export leaves no partial file behind.
                Assert.Empty(Directory.GetFiles(folder, title + "_*.csv"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Logger_AppendsTheEntryToTheDaysFile()
        {
            // A unique source lets the entry be found even when the day's file already holds lines
            // from earlier runs.
            string source = "Source" + Guid.NewGuid().ToString("N");

            Logger.Error(new InvalidOperationException("broken"), 1000, source);

            // The log file is named after today's date as yyyyMMdd, inside a Log subfolder of the
            // log location.
            string file = FolderHelper.Combine(FolderType.Log, Path.Combine("Log", $"{DateTime.Today:yyyyMMdd}.log"));
            string entry = File.ReadAllLines(file).Single(l => l.Contains(source));
            // Contains rather than Equal, since the line may carry text before the level, such as
            // a timestamp.
            Assert.Contains("ERROR 1000 " + source + ": System.InvalidOperationException: broken", entry);
        }

        [Fact]
        public void StringFormats_AreTimeSpanFormatsWithTheUnitNames()
        {
            // Quotes delimit literal text in a custom TimeSpan format, so after splitting on them
            // the unit names sit at the odd indices.
            string[] parts = LR_StringFormat.DaysHoursMinutesSecondsMilliseconds.Split('\'');
            Assert.Equal(new[] { "days", "hours", "min", "sec", "ms" }, new[] { 1, 3, 5, 7, 9 }.Select(i => parts[i].Trim()));

            var formats = new[]
            {
                LR_StringFormat.Days, LR_StringFormat.DaysHours, LR_StringFormat.DaysHoursMinutes,
                LR_StringFormat.DaysHoursMinutesSeconds, LR_StringFormat.DaysHoursMinutesSecondsMilliseconds,
                LR_StringFormat.Hours, LR_StringFormat.HoursMinutes, LR_StringFormat.HoursMinutesSeconds,
                LR_StringFormat.HoursMinutesSecondsMilliseconds, LR_StringFormat.Minutes, LR_StringFormat.MinutesSeconds,
                LR_StringFormat.MinutesSecondsMilliseconds, LR_StringFormat.Seconds, LR_StringFormat.SecondsMilliseconds,
                LR_StringFormat.Milliseconds,
            };
            // CiD tells the formats apart by their text, and CustomTimeSpanUpDown shows and parses
            // the value with them.
            Assert.Equal(formats.Length, formats.Distinct().Count());
            // The span is 0 days, 1 h, 2 min, 3 s and 400 ms. Apart from the days, each field is
            // nonzero, so a swapped or dropped field shows up.
            var span = new TimeSpan(0, 1, 2, 3, 400);
            foreach (string format in formats)
            {
                string text = span.ToString(format, CultureInfo.InvariantCulture);
                // Formatting, parsing back and formatting again must give the same text, so every
                // format has to be parseable as well as printable.
                Assert.Equal(text, TimeSpan.ParseExact(text, format, CultureInfo.InvariantCulture).ToString(format, CultureInfo.InvariantCulture));
            }
        }

        [Fact]
        public void Messages_FormatTheCountAndNameEnumValues()
        {
            Assert.Contains("3", string.Format(LR_Message.ConfirmDeleteObjects, 3));

            MessageDictonaryManager manager = MessageDictonaryManager.Instance();
            Assert.Equal("On error", manager.GetNameFromEnumValue("State", "OnError", new NamesResourceManager()));
            Assert.Equal("Active", manager.GetNameFromEnumValue("State", "Active", new NamesResourceManager()));
            // Without a resource manager, the value name comes back unchanged.
            Assert.Equal("OnError", manager.GetNameFromEnumValue("State", "OnError"));
        }
    }
}

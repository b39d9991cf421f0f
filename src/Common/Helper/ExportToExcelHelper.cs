using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Common.Model.Internal;

namespace Common.Helper
{
    public static class ExportToExcelHelper
    {
        /// <summary>
        /// Adds to target the exportable fields of modelType: its browsable properties that hold a
        /// plain value (number, text, date, bool or enum). Key is the property name, Value its
        /// display name.
        /// </summary>
        public static void ListDescriptorTrue(List<KeyString> target, Type modelType)
        {
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(modelType))
            {
                Type type = Nullable.GetUnderlyingType(descriptor.PropertyType) ?? descriptor.PropertyType;
                if (descriptor.IsBrowsable && Type.GetTypeCode(type) != TypeCode.Object)
                {
                    target.Add(new KeyString() { Key = descriptor.Name, Value = descriptor.DisplayName });
                }
            }
        }

        /// <summary>
        /// Writes the fields of the rows, under a header row of their display names, to a CSV file
        /// in the user's Documents folder named after the title and the time, e.g.
        /// Orders_20240131_142500.csv. Values and separator follow the current culture, as Excel
        /// reads them. Returns false, and logs why, when the file cannot be written.
        /// </summary>
        public static bool ExportToExcel<T>(List<KeyString> fields, string title, List<T> rows)
        {
            try
            {
                string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
                var lines = new List<string>();
                lines.Add(string.Join(separator, fields.Select(f => csvField(f.Value, separator))));
                foreach (T row in rows)
                {
                    lines.Add(string.Join(separator, fields.Select(f =>
                        csvField(Convert.ToString(properties.Find(f.Key, false).GetValue(row), CultureInfo.CurrentCulture), separator))));
                }

                // Characters a file name cannot hold are dropped from the title.
                string name = string.Concat($"{title}_{DateTime.Now:yyyyMMdd_HHmmss}.csv".Split(Path.GetInvalidFileNameChars()));
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
                File.WriteAllLines(Path.Combine(folder, name), lines, Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Quotes a value that holds the separator, a quote or a line break, doubling its quotes.
        /// </summary>
        private static string csvField(string value, string separator)
        {
            if (value != null && (value.Contains(separator) || value.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0))
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }
    }
}

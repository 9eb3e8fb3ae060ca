using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Sollanix.QUAMEVIK.ToolKit.Config
{
    /// <summary>
    /// Reads and writes "key=value" entries under "[section]" headers of an ini file.
    /// </summary>
    public static class Ini
    {
        /// <summary>
        /// Returns an empty string when the file, section or key is missing.
        /// </summary>
        public static string ReadValue(string file, string section, string key)
        {
            if (!File.Exists(file))
            {
                return string.Empty;
            }

            var inSection = false;
            foreach (var line in File.ReadAllLines(file, Encoding.Default).Select(l => l.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection && IsKeyLine(line, key))
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets the key, adding the section and key where missing. A comment, when given, is
        /// written on the line above a newly added key.
        /// </summary>
        public static void Write(string file, string section, string key, string value, string comment)
        {
            var lines = File.Exists(file) ? File.ReadAllLines(file, Encoding.Default).ToList() : new List<string>();
            var start = lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                start = lines.Count - 1;
            }

            var end = lines.FindIndex(start + 1, l => l.Trim().StartsWith("["));
            end = end < 0 ? lines.Count : end;
            var keyIndex = lines.FindIndex(start + 1, end - start - 1, l => IsKeyLine(l.Trim(), key));
            if (keyIndex >= 0)
            {
                lines[keyIndex] = key + "=" + value;
            }
            else
            {
                var added = new List<string>();
                if (!string.IsNullOrEmpty(comment))
                {
                    added.Add(";" + comment);
                }

                added.Add(key + "=" + value);
                lines.InsertRange(end, added);
            }

            File.WriteAllLines(file, lines, Encoding.Default);
        }

        private static bool IsKeyLine(string line, string key)
        {
            var index = line.IndexOf('=');
            return index > 0 && string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace common
{
    /// <summary>
    /// Reads an INI file: [section] headers and key=value lines; ';' or '#' start a comment.
    /// Keys before the first header belong to the section "".
    /// </summary>
    public class Ini
    {
        internal readonly string FilePath;
        internal readonly Dictionary<string, Dictionary<string, string>> Sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public Ini(string path)
        {
            // Backslashes become the platform separator, so paths written in Windows form still
            // open elsewhere.
            FilePath = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(FilePath))
            {
                // A missing file leaves Sections empty, and every lookup then returns its default.
                return;
            }
            var section = "";
            foreach (var raw in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                var line = raw.Trim();
                // Comment markers count only at the start of a line. A ';' after a value stays
                // part of the value.
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    // Repeated headers merge into one section, and section names compare
                    // case-insensitively.
                    section = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                // eq > 0 skips lines with no '=' and lines with an empty key. The value is
                // everything after the first '=', so "a=b=c" gives key a and value b=c.
                if (eq > 0)
                {
                    Set(section, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
                }
            }
        }

        /// <summary>
        /// The value of key in section, or def when the file lacks it.
        /// </summary>
        public string GetValue(string section, string key, string def = "")
        {
            return Sections.TryGetValue(section ?? "", out var keys) && keys.TryGetValue(key, out var value) ? value : def;
        }

        /// <summary>
        /// The value of key in whichever section holds it first, or "" when none does.
        /// </summary>
        public string GetValue(string key)
        {
            foreach (var keys in Sections.Values)
            {
                if (keys.TryGetValue(key, out var value))
                {
                    return value;
                }
            }
            return "";
        }

        internal void Set(string section, string key, string value)
        {
            if (!Sections.TryGetValue(section, out var keys))
            {
                Sections[section] = keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }
            // A repeated key keeps its last value.
            keys[key] = value;
        }

        internal void Save()
        {
            var sb = new StringBuilder();
            // Ordering on Length > 0 puts the header-less "" section first, so its keys still come
            // before the first header when read back. OrderBy is stable, so the other sections
            // keep their order. Comments are not written back.
            foreach (var section in Sections.OrderBy(s => s.Key.Length > 0))
            {
                if (section.Key.Length > 0)
                {
                    sb.AppendLine("[" + section.Key + "]");
                }
                foreach (var pair in section.Value)
                {
                    sb.AppendLine(pair.Key + "=" + pair.Value);
                }
            }
            var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            // The file is written as UTF-8 without a BOM.
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }
    }
}

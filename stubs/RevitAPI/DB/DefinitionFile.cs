// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DefinitionFile, a shared parameter file: read when opened, written
// back whenever a group or a definition is added (Revit's tab-separated *META/*GROUP/*PARAM text format).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.Revit.DB
{
    public class DefinitionFile
    {
        internal DefinitionFile(string filename)
        {
            Filename = filename;
            Groups = new DefinitionGroups(this);
            var ids = new Dictionary<string, DefinitionGroup>();
            foreach (string line in File.ReadAllLines(filename))
            {
                string[] f = line.Split('\t');
                if (f[0] == "GROUP" && f.Length >= 3) ids[f[1]] = Groups.Add(f[2]);
                else if (f[0] == "PARAM" && f.Length >= 6 && ids.TryGetValue(f[5], out DefinitionGroup g))
                {
                    var options = new ExternalDefinitionCreationOptions(f[2], ParseType(f[3])) { GUID = Guid.Parse(f[1]) };
                    if (f.Length > 6) options.Visible = f[6] != "0";
                    if (f.Length > 7) options.Description = f[7];
                    if (f.Length > 8) options.UserModifiable = f[8] != "0";
                    g.Definitions.Add(options);
                }
            }
        }

        public string Filename { get; }
        public DefinitionGroups Groups { get; }

        private static ParameterType ParseType(string s) =>
            Enum.GetValues(typeof(ParameterType)).Cast<ParameterType>().FirstOrDefault(t => t.ToString().ToUpperInvariant() == s);

        internal void Save()
        {
            var text = new StringBuilder();
            text.Append("# This is a Revit shared parameter file.\r\n# Do not edit manually.\r\n");
            text.Append("*META\tVERSION\tMINVERSION\r\nMETA\t2\t1\r\n*GROUP\tID\tNAME\r\n");
            List<DefinitionGroup> groups = Groups.ToList();
            for (int i = 0; i < groups.Count; i++) text.Append($"GROUP\t{i + 1}\t{groups[i].Name}\r\n");
            text.Append("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\r\n");
            for (int i = 0; i < groups.Count; i++)
                foreach (ExternalDefinition d in groups[i].Definitions)
                    text.Append($"PARAM\t{d.GUID}\t{d.Name}\t{d.ParameterType.ToString().ToUpperInvariant()}\t\t{i + 1}\t{(d.Visible ? 1 : 0)}\t{d.Description}\t{(d.UserModifiable ? 1 : 0)}\r\n");
            File.WriteAllText(Filename, text.ToString(), Encoding.Unicode);
        }
    }
}

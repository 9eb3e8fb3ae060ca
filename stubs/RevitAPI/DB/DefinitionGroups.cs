// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DefinitionGroups, the groups of a shared parameter file.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly DefinitionFile file;
        private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();

        internal DefinitionGroups(DefinitionFile file) { this.file = file; }

        /// <summary>The group of that name, or null.</summary>
        public DefinitionGroup this[string name] => groups.FirstOrDefault(g => g.Name == name);

        /// <summary>A new group; throws when one of that name exists.</summary>
        public DefinitionGroup Create(string name)
        {
            if (this[name] != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A group of that name exists.");
            DefinitionGroup g = Add(name);
            file.Save();
            return g;
        }

        internal DefinitionGroup Add(string name)
        {
            var g = new DefinitionGroup(name, file);
            groups.Add(g);
            return g;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

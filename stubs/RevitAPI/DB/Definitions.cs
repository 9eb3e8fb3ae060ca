// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Definitions, the definitions of a shared parameter group.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionGroup group;
        private readonly DefinitionFile file;
        private readonly List<Definition> items = new List<Definition>();

        internal Definitions(DefinitionGroup group, DefinitionFile file)
        {
            this.group = group;
            this.file = file;
        }

        public Definition this[string name] => items.FirstOrDefault(d => d.Name == name);

        /// <summary>A new definition; throws when the group has one of that name.</summary>
        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (this[options.Name] != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A definition of that name exists.");
            Definition d = Add(options);
            file.Save();
            return d;
        }

        internal Definition Add(ExternalDefinitionCreationOptions options)
        {
            var d = new ExternalDefinition(options.Name, options.Type, options.GUID)
            {
                UserModifiable = options.UserModifiable,
                Visible = options.Visible,
                Description = options.Description,
            };
            items.Add(d);
            return d;
        }

        public IEnumerator<Definition> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

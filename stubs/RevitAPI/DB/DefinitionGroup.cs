// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DefinitionGroup, a named group of shared parameter definitions.
namespace Autodesk.Revit.DB
{
    public class DefinitionGroup
    {
        internal DefinitionGroup(string name, DefinitionFile file)
        {
            Name = name;
            Definitions = new Definitions(this, file);
        }

        public string Name { get; }
        public Definitions Definitions { get; }
    }
}

// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Category, one per built-in category and document.
namespace Autodesk.Revit.DB
{
    public class Category
    {
        public Category(BuiltInCategory builtInCategory, string name)
        {
            Id = new ElementId(builtInCategory);
            Name = name;
        }

        public ElementId Id { get; }
        public string Name { get; set; }

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories.get_Item(categoryId);
    }
}

// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Category, one per built-in category and document. Categories of
// datum and annotation elements are Annotation categories; the others are Model categories, which take subcategories.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Category
    {
        private static readonly BuiltInCategory[] Annotations =
        {
            BuiltInCategory.OST_GenericAnnotation, BuiltInCategory.OST_Grids, BuiltInCategory.OST_Levels, BuiltInCategory.OST_TitleBlocks,
            BuiltInCategory.OST_Elev, BuiltInCategory.OST_SectionBox, BuiltInCategory.OST_Views,
        };

        public Category(BuiltInCategory builtInCategory, string name)
        {
            Id = new ElementId(builtInCategory);
            Name = name;
            CategoryType = Annotations.Contains(builtInCategory) ? CategoryType.Annotation : CategoryType.Model;
        }

        public ElementId Id { get; }
        public string Name { get; set; }
        public CategoryType CategoryType { get; }
        public Category Parent { get; internal set; }
        public bool CanAddSubcategory => CategoryType == CategoryType.Model;

        public bool get_Visible(View view) => !view.HiddenCategoryIds.Contains(Id);
        public void set_Visible(View view, bool visible)
        {
            if (visible) view.HiddenCategoryIds.Remove(Id);
            else view.HiddenCategoryIds.Add(Id);
        }

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories.get_Item(categoryId);
    }
}

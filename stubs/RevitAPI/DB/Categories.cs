// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Categories; a category is made the first time it is asked for.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Categories
    {
        private readonly Dictionary<BuiltInCategory, Category> items = new Dictionary<BuiltInCategory, Category>();

        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public Category this[BuiltInCategory categoryId] => get_Item(categoryId);

        private int lastSubcategoryId = -9000000;

        /// <summary>A subcategory of the category (a CAD layer of a drawing's category), with an id of its own.</summary>
        public Category NewSubcategory(Category parentCategory, string name) =>
            new Category((BuiltInCategory)(--lastSubcategoryId), name) { Parent = parentCategory };

        public Category get_Item(BuiltInCategory categoryId)
        {
            if (!items.TryGetValue(categoryId, out Category c))
                items[categoryId] = c = new Category(categoryId, categoryId.ToString().Replace("OST_", ""));
            return c;
        }
    }
}

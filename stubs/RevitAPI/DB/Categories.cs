// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Categories; a category is made the first time it is asked for.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Categories
    {
        private readonly Dictionary<BuiltInCategory, Category> items = new Dictionary<BuiltInCategory, Category>();

        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public Category this[BuiltInCategory categoryId] => get_Item(categoryId);

        public Category get_Item(BuiltInCategory categoryId)
        {
            if (!items.TryGetValue(categoryId, out Category c))
                items[categoryId] = c = new Category(categoryId, categoryId.ToString().Replace("OST_", ""));
            return c;
        }
    }
}

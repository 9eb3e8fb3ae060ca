/*
 * Keeps calculator items under an optional owner item; ReSetOwnerAndInterObject points each
 * CalculatorItem in the inherited fItems back at this list and skips entries of any other type.
 */
using Sollanix.QUAMEVIK.Model.Base.Item;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    public class CalculatorItemList : BaseItemList
    {
        public CalculatorItemList()
        {

        }

        public CalculatorItemList(BaseItem owner)
        {
            Owner = owner;
        }

        public void ReSetOwnerAndInterObject()
        {
            foreach (var item in fItems)
            {
                if(item is CalculatorItem)
                {
                    var calculatorItem = item as CalculatorItem;
                    calculatorItem.SetOwner(this);
                }
            }
        }

    }
}

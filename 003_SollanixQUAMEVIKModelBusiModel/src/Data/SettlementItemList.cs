/*
 * Keeps a list of settlement items, and ReSetOwner makes this list the owner of every item in the
 * inherited fItems collection.
 */
using Sollanix.QUAMEVIK.Model.Base.Item;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    public class SettlementItemList:BaseItemList
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReSetOwner()
        {
            foreach (BaseItem item in fItems)
            {
                item.SetOwner(this);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SettlementItemList()
        {

            
        }


    }


}

/*
 * Holds three fixed reference tables of PipeDiameterReferenceItem entries, each keyed by a name,
 * and looks a table up by that name. The lookup hands back the stored list itself, so a caller
 * that changes it changes the shared table for every later caller. Clone copies a single item
 * field by field for callers that need an independent item. Instances are only built inside the
 * static table.
 */
using System.Collections.Generic;
using Sollanix.ModBIM.MEPModel.API.ConfigData;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    public class PipeDiameterReferenceInfo
    {
        /// <summary>
        /// Lookup key, compared by exact, case-sensitive string equality.
        /// </summary>
        private readonly string dangerouseLevelName = null;

        private readonly List<PipeDiameterReferenceItem> pipeDiameterReferences = null;

        public PipeDiameterReferenceInfo(string name, List<PipeDiameterReferenceItem> pipeDiameterReferenceList)
        {
            this.dangerouseLevelName = name;
            this.pipeDiameterReferences = pipeDiameterReferenceList;
        }

        /// <summary>
        /// Each table has nine items whose first arguments rise from 25 to 150 in the same order.
        /// Within a table the second arguments never decrease, and the last three items (100, 64),
        /// (125, 80) and (150, 100) are identical in all three tables.
        /// </summary>
        private static readonly List<PipeDiameterReferenceInfo> SupportLevels = new List<PipeDiameterReferenceInfo>
        {
            new PipeDiameterReferenceInfo("危险等级一级",
                new List<PipeDiameterReferenceItem>
                {
                    new PipeDiameterReferenceItem(25, 1),
                    new PipeDiameterReferenceItem(32, 3),
                    new PipeDiameterReferenceItem(40, 5),
                    new PipeDiameterReferenceItem(50, 10),
                    new PipeDiameterReferenceItem(65, 18),
                    new PipeDiameterReferenceItem(80, 48),
                    new PipeDiameterReferenceItem(100, 64),
                    new PipeDiameterReferenceItem(125, 80),
                    new PipeDiameterReferenceItem(150, 100)
                }),
            new PipeDiameterReferenceInfo("危险等级二级",
                new List<PipeDiameterReferenceItem>
                {
                    new PipeDiameterReferenceItem(25, 1),
                    new PipeDiameterReferenceItem(32, 3),
                    new PipeDiameterReferenceItem(40, 4),
                    new PipeDiameterReferenceItem(50, 8),
                    new PipeDiameterReferenceItem(65, 12),
                    new PipeDiameterReferenceItem(80, 32),
                    new PipeDiameterReferenceItem(100, 64),
                    new PipeDiameterReferenceItem(125, 80),
                    new PipeDiameterReferenceItem(150, 100)
                }),
            new PipeDiameterReferenceInfo("危险等级三级",
                new List<PipeDiameterReferenceItem>
                {
                    new PipeDiameterReferenceItem(25, 1),
                    new PipeDiameterReferenceItem(32, 2),
                    new PipeDiameterReferenceItem(40, 3),
                    new PipeDiameterReferenceItem(50, 6),
                    new PipeDiameterReferenceItem(65, 10),
                    new PipeDiameterReferenceItem(80, 30),
                    new PipeDiameterReferenceItem(100, 64),
                    new PipeDiameterReferenceItem(125, 80),
                    new PipeDiameterReferenceItem(150, 100)
                })
        };

        public static PipeDiameterReferenceItem Clone(PipeDiameterReferenceItem item)
        {
            PipeDiameterReferenceItem cloneItem = null;
            // A null item gives null instead of throwing.
            if (item != null)
            {
                // A new item built from PipeDiameter and SpraySpreadMaxNum, so later changes to
                // the copy do not reach the source item.
                cloneItem = new PipeDiameterReferenceItem(item.PipeDiameter, item.SpraySpreadMaxNum);
            }

            return cloneItem;
        }

        /// <summary>
        /// Returns null when no table name matches. This includes a null dangerousName, because
        /// string.Equals with a null argument returns false.
        /// </summary>
        public static List<PipeDiameterReferenceItem> GetSupportPipeDiameterReferenceItems(string dangerousName)
        {
            // FindIndex stops at the first match; the three names differ, so at most one table can
            // match.
            int index = SupportLevels.FindIndex(pipeDiameterInfo => pipeDiameterInfo.dangerouseLevelName.Equals(dangerousName));
            if (index >= 0)
            {
                // For example, "危险等级二级" returns the second table, whose third item is (40, 4).
                return SupportLevels[index].pipeDiameterReferences;
            }

            return null;
        }
    }
}

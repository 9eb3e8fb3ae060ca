/*
 * Wraps a Revit element for model checking and caches its solid, its bounding box mapped into
 * model coordinates, and its surface area. It also holds a list of other check items it
 * intersects. The element constructor loads all geometry once through
 * ElementSoildProcess.GetSoildByElement. The parameterless constructor leaves the element and
 * geometry null, so callers fill the properties themselves. ItemSolid falls back to the original
 * solid until another solid is assigned, and ItemStack is created on first access.
 */
using Autodesk.Revit.DB;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace Sollanix.ModBIM.CivilModel.ModelFixing
{
    //建筑单体模型检查项信息
    public class ModelCheckItem
    {
        //参数属性
        private Solid originalSolid;                          // 各原始元素的三维实体集合
        private Solid itemSolid;                              // 各元素的三维实体集合
        /// <summary>
        /// Stays null until the ItemStack getter first runs, which then creates an empty
        /// ConcurrentStack.
        /// </summary>
        private ConcurrentStack<ModelCheckItem> itemStack;
        /// <summary>
        /// Only the parameterless constructor creates this list; an item built from an element
        /// keeps null here until InterItems is assigned.
        /// </summary>
        private IList<ModelCheckItem> interItems;             // 各元素的相交实体集合
        private BoundingBoxXYZ oriBox;                        // 包围盒
        private Element rsElement;                            // element
        private string categoryName;
        private int elementIntID;
        private string familyName;
        private double oriSurfaceArea;                        // 原始表面积
        private string typeName;

        public ModelCheckItem()
        {
            categoryName = string.Empty;
            familyName = string.Empty;
            typeName = string.Empty;
            itemSolid = null;
            originalSolid = null;
            oriBox = null;
            this.interItems = new List<ModelCheckItem>();
        }

        /// <summary>
        /// Sets only the element and its geometry, so CategoryName, FamilyName and TypeName stay
        /// null, and ElementIntID stays 0.
        /// </summary>
        public ModelCheckItem(Element e)
        {
            this.rsElement = e;
            this.UpdateGeometryData();
        }

        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        public int ElementIntID
        {
            get { return elementIntID; }
            set { elementIntID = value; }
        }

        public string FamilyName
        {
            get { return familyName; }
            set { familyName = value; }
        }

        public IList<ModelCheckItem> InterItems
        {
            get { return interItems; }
            set { interItems = value; }
        }

        public Solid ItemSolid
        {
            get
            {
                // When no working solid has been assigned, the original solid is adopted and
                // stored. After that, replacing OriginalSolid no longer changes ItemSolid unless
                // ItemSolid is first set back to null. If the original solid is also null, the
                // getter returns null and tries again on the next read.
                if (this.itemSolid == null)
                {
                    itemSolid = this.originalSolid;
                }
                return itemSolid;
            }
            set { itemSolid = value; }
        }

        public ConcurrentStack<ModelCheckItem> ItemStack
        {
            get
            {
                if (itemStack == null)
                {
                    itemStack = new ConcurrentStack<ModelCheckItem>();
                }
                return itemStack;
            }
            set { itemStack = value; }
        }

        public BoundingBoxXYZ OriBox
        {
            get { return oriBox; }
            set { oriBox = value; }
        }

        public Solid OriginalSolid
        {
            get { return originalSolid; }
            set { originalSolid = value; }
        }

        public double OriSurfaceArea
        {
            get { return oriSurfaceArea; }
            set { oriSurfaceArea = value; }
        }

        /// <summary>
        /// Read-only and set only by the element constructor, so the cached geometry always matches
        /// the element as it was at construction.
        /// </summary>
        public Element RsElement
        {
            get { return rsElement; }
        }

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        /// <summary>
        /// Reads the solid first, because the box and the area both come from it. A missing solid
        /// clears the box and the area. A missing element also clears itemSolid.
        /// </summary>
        private void UpdateGeometryData()
        {
            if (this.rsElement != null)
            {
                this.originalSolid = ElementSoildProcess.GetSoildByElement(this.rsElement);
                if (this.originalSolid != null)
                {
                    this.oriBox = this.originalSolid.GetBoundingBox();
                    // Maps Min and Max through the box transform so they hold model coordinates
                    // rather than box-local ones.
                    if (this.oriBox != null && this.oriBox.Transform != null)
                    {
                        this.oriBox.Max = this.oriBox.Transform.OfPoint(this.oriBox.Max);
                        this.oriBox.Min = this.oriBox.Transform.OfPoint(this.oriBox.Min);
                    }
                    this.oriSurfaceArea = this.originalSolid.SurfaceArea;
                }
                else
                {
                    this.oriBox = null;
                    this.oriSurfaceArea = 0;
                }
            }
            else
            {
                this.originalSolid = null;
                this.itemSolid = null;
                this.oriBox = null;
                this.oriSurfaceArea = 0;
            }
        }
    }
}

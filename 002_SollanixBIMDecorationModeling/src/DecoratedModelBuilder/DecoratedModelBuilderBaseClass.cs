/*
 * Shared base for the decoration builders: it holds the document, room, boundary curves and base
 * level, which each subclass fills in InitParams and reads while building in BuildModel.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Collections.Generic;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    public abstract class DecoratedModelBuilderBaseClass
    {

        protected Document document;
        protected Room room;
        protected List<Curve> roomBoundList;
        protected List<BoundarySegment> roomBoundSegList;
        protected Level baseLevel;

        public abstract void BuildModel(object[] paramArray);
        protected abstract bool InitParams(object[] paramArray);
    }
}

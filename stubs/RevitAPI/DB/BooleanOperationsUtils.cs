// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.BooleanOperationsUtils, booleans of solids computed by the stand-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class BooleanOperationsUtils
    {
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType) =>
            SolidBoolean.Execute(solid0, solid1, booleanType);

        public static void ExecuteBooleanOperationModifyingOriginalSolid(Solid solid0, Solid solid1, BooleanOperationsType booleanType) =>
            solid0.SetFaces(SolidBoolean.Execute(solid0, solid1, booleanType).FaceList);

        /// <summary>The part of the solid on the side of the plane its normal points to.</summary>
        public static Solid CutWithHalfSpace(Solid solid, Plane plane)
        {
            BoundingBoxXYZ box = solid.GetBoundingBox();
            double size = 2 * box.Min.DistanceTo(box.Max) + (box.Min - plane.Origin).GetLength() + (box.Max - plane.Origin).GetLength() + 1;
            XYZ c = plane.ProjectPoint((box.Min + box.Max) / 2);
            XYZ u = plane.XVec * size, v = plane.YVec * size;
            var corners = new[] { c - u - v, c + u - v, c + u + v, c - u + v };
            var loop = CurveLoop.Create(corners.Select((p, i) => (Curve)Line.CreateBound(p, corners[(i + 1) % 4])).ToList());
            Solid halfSpace = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, plane.Normal, size);
            return SolidBoolean.Execute(solid, halfSpace, BooleanOperationsType.Intersect);
        }
    }
}

/*
 * Holds the vertical extent of a hole element and its left and right points on a wall's location
 * curve. The constructor takes the heights from WallTool and falls back to the element's geometry
 * bounding box when either lookup fails. SetPointsZ then moves both points to the bottom of the
 * hole or above its top.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    internal class HoleInfo
    {
        public BoundingBoxXYZ boundingBoxWindoor;

        public Curve curve;

        public double maxZ;

        public double minZ;

        public double value;

        public Element hole;

        public XYZ leftPt;

        public XYZ rightPt;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HoleInfo(Document document, Curve wallCurve, Element winDoorHole)
        {
            boundingBoxWindoor = winDoorHole.GetBoundingBox_ByGeometry();
            hole = winDoorHole;
            maxZ = boundingBoxWindoor.Max.Z;
            minZ = boundingBoxWindoor.Min.Z;
            // The out parameters overwrite the box values, so both are reassigned from the box
            // when either call returns false.
            if (!WallTool.GetHoleMaxZ(document, winDoorHole as FamilyInstance, out maxZ) || !WallTool.GetHoleMinZ(document, winDoorHole as FamilyInstance, out minZ))
            {
                maxZ = boundingBoxWindoor.Max.Z;
                minZ = boundingBoxWindoor.Min.Z;
            }
            WallTool.GetHoleLeftAndRightPtOnWallLoc(wallCurve, winDoorHole, out leftPt, out rightPt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPointsZ(double z, double offset)
        {
            // For example, with minZ 0, maxZ 2 and offset 0.5, z of 1.2 gives 0.7, which is below
            // the mid-height of 1, so both points get Z 0. Otherwise they get maxZ plus offset,
            // which would be 2.5.
            if (z - offset < (minZ + maxZ) / 2.0)
            {
                leftPt = new XYZ(leftPt.X, leftPt.Y, minZ);
                rightPt = new XYZ(rightPt.X, rightPt.Y, minZ);
            }
            else
            {
                leftPt = new XYZ(leftPt.X, leftPt.Y, maxZ + offset);
                rightPt = new XYZ(rightPt.X, rightPt.Y, maxZ + offset);
            }
        }
    }
}

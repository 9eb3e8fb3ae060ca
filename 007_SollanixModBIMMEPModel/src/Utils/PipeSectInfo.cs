/*
 * Computes the flat rectangle that an MEP curve's cross-section, insulation included, covers in a
 * work plane around a picked point. GetPipeSectInfoInWorkPlaneCoord first sizes the section. It
 * then finds the point on the curve that lies under the pick, offsets two opposite corners by half
 * the section extents, and maps them into work-plane coordinates with Z cleared. MinX through MaxY
 * read those two corners. GetSlopePipeAngleToHorizontal supplies the slope angle that stretches
 * the vertical extent of sloped runs.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class PipeSectInfo
    {
        /// <summary>
        /// Corner on the positive side of both section axes, in work-plane coordinates with Z
        /// forced to 0; only the factory method sets a real value.
        /// </summary>
        public XYZ _maxPoint;

        /// <summary>
        /// Corner on the negative side of both section axes, stored the same way as _maxPoint.
        /// </summary>
        public XYZ _minPoint;

        public Element _pipe;

        /// <summary>
        /// Both corners start at the origin until GetPipeSectInfoInWorkPlaneCoord overwrites them,
        /// so an instance built directly reports a zero-size box.
        /// </summary>
        public PipeSectInfo(Element pipe)
        {
            _pipe = pipe;
            _minPoint = XYZ.Zero;
            _maxPoint = XYZ.Zero;
        }

        /// <summary>
        /// The four bounds read X and Y of the stored corners directly; they are only true minima
        /// and maxima when the work-plane transform keeps the axes' orientation.
        /// </summary>
        public double MaxX
        {
            get
            {
                return _maxPoint.X;
            }
        }

        public double MaxY
        {
            get
            {
                return _maxPoint.Y;
            }
        }

        public double MinX
        {
            get
            {
                return _minPoint.X;
            }
        }

        public double MinY
        {
            get
            {
                return _minPoint.Y;
            }
        }

        /// <summary>
        /// Returns a new instance whose corners are the section's outer extents centred on the pipe
        /// point nearest selectPt; workPlaneTrans maps into work-plane coordinates and its inverse
        /// supplies the section axes.
        /// </summary>
        public static PipeSectInfo GetPipeSectInfoInWorkPlaneCoord(Element pipe, XYZ selectPt, Transform workPlaneTrans)
        {
            double valX = 0.0;
            double valY = 0.0;
            // Insulation is added on both sides, so each extent grows by twice this thickness.
            double insulationThick = MEPCurveCommon.GetInsulationThick(pipe);
            double? diameter = null;
            double? width = null;
            double? height = null;
            // A Pipe gives a single outer diameter; any other element is treated as an MEPCurve
            // and may return either a diameter or a width and height.
            if (!(pipe is Pipe))
            {
                MEPCurveCommon.GetMepSize(pipe as MEPCurve, out diameter, out width, out height);
            }
            else
            {
                diameter = new double?(MEPCurveCommon.GetPipeOuterDiameter(pipe as Pipe));
            }
            // Round sections use the diameter for both extents, e.g. diameter 0.5 with insulation
            // 0.1 gives valX = valY = 0.7; rectangular sections use width and height separately.
            if (!diameter.HasValue)
            {
                valX = width.Value + 2 * insulationThick;
                valY = height.Value + 2 * insulationThick;
            }
            else
            {
                valX = diameter.Value + 2 * insulationThick;
                valY = diameter.Value + 2 * insulationThick;
            }
            double parameter = 0;
            // Default anchor point; for sloped runs it is replaced below, and it stays as-is if
            // that replacement throws.
            XYZ projectPtOnPipe = MEPCurveCommon.GetProjectPtOnPipe(pipe, selectPt, ref parameter);
            try
            {
                // Only sloped runs are adjusted; vertical and horizontal curves keep the projected
                // point and the plain extents.
                if (!MEPCurveCommon.IsVerticalPipe(pipe) && !MEPCurveCommon.IsHorizontalPipe(pipe))
                {
                    // A vertical cut through a sloped run is taller than the run's true height,
                    // e.g. 0.7 at 30 degrees becomes 0.7 / 0.866 ≈ 0.808.
                    valY /= Math.Cos(GetSlopePipeAngleToHorizontal(pipe));
                    Line curve = MEPCurveCommon.GetCurve(pipe) as Line;

                    XYZ startPt = curve.GetEndPoint(0);
                    XYZ endPt = curve.GetEndPoint(1);
                    // The pick is matched in plan: both the curve and selectPt are flattened to Z
                    // = 0, and the pick is projected onto the flattened line.
                    IntersectionResult intersectionResult = Line.CreateBound(new XYZ(startPt.X, startPt.Y, 0), new XYZ(endPt.X, endPt.Y, 0)).
                        Project(new XYZ(selectPt.X, selectPt.Y, 0));
                    if (intersectionResult != null)
                    {
                        if (intersectionResult.XYZPoint != null)
                        {
                            // A vertical line through that plan point meets the 3D curve at the
                            // point directly above or below the pick; that point becomes the
                            // section centre.
                            if (Line.CreateUnbound(intersectionResult.XYZPoint,
                                XYZ.BasisZ).Intersect(curve, out IntersectionResultArray intersectionResultArrays) == SetComparisonResult.Overlap
                                && intersectionResultArrays != null)
                            {
                                projectPtOnPipe = intersectionResultArrays[0].XYZPoint;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // The inverse's X and Y basis vectors give the directions along which half-width and
            // half-height are offset before mapping back through workPlaneTrans.
            Transform inverse = workPlaneTrans.Inverse;
            XYZ basisX = inverse.BasisX;
            XYZ basisY = inverse.BasisY;
            XYZ leftPt = projectPtOnPipe - basisX * valX / 2;
            XYZ offsetDown = (basisY * valY) / 2;
            XYZ rightPt = projectPtOnPipe + basisX * valX / 2;
            XYZ offsetUp = (basisY * valY) / 2;
            PipeSectInfo pipeSectInfo = new PipeSectInfo(pipe);
            // Z is dropped after mapping, so the stored corners describe a 2D box in the work
            // plane.
            XYZ minPt = workPlaneTrans.OfPoint(leftPt - offsetDown);
            pipeSectInfo._minPoint = new XYZ(minPt.X, minPt.Y, 0);
            XYZ maxPt = workPlaneTrans.OfPoint(rightPt + offsetUp);
            pipeSectInfo._maxPoint = new XYZ(maxPt.X, maxPt.Y, 0);
            return pipeSectInfo;
        }

        /// <summary>
        /// Returns the angle in radians between a run and its plan projection; vertical and
        /// horizontal runs return 0.
        /// </summary>
        public static double GetSlopePipeAngleToHorizontal(Element pipe)
        {
            double result = 0.0;
            if (MEPCurveCommon.IsVerticalPipe(pipe) || MEPCurveCommon.IsHorizontalPipe(pipe))
            {
                return result;
            }

            var dirVec = MEPCurveCommon.GetPipeDirection(pipe);
            var normalVec = dirVec.CrossProduct(XYZ.BasisZ).Normalize();
            // The angle is measured from the run's horizontal projection to the run itself, about
            // an axis perpendicular to both, and AngleOnPlaneTo returns a value between 0 and a
            // full turn.
            result = new XYZ(dirVec.X, dirVec.Y, 0.0).Normalize().AngleOnPlaneTo(dirVec, normalVec);
            const double halfTurn = 3.14159265358979;
            // Values over a half turn are folded back so a run's slope does not depend on whether
            // it rises or falls. For example, a run falling at 30 degrees measures about 330
            // degrees and becomes 30 degrees, the same as a rising one.
            if (result > halfTurn)
            {
                result = 6.28318530717959 - result;
            }

            return result;
        }
    }
}

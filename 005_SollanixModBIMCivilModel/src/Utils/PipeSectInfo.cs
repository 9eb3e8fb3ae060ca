/*
 * Computes a rectangle for a pipe or other MEP curve, cut at a point picked near it, in a work
 * plane's 2D coordinates. GetPipeSectInfoInWorkPlaneCoord sizes the section from its diameter, or
 * from its width and height, plus insulation on both sides. It finds the cut point on the pipe and
 * places min and max corners around it, dropping Z. GetSlopePipeAngleToHorizontal supplies the
 * tilt used to stretch the height of sloped pipes.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Sollanix.ModBIM.CivilModel.Utils
{
	public class PipeSectInfo
	{
		/// <summary>
		/// Both corners stay at the origin until the factory sets them.
		/// </summary>
		public XYZ _maxPoint;

		public XYZ _minPoint;

		public Element _pipe;

		public double MaxX => _maxPoint.X;

		public double MaxY => _maxPoint.Y;

		public double MinX => _minPoint.X;

		public double MinY => _minPoint.Y;

		public PipeSectInfo(Element pipe)
		{
			_pipe = pipe;
			_minPoint = XYZ.Zero;
			_maxPoint = XYZ.Zero;
		}

		/// 获取管段在指定工作平面中的坐标
		public static PipeSectInfo GetPipeSectInfoInWorkPlaneCoord(Element pipe, XYZ selectPt, Transform workPlaneTrans)
		{
			double num = 0.0;
			double num2 = 0.0;
			double insulationThick = MEPCurveCommon.GetInsulationThick(pipe);
			double? pipeDiameter = null;
			double? pipeWidth = null;
			double? pipeHeight = null;
			if (!(pipe is Pipe))
			{
				MEPCurveCommon.GetMepSize(pipe as MEPCurve, out pipeDiameter, out pipeWidth, out pipeHeight);
			}
			else
			{
				pipeDiameter = MEPCurveCommon.GetPipeOuterDiameter(pipe as Pipe);
			}
			// Round sections use the diameter for both sides. For example, diameter 0.5 with
			// insulation 0.1 gives 0.7 by 0.7.
			if (!pipeDiameter.HasValue)
			{
				num = pipeWidth.Value + 2.0 * insulationThick;
				num2 = pipeHeight.Value + 2.0 * insulationThick;
			}
			else
			{
				num = pipeDiameter.Value + 2.0 * insulationThick;
				num2 = pipeDiameter.Value + 2.0 * insulationThick;
			}
			double numValue = 0.0;
			XYZ p = MEPCurveCommon.GetProjectPtOnPipe(pipe, selectPt, ref numValue);
			try
			{
				// A vertical cut through a sloped pipe is taller than its diameter, so the height
				// is divided by the cosine of the slope: 0.7 at 60 degrees becomes 1.4. The cut
				// point becomes the spot where the pipe meets a vertical line through the pick
				// projected onto the pipe's plan line. On any exception, the earlier projected
				// point is kept.
				if (!MEPCurveCommon.IsVerticalPipe(pipe) && !MEPCurveCommon.IsHorizontalPipe(pipe))
				{
					num2 /= Math.Cos(GetSlopePipeAngleToHorizontal(pipe));
					Line line = MEPCurveCommon.GetCurve(pipe) as Line;
					XYZ endPoint = line.GetEndPoint(0);
					XYZ endPoint2 = line.GetEndPoint(1);
					IntersectionResult intersectionResult = Line.CreateBound(new XYZ(endPoint.X, endPoint.Y, 0.0), new XYZ(endPoint2.X, endPoint2.Y, 0.0)).Project(new XYZ(selectPt.X, selectPt.Y, 0.0));
					if (intersectionResult != null && intersectionResult.XYZPoint != null)
					{
						Line destLine = Line.CreateUnbound(intersectionResult.XYZPoint, XYZ.BasisZ);
						IntersectionResultArray intersectionResultArray = null;
						if (destLine.Intersect(line, out intersectionResultArray) == SetComparisonResult.Overlap && intersectionResultArray != null)
						{
							p = intersectionResultArray[0].XYZPoint;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			Transform inverse = workPlaneTrans.Inverse;
			XYZ basisX = inverse.BasisX;
			XYZ basisY = inverse.BasisY;
			// The corners step half the size along the inverse transform's X and Y axes, so after
			// mapping through workPlaneTrans the width lies along plane X and the height along
			// plane Y.
			XYZ p2 = p - basisX * num / 2.0 - basisY * num2 / 2.0;
			XYZ p3 = p + basisX * num / 2.0 + basisY * num2 / 2.0;
			PipeSectInfo pipeSectInfo = new PipeSectInfo(pipe);
			XYZ xYZ = workPlaneTrans.OfPoint(p2);
			pipeSectInfo._minPoint = new XYZ(xYZ.X, xYZ.Y, 0.0);
			XYZ xYZ2 = workPlaneTrans.OfPoint(p3);
			pipeSectInfo._maxPoint = new XYZ(xYZ2.X, xYZ2.Y, 0.0);
			return pipeSectInfo;
		}

		public static double GetSlopePipeAngleToHorizontal(Element pipe)
		{
			double result = 0.0;
			// Measures the angle from the pipe's horizontal projection to the pipe, about the
			// horizontal axis across it, and folds values above pi back. Vertical and horizontal
			// pipes give 0.
			if (!MEPCurveCommon.IsVerticalPipe(pipe) && !MEPCurveCommon.IsHorizontalPipe(pipe))
			{
				XYZ pipeDirection = MEPCurveCommon.GetPipeDirection(pipe);
				XYZ yAxis = pipeDirection.CrossProduct(XYZ.BasisZ).Normalize();
				result = new XYZ(pipeDirection.X, pipeDirection.Y, 0.0).Normalize().AngleOnPlaneTo(pipeDirection, yAxis);
				if (result > Math.PI)
				{
					result = Math.PI * 2.0 - result;
				}
			}
			return result;
		}
	}
}

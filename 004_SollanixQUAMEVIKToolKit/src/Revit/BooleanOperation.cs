/*
 * Wraps Revit's BooleanOperationsUtils for union, difference and intersection, and merges an
 * element's geometry into one solid. Execute returns a new solid, while ExecuteModify changes
 * solidA in place. The private helpers first screen out null and near-zero-volume inputs, and they
 * turn API exceptions into a null result or an unchanged solid. GetOriginalSolid and GetCutSolid
 * clone an element's last solid and union the others into that clone. The girder methods turn end
 * joins on or off for structural framing inside one transaction.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
	public static class BooleanOperation
	{
		/// <summary>
		/// succeed starts false and ends true only when a solid comes back. Any value other than
		/// Union or Intersect runs Difference(solidA, solidB), so the order of the operands
		/// matters.
		/// </summary>
		public static Solid Execute(Solid solidA, Solid solidB, BoolOper boolOper, ref bool succeed)
		{
			succeed = false;
			if (solidA == null || solidB == null) return null;
			Solid solidC = null;
			switch (boolOper)
			{
				case BoolOper.Union:
					{
						solidC = Union(solidA, solidB);
						break;
					}
				case BoolOper.Intersect:
					{
						solidC = Intersect(solidA, solidB);
						break;
					}
				default:
					{
						solidC = Difference(solidA, solidB);
						break;
					}

			}
			succeed = (solidC != null);
			return solidC;
		}

		/// <summary>
		/// Any value other than Union or Difference intersects. The true result only means both
		/// inputs were non-null: the helpers return quietly on empty solids or API errors and leave
		/// solidA as it was.
		/// </summary>
		public static bool ExecuteModify(ref Solid solidA, Solid solidB, BoolOper boolOper)
		{
			if (solidA == null || solidB == null) return false;
			switch (boolOper)
			{
				case BoolOper.Union:
					{
						Union_ModifyOri(ref solidA, solidB);
						break;
					}
				case BoolOper.Difference:
					{
						Difference_ModifyOri(ref solidA, solidB);
						break;
					}
				default:
					{
						Intersect_ModifyOri(ref solidA, solidB);
						break;
					}
			}
			return true;
		}

		/// <summary>
		/// The last solid is cloned so the in-place unions leave Revit's geometry alone. If the
		/// clone is null, the solid unioned with itself gives a fresh copy. The others are then
		/// added from the end, so [A, B, C] becomes clone(C) ∪ B ∪ A. The result is null when there
		/// are no solids.
		/// </summary>
		public static Solid GetCutSolid(this Element element)
		{
			Solid solidResult = null;
			var ls = GetCutSolids(element);
			var succeed = false;
			if (ls != null && ls.Count > 0)
			{
				var solid = ls[ls.Count - 1];
				solidResult = ElementCommonFunc.SolidClone(solid);
				if (solidResult == null)
				{
					solidResult = Execute(solid, solid, BoolOper.Union, ref succeed);
				}
				for (int i = ls.Count - 2; i >= 0; i--)
				{
					solid = ls[i];
					ExecuteModify(ref solidResult, solid, BoolOper.Union);
				}
			}
			return solidResult;
		}

		/// <summary>
		/// The geometry comes from GetSystemInstanceGeometrySolids, which builds its own Options.
		/// The result is null for a null or invalid element.
		/// </summary>
		public static List<Solid> GetCutSolids(Element element)
		{
			List<Solid> solids = null;
			if (element == null || !element.IsValidObject) return solids;
			var op = new Options { DetailLevel = ViewDetailLevel.Fine };

			solids = GetSystemInstanceGeometrySolids(element);
			return solids;
		}

		/// <summary>
		/// WherePasses and OfClass narrow the collector passed in, so that collector is used up by
		/// this call.
		/// </summary>
		public static List<Element> GetGriderElement(FilteredElementCollector collector)
		{
			var structureColSolids = new List<Element>();
			var catFilters = new List<ElementFilter>();
			catFilters.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming));
			structureColSolids.AddRange(collector.WherePasses(new LogicalOrFilter(catFilters)).OfClass(typeof(FamilyInstance)).ToElements());

			return structureColSolids;
		}

		/// <summary>
		/// Faces where the two solids touch drop out of the union, so half the lost surface area is
		/// the contact area. For two unit cubes sharing a face: (6 + 6 − 10) / 2 = 1. The result is
		/// 0 if either input is null or the union fails.
		/// </summary>
		public static double GetIntersectArea(Solid solid1, Solid solid2)
		{
			var area = 0.0;
			if (solid1 == null || solid2 == null) return area;
			var succeed = false;
			var solidB = Execute(solid1, solid2, BoolOper.Union, ref succeed);
			if (solidB != null)
			{
				area = (solid1.SurfaceArea + solid2.SurfaceArea - solidB.SurfaceArea) / 2;
			}
			return area; ;
		}

		/// <summary>
		/// Does the same merge as GetCutSolid, but over GetOriginalSolids.
		/// </summary>
		public static Solid GetOriginalSolid(this Element element)
		{
			Solid solidResult = null;
			var ls = GetOriginalSolids(element);
			var succeed = false;
			if (ls != null && ls.Count > 0)
			{
				var solid = ls[ls.Count - 1];
				solidResult = ElementCommonFunc.SolidClone(solid);
				if (solidResult == null)
				{
					solidResult = Execute(solid, solid, BoolOper.Union, ref succeed);
				}
				for (int i = ls.Count - 2; i >= 0; i--)
				{
					solid = ls[i];
					ExecuteModify(ref solidResult, solid, BoolOper.Union);
				}
			}
			return solidResult;
		}

		/// <summary>
		/// Family instances first try their original family geometry. They fall back to the placed
		/// geometry when that yields nothing.
		/// </summary>
		public static List<Solid> GetOriginalSolids(Element element)
		{
			List<Solid> solids = null;
			if (element == null || !element.IsValidObject) return solids;
			var op = new Options {DetailLevel = ViewDetailLevel.Fine};
			var familyInstance = element as FamilyInstance;
			if (familyInstance != null)
			{
				solids = GetFamilyInstanceGeometrySolids(familyInstance, op);
				if (solids == null || solids.Count == 0)
				{
					solids = GetSystemInstanceGeometrySolids(element);
				}
			}
			else
			{
				solids = GetSystemInstanceGeometrySolids(element);
			}
			return solids;
		}

		/// <summary>
		/// Allows joins at both ends (0 and 1) of each framing instance. All the changes sit in one
		/// transaction, because they edit the model.
		/// </summary>
		public static void RecoverGirderJoinAndCut(Document doc)
		{
			if (doc == null) return;
			var griders = GetGriderElement(new FilteredElementCollector(doc));
			if (griders == null) return;
			var trans = new Transaction(doc);
			trans.Start(Resource_EN.CommandTransactionName);
			foreach (var elem in griders)
			{
				if (elem is FamilyInstance)
				{
					StructuralFramingUtils.AllowJoinAtEnd(elem as FamilyInstance, 0);
					StructuralFramingUtils.AllowJoinAtEnd(elem as FamilyInstance, 1);
				}
			}
			trans.Commit();
		}

		/// <summary>
		/// This is the counterpart of RecoverGirderJoinAndCut. It disallows joins at both ends and
		/// commits once, after the loop.
		/// </summary>
		public static void RemoveGirderJoinAndCut(Document doc)
		{
			if (doc == null) return;
			var griders = GetGriderElement(new FilteredElementCollector(doc));
			if (griders == null) return;
			var trans = new Transaction(doc);
			trans.Start(Resource_EN.RemoveGriderJoinAndCutTransName);
			foreach (var elem in griders)
			{
				if (elem is FamilyInstance)
				{
					StructuralFramingUtils.DisallowJoinAtEnd(elem as FamilyInstance, 0);
					StructuralFramingUtils.DisallowJoinAtEnd(elem as FamilyInstance, 1);
				}
			}
			trans.Commit();
		}

		/// <summary>
		/// The placement transform comes from the instance geometry. The original family geometry
		/// is then read at Medium detail and moved into place with that transform. The caller's
		/// Options is left set to Medium.
		/// </summary>
		private static List<Solid> GetFamilyInstanceGeometrySolids(FamilyInstance familyInstance, Options options)
		{
			if (familyInstance == null)
			{
				return null;
			}
			var geometryElement = familyInstance.get_Geometry(options);
			if (geometryElement == null)
			{
				return null;
			}
			var transform = GetTransform(geometryElement);
			if (transform == null)
			{
				return null;
			}
			options.DetailLevel = ViewDetailLevel.Medium;
			geometryElement = familyInstance.GetOriginalGeometry(options);
			if (geometryElement == null)
			{
				return null;
			}
			return GetSolids(geometryElement.GetTransformed(transform));
		}

		/// <summary>
		/// Walks nested instances depth-first and appends to the caller's list. Only solids with
		/// more than two faces are kept.
		/// </summary>
		private static void GetInstanceSolids(GeometryInstance geoInstance, List<Solid> solids)
		{
			if ((null == geoInstance) || (null == solids))
			{
				return;
			}
			foreach (GeometryObject geomObj in geoInstance.GetInstanceGeometry())
			{
				var solid = geomObj as Solid;
				if ((null != solid) && solid.Faces.Size > 2)
				{
					solids.Add(solid);
					continue;
				}
				var instance = geomObj as GeometryInstance;
				if (null != instance)
				{
					GetInstanceSolids(instance, solids);
				}
			}
		}

		/// <summary>
		/// Keeps any solid that has a face. It does not descend into GeometryInstances.
		/// </summary>
		private static List<Solid> GetSolids(GeometryElement geomElem)
		{
			var solids = new List<Solid>();
			if (null == geomElem)
			{
				return solids;
			}
			foreach (GeometryObject geomObj in geomElem)
			{
				var solid = geomObj as Solid;
				if ((null != solid) && solid.Faces.Size > 0)
				{
					solids.Add(solid);
				}
			}
			return solids;
		}

		/// <summary>
		/// Nested instance geometry is searched only when the element has no top-level solid with
		/// more than two faces.
		/// </summary>
		private static List<Solid> GetSystemInstanceGeometrySolids(Element element)
		{
			if (element == null)
			{
				return null;
			}
			var option = new Options();
			option.ComputeReferences = true;
			var solids = new List<Solid>();
			var geomElem = element.get_Geometry(option);
			if (geomElem != null)
			{
				foreach (var geomObj in geomElem)
				{
					if (geomObj == null)
						continue;
					var solid = geomObj as Solid;
					if ((null != solid) && solid.Faces.Size > 2)
					{
						solids.Add(solid);
					}
				}
				if (solids.Count == 0)
				{
					foreach (var geomObj in geomElem)
					{
						var instance = geomObj as GeometryInstance;
						if (null != instance)
						{
							GetInstanceSolids(instance, solids);
						}
					}
				}
			}
			return solids;
		}

		/// <summary>
		/// When there are several GeometryInstances, the last one's transform wins. Null means none
		/// was found.
		/// </summary>
		private static Transform GetTransform(GeometryElement geomElem)
		{
			Transform transform = null;
			foreach (var geomObj in geomElem)
			{
				GeometryInstance instance = null;
				instance = geomObj as GeometryInstance;
				if (null != instance)
				{
					transform = instance.Transform;
				}
			}
			return transform;
		}

		/// <summary>
		/// 并集运算
		/// </summary>
		private static Solid Union(Solid solid1, Solid solid2)
		{
			// A solid counts as empty when its volume does not compare above 0 within 0.0001. If
			// one side is empty, the result is a clone of the other side when that side has
			// volume, and null otherwise.
			if (solid1 == null && solid2 == null)
			{
				return null;
			}
			if (solid1 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0)
			{
				if (MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) > 0)
				{
					return SolidUtils.Clone(solid2);
				}
				return null;
			}
			if (solid2 == null || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
			{
				if (MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) > 0)
				{
					return SolidUtils.Clone(solid1);
				}
				return null;
			}
			try
			{
				var solidResult = BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Union);
				return solidResult;
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// 并集运算
		/// </summary>
		private static Solid Union(Element element1, Element element2)
		{
			// Unions the two elements' merged original solids.
			var solidA = GetOriginalSolid(element1);
			var solidB = GetOriginalSolid(element2);
			return Union(solidA, solidB);
		}

		/// <summary>
		/// 并集运算(修改原先实体)
		/// </summary>
		private static void Union_ModifyOri(ref Solid solid1, Solid solid2)
		{
			// An empty solid1 is replaced by a clone of solid2. Otherwise the API merges solid2
			// into the existing solid1 object.
			if (solid1 == null && solid2 == null)
			{
				return;
			}
			if (solid1 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0)
			{
				if (MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) > 0)
				{
					solid1 = SolidUtils.Clone(solid2);
				}
				return;
			}
			if (solid2 == null || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
			{
				if (MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) > 0)
				{
					solid2 = SolidUtils.Clone(solid1);
				}
				return;
			}
			try
			{
				BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(solid1, solid2, BooleanOperationsType.Union);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// 差集
		/// </summary>
		private static Solid Difference(Solid solid1, Solid solid2)
		{
			// An empty A gives null. An empty B gives a clone of A. Otherwise the result is A
			// minus B, or null on an API error.
			if (solid1 == null && solid2 == null)
			{
				return null;
			}
			if (solid1 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0)
			{
				return null;
			}
			if (solid2 == null || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
			{
				return SolidUtils.Clone(solid1);
			}
			try
			{
				return BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Difference);
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// 差集
		/// </summary>
		private static Solid Difference(Element element1, Element element2)
		{
			// Subtracts element2's original solid from element1's.
			var solidA = GetOriginalSolid(element1);
			var solidB = GetOriginalSolid(element2);
			return Difference(solidA, solidB);
		}

		/// <summary>
		/// 差集(修改原先实体)
		/// </summary>
		private static void Difference_ModifyOri(ref Solid solid1, Solid solid2)
		{
			// Any null or empty operand leaves solid1 untouched.
			if (solid1 == null || solid2 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0 ||
				MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
			{
				return;
			}
			try
			{
				BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(solid1, solid2,
					BooleanOperationsType.Difference);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// 交集
		/// </summary>
		private static Solid Intersect(Solid solid1, Solid solid2)
		{
			// An empty side cannot share any volume, so it gives null.
			if (solid1 == null || solid2 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0 || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
			{
				return null;
			}
			try
			{
				var solidResult = BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Intersect);
				return solidResult;
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// 交集
		/// </summary>
		private static Solid Intersect(Element element1, Element element2)
		{
			// Intersects the two elements' original solids.
			var solidA = GetOriginalSolid(element1);
			var solidB = GetOriginalSolid(element2);
			return Intersect(solidA, solidB);
		}

		/// <summary>
		/// 交集(修改原先实体)
		/// </summary>
		private static void Intersect_ModifyOri(ref Solid solid1, Solid solid2)
		{
			// On success, solid1 is cut down in place to the shared volume.
			if (solid1 == null || solid2 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0 || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
			{
				return;
			}
			try
			{
				BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(solid1, solid2, BooleanOperationsType.Intersect);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// 直接布尔运算得出实体的方式因存在面重合概率性执行异常的问题，故此转为进行面重合时直接求交集得到面上的曲线，再以此曲线进行拉伸拉伸得到体
		/// </summary>
		private static Solid FaceIntersectCalc(Solid befExeSolid1, Solid befExeSolid2)
		{
			// Tests every face of one solid against every face of the other. It keeps intersection
			// curves that tessellate to at least two points. An extrusion 1 unit along +Z is built
			// only when the loop list holds loops.
			Solid retSolid = null;
			if (befExeSolid1 != null && befExeSolid2 != null && befExeSolid1.Edges.Size > 0 && befExeSolid2.Edges.Size > 0)
			{
				var crvLoopLst = new List<CurveLoop>();
				var crvLoop = new CurveLoop();
				var crvLst = new List<Curve>();
				foreach (Face face1 in befExeSolid1.Faces)
				{
					foreach (Face face2 in befExeSolid2.Faces)
					{
						Curve crv;
						var faceIntersectionResult = face1.Intersect(face2, out crv);
						if (faceIntersectionResult == FaceIntersectionFaceResult.Intersecting)
						{
							if (crv.Tessellate().Count >= 2)
							{
								crvLst.Add(crv);
							}
						}
					}
				}
				if (crvLoopLst.Count > 0)
				{
					retSolid = GeometryCreationUtilities.CreateExtrusionGeometry(crvLoopLst, new XYZ(0, 0, 1), 1);
				}
			}
			return retSolid;
		}
    }
}

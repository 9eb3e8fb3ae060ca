/*
 * Checks whether a document already holds a family or family type whose family name matches
 * TemplateName. It uses a fixed set of pairings between typename values and category names.
 * IsFamilyExists scans Family elements, and when the match has no types it deletes that family
 * from the document, which needs an open Revit transaction. isFamilySymbolExists scans
 * FamilySymbol elements, compares names without regard to case and changes nothing.
 * LineCreateOffset wraps Curve.CreateOffset for lines.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.Utils
{
	public class FamilyChecker
	{
		public static bool IsFamilyExists(Document document, string typename, string TemplateName)
		{
			string text = string.Empty;
			bool result = false;
			Family family = null;
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
			// Families with no category are skipped. Each branch pairs one or more typename values
			// with a category name, and only an exact, case-sensitive family name match ends the
			// loop.
			using (IEnumerator<Element> filteredElementIterator = filteredElementCollector.OfClass(typeof(Family)).ToElements().GetEnumerator())
			{
				while (filteredElementIterator.MoveNext())
				{
					family = (filteredElementIterator.Current as Family);
					Category familyCategory = family.FamilyCategory;

					if (familyCategory == null)
					{
						continue;
					}
					text = familyCategory.Name;
					if ((typename.Equals("En_ModelGeneric_Case3") || typename.Equals("En_ModelGeneric_Machine")) && text.Equals("通用模型"))
					{
						if (family.Name != TemplateName)
						{
							continue;
						}
						result = true;
						break;
					}
					// This branch ignores typename, so any family in this category named
					// TemplateName counts as found.
					if (text.Equals("软管"))
					{
						if (family.Name != TemplateName)
						{
							continue;
						}
						result = true;
						break;
					}
					if (typename.Equals("En_ModelGeneric_Workbench_Created_编辑") && text.Equals("常规模型"))
					{
						if (family.Name != TemplateName)
						{
							continue;
						}
						result = true;
						break;
					}
					if ((typename.Equals("En_Panel_S_Copy_1_&") || typename.Equals("En_Panel_S_Copy_1")) && (text.Equals("En_Panel_S_Copy_1_&") || text.Equals("En_Panel_S_Copy_1")))
					{
						if (family.Name != TemplateName)
						{
							continue;
						}
						result = true;
						break;
					}
					if (typename.Equals("En_Door_Swing_Created") && text.Equals("En_Door_Swing_Created_编辑"))
					{
						if (family.Name != TemplateName)
						{
							continue;
						}
						result = true;
						break;
					}
				}
			}
			// family still holds the match here because the loop breaks right after setting
			// result. A matched family with no types is deleted and reported as absent.
			if (result)
			{
				ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
				if (familySymbolIds == null)
				{
					document.Delete(family.Id);
					return false;
				}
				if (familySymbolIds.Count <= 0)
				{
					document.Delete(family.Id);
					return false;
				}
				if (familySymbolIds.Count > 0)
				{
					return true;
				}
			}
			return result;
		}
		public static bool isFamilySymbolExists(Document document, string typename, string TemplateName)
		{
			string empty = string.Empty;
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
			IEnumerator<Element> enumerator = filteredElementCollector.OfClass(typeof(FamilySymbol)).ToElements().GetEnumerator();

			try
			{
				// Names are lowered on both sides, so "Pipe" and "pipe" match. Only the first
				// three rules of IsFamilyExists are checked, and the first hit returns.
				while (enumerator.MoveNext())
				{
					FamilySymbol familySymbol = enumerator.Current as FamilySymbol;
					Category category = familySymbol.Category;

					if (category == null)
					{
						continue;
					}
					empty = category.Name;
					if ((typename.Equals("En_ModelGeneric_Case3") || typename.Equals("En_ModelGeneric_Machine")) && empty.Equals("通用模型"))
					{
						if (familySymbol.Family.Name.ToLower() != TemplateName.ToLower())
						{
							continue;
						}
						return true;
					}
					// Symbols outside the second category can match only through the third rule.
					// Symbols inside it match on family name alone, whatever typename is.
					if (!empty.Equals("软管"))
					{
						if (!typename.Equals("En_ModelGeneric_Workbench_Created_编辑") || !empty.Equals("常规模型") || familySymbol.Family.Name.ToLower() != TemplateName.ToLower())
						{
							continue;
						}
						return true;
					}
					if (familySymbol.Family.Name.ToLower() != TemplateName.ToLower())
					{
						continue;
					}
					return true;
				}
				return false;
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
		}
		/// <summary>
		/// The as cast gives null, rather than throwing, if the offset curve is not a Line.
		/// </summary>
		public static Line LineCreateOffset(Line original, double offsetDis, XYZ normal)
		{
			return original.CreateOffset(offsetDis, normal) as Line;
		}
	}
}

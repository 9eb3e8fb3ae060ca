/*
 * Wraps Revit's JoinGeometryUtils in two static calls: one joins a pair of elements and sets which
 * of them cuts, the other tries to remove each join an element has. Both change the model, so
 * Revit requires an open transaction around them. Both catch and discard exceptions, returning
 * with no sign of failure.
 */
using System;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.ModelFixing
{
	public class ElementJoinHelper
	{
		public static void JoinElementGeometry(Element firstElement, Element secondElement)
		{
			if (firstElement != null && secondElement != null)
			{
				try
				{
					Document document = firstElement.Document;
					if (document != null)
					{
						if (!Autodesk.Revit.DB.JoinGeometryUtils.AreElementsJoined(document, firstElement, secondElement))
						{
							Autodesk.Revit.DB.JoinGeometryUtils.JoinGeometry(document, firstElement, secondElement);
							// After joining, if firstElement is the cutting element, the order is
							// switched so that secondElement cuts firstElement. A pair that was
							// already joined skips this step and keeps its current order.
							if (Autodesk.Revit.DB.JoinGeometryUtils.IsCuttingElementInJoin(document, firstElement, secondElement))
							{
								Autodesk.Revit.DB.JoinGeometryUtils.SwitchJoinOrder(document, firstElement, secondElement);
							}
						}
					}
				}
				catch (Exception ex)
				{
				}
			}
		}

		public static void UnjoinElementGeometry(Element element)
		{
			if (element != null && element.Document != null)
			{
				try
				{
					Document document = element.Document;
					System.Collections.Generic.ICollection<ElementId> joinedElements = Autodesk.Revit.DB.JoinGeometryUtils.GetJoinedElements(document, element);
					if (joinedElements.Count > 0)
					{
						foreach (ElementId elementId in joinedElements)
						{
							Element element2 = document.GetElement(elementId);
							if (element2 != null && Autodesk.Revit.DB.JoinGeometryUtils.AreElementsJoined(document, element, element2))
							{
								// A separate try per pair means one failed unjoin does not stop
								// the rest of the loop.
								try
								{
									Autodesk.Revit.DB.JoinGeometryUtils.UnjoinGeometry(document, element, element2);
								}
								catch (Exception ex)
								{
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
				}
			}
		}
	}
}

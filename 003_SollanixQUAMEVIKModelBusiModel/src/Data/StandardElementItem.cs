/*
 * Wraps one Revit element as a bindable item that carries the element's quantity-calculation data,
 * and each setter raises a property-change notification only when the value actually changes. The
 * constructor copies the id, family, category, level and type id from the element and creates
 * empty character and calculator lists. The element, the level and the model template item are
 * looked up later, on first read, from DocumentManager's current Revit and standard documents, and
 * then cached. After ModelItemId is set, AfterModelItemIdChanged rebuilds both lists from the
 * matching template and DataControl's tables, and it finds character expressions by searching the
 * element's type, instance and analytical parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.Model.Base.Item;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager;
using Sollanix.QUAMEVIK.Model.BusiModel.xORM;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
	/// <summary>
	/// Revit元素
	/// </summary>
	public class StandardElementItem : BaseItem
	{
		private CharacterItemList characterItemList;
		private ElementId elementId;
		private int elementIntID;
		/// <summary>
		/// Stays -1 when the element is null or has no type.
		/// </summary>
		private int elementTypeId;
		private string familyName;
		/// <summary>
		/// A negative value means the level is not yet resolved, and the LevelId getter retries the
		/// lookup on each read.
		/// </summary>
		private int levelId;
		private int modelItemId;
		/// <summary>
		/// Cached template for modelItemId, and AfterModelItemIdChanged resets it to null.
		/// </summary>
		private ModelTemplateItem qtyCalcModelItem;
		private Element revitElement;
		private string typeName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int summaryItemId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CalculatorItemList calculatorItemList;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string categoryName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private BuiltInCategory rsBuiltInCategory;

		public int SummaryItemID
		{
			get { return summaryItemId; }
			set
			{
				if (summaryItemId == value) return;

				summaryItemId = value;
				OnPropertyChanged("SummaryItemID");
			}
		}

		/// <summary>
		/// revitElement is assigned before GetFamilyName runs, so the family lookup uses this
		/// element instead of fetching one from DocumentManager.RvtDocument. With a null element,
		/// ID and Name keep their defaults and elementId stays null.
		/// </summary>
		public StandardElementItem(Element rsElement, object owner)
		{
			elementTypeId = -1;
			if (rsElement != null)
			{
				ID = rsElement.Id.IntegerValue;
				elementId = rsElement.Id;
				revitElement = rsElement;
				familyName = GetFamilyName();
				CategoryName = HyElementEssential.GetCategoryName(RevitElement);
				// The category's integer id is cast straight to BuiltInCategory, and
				// DeleteNotExistTreeStrut later compares the live element against this stored
				// value.
				RsBuiltInCategory = (BuiltInCategory)rsElement.Category.Id.IntegerValue;
				levelId = HyElementEssential.GetLevelIntId(revitElement);
				Name = rsElement.Name;
				ElementType type = HyElementEssential.GetElementType(RevitElement);
				if (type != null) elementTypeId = type.Id.IntegerValue;
			}
			else
			{
				levelId = -1;
			}
			Owner = owner;
			// -1 means no template is assigned.
			modelItemId = -1;
			CharacterItems = new CharacterItemList(this);
			CalculatorItems = new CalculatorItemList(this);
		}

		/// <summary>
		/// 计算项列表
		/// </summary>
		public CalculatorItemList CalculatorItems
		{
			get { return calculatorItemList; }
			set
			{
				if (calculatorItemList == value) return;

				calculatorItemList = value;
				OnPropertyChanged("CalculatorItems");
			}
		}

		/// <summary>
		/// 类别名称
		/// </summary>
		public string CategoryName
		{
			get { return categoryName; }
			set
			{
				if (string.Equals(categoryName, value, StringComparison.Ordinal)) return;

				categoryName = value;
				OnPropertyChanged("CategoryName");
			}
		}

		public CharacterItemList CharacterItems
		{
			get { return characterItemList; }
			set
			{
				if (characterItemList == value) return;

				characterItemList = value;
				OnPropertyChanged("CharacterItems");
			}
		}

		/// <summary>
		/// 模型元素自身的Id
		/// </summary>
		public ElementId ElementId
		{
			get
			{
				// An item built without an element gets an id built from ID. For example, with ID
				// 1234 the getter returns new ElementId(1234), so this getter never returns null.
				if (elementId == null) elementId = new ElementId(ID);
				return elementId;
			}
		}

		/// <summary>
		/// 族名称
		/// </summary>
		public string FamilyName
		{
			get { return familyName; }
			set
			{
				if (string.Equals(familyName, value, StringComparison.Ordinal)) return;

				familyName = value;
				OnPropertyChanged("FamilyName");
			}
		}

		/// <summary>
		/// 标高Id
		/// </summary>
		public int LevelId
		{
			get
			{
				// Once a non-negative level is cached, it is returned without asking the model
				// again.
				if (levelId < 0 && RevitElement != null && RevitElement.IsValidObject)
				{
					levelId = HyElementEssential.GetLevelIntId(RevitElement);
				}
				return levelId;
			}
			set
			{
				if (levelId == value) return;

				levelId = value;
				OnPropertyChanged("LevelId");
			}
		}

		/// <summary>
		/// 模型项Id
		/// </summary>
		public int ModelItemId
		{
			get { return modelItemId; }
			set
			{
				if (modelItemId == value) return;

				modelItemId = value;
				OnPropertyChanged("ModelItemId");
				// Listeners are told to re-read QtyCalcModelItem, but the cached template is
				// cleared only by AfterModelItemIdChanged, so call that after changing the id.
				OnPropertyChanged("QtyCalcModelItem");
			}
		}

		/// <summary>
		/// 模型项
		/// </summary>
		public ModelTemplateItem QtyCalcModelItem
		{
			get
			{
				// A failed lookup leaves the field null, so the lookup runs again on each read
				// until a template is found.
				if (qtyCalcModelItem == null && DocumentManager.StdDocument != null)
				{
					qtyCalcModelItem = DocumentManager.StdDocument.QtyCalcModelItemList.GetItemByModelItemId(modelItemId);
				}
				return qtyCalcModelItem;
			}
		}
		/// <summary>
		/// Revit元素
		/// </summary>
		public Element RevitElement
		{
			get
			{
				Document doc = DocumentManager.RvtDocument;
				// ElementId is never null, so this fetch runs whenever no element is cached.
				if (revitElement == null && ElementId != null)
				{
					revitElement = doc.GetElement(ElementId);
				}
				return revitElement;
			}
		}

		/// <summary>
		/// BuiltInCategory
		/// </summary>
		public BuiltInCategory RsBuiltInCategory
		{
			get { return rsBuiltInCategory; }
			set
			{
				if (rsBuiltInCategory == value) return;
				rsBuiltInCategory = value;
				OnPropertyChanged("RsBuiltInCategory");
			}
		}

		/// <summary>
		/// 类型名
		/// </summary>
		public string TypeName
		{
			get { return typeName; }
			set
			{
				if (string.Equals(typeName, value, StringComparison.Ordinal)) return;

				typeName = value;
				OnPropertyChanged("TypeName");
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SummaryItem summaryItemObj;

		[XmlIgnore]
		public SummaryItem SummaryItemObj
		{
			get { return summaryItemObj; }
			set
			{
				if (summaryItemObj == value) return;
				summaryItemObj = value;
				OnPropertyChanged("SummaryItemObj");
			}
		}

		public object GetCalculatorItemList()
		{
			return CalculatorItems;
		}

		public object GetCharacterItemList()
		{
			return characterItemList;
		}

		/// <summary>
		/// 获取模型唯一ID（Revit生成）
		/// </summary>
		/// <returns></returns>
		public string GetElementUId()
		{
			string uid = string.Empty;
			// Reads the cached field, so the result is an empty string until the element has been
			// loaded.
			if (revitElement != null)
			{
				uid = revitElement.UniqueId;
			}
			return uid;
		}

		public virtual string GetExtendNameExpr()
		{
			string extendExpr = null;
			if (QtyCalcModelItem != null)
			{
				extendExpr = QtyCalcModelItem.ExtendNameExpr;
			}
			return extendExpr;
		}

		public virtual string GetModelItemCategory()
		{
			string modelItemCategory = string.Empty;
			if (QtyCalcModelItem != null)
			{
				modelItemCategory = QtyCalcModelItem.ModelCategory;
			}
			return modelItemCategory;
		}

		/// <summary>
		/// 从项目树中删除不存在的构件节点
		/// </summary>
		/// <returns></returns>
		public bool DeleteNotExistTreeStrut()
		{
			// The item counts as gone when the element is missing, is invalid, has no category, or
			// reports a category other than RsBuiltInCategory. Any exception during the check is
			// also treated as gone.
			bool deleteNotExist;
			try
			{
				Document doc = DocumentManager.RvtDocument;
				Element element = doc.GetElement(ElementId);
				int? catId = element?.Category?.Id?.IntegerValue;
				bool isCatMatched = catId != null && catId == (int)RsBuiltInCategory;

				deleteNotExist = (element == null || !element.IsValidObject) || !isCatMatched;
			}
			catch (Exception)
			{
				deleteNotExist = true;
			}

			if (deleteNotExist)
			{
				// An owner of any other type is left unchanged, but true is still returned.
				if (Owner is ElementList)
				{
					(Owner as ElementList).Remove(this);
				}
			}
			return deleteNotExist;
		}

		/// <summary>
		/// The search runs over type parameters, then instance parameters, then the analytical
		/// model's parameters, and the first hit wins. Within one set, each parameter is tested
		/// exactly and then by substring before moving on. With fuzzy matching, name "Width" and
		/// type parameters ordered "Rough Width" then "Width", the result is "Rough Width".
		/// </summary>
		public Parameter GetRevitParamByName(string name, bool isFuzzyMatching = false)
		{
			Parameter param = null;

			// Only the cached element is checked here, not RevitElement, so an item built with a
			// null element resolves no parameters until RevitElement has been read once.
			if (revitElement == null || !revitElement.IsValidObject)
			{
				return null;
			}

			try
			{
				ElementType type = HyElementEssential.GetElementType(revitElement);
				if (type != null && type.Parameters != null)
				{
					ParameterSet paramSet = type.Parameters;
					foreach (Parameter curParam in paramSet)
					{
						if (curParam == null) continue;
						if (curParam.Definition.Name == name)
						{
							param = curParam;
							break;
						}
						if (isFuzzyMatching && curParam.Definition.Name.Contains(name))
						{
							param = curParam;
							break;
						}
					}
				}

				if (param == null)
				{
					foreach (Parameter curParam in revitElement.Parameters)
					{
						if (curParam == null) continue;
						if (curParam.Definition.Name == name)
						{
							param = curParam;
							break;
						}

						if (isFuzzyMatching && curParam.Definition.Name.Contains(name))
						{
							param = curParam;
							break;
						}
					}
				}

				if (param == null)
				{
					AnalyticalModel astmodel = revitElement.GetAnalyticalModel();
					if (astmodel != null)
					{
						foreach (Parameter curParam in astmodel.Parameters)
						{
							if (curParam == null) continue;
							if (curParam.Definition.Name == name)
							{
								param = curParam;
								break;
							}

							if (isFuzzyMatching && curParam.Definition.Name.Contains(name))
							{
								param = curParam;
								break;
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// The exception is rethrown unchanged, so callers see any failure from the
				// parameter API.
				throw;
			}

			return param;
		}

		public int GetModelItemID()
		{
			return modelItemId;
		}

		public virtual string GetModelItemName()
		{
			string modelItemName = string.Empty;
			if (QtyCalcModelItem != null)
			{
				modelItemName = QtyCalcModelItem.Name;
			}
			return modelItemName;
		}

		public virtual string GetModelItemSubClass()
		{
			string modelItemSubClass = string.Empty;
			if (QtyCalcModelItem != null)
			{
				modelItemSubClass = QtyCalcModelItem.ModelSubClass;
			}
			return modelItemSubClass;
		}

		/// <summary>
		/// Returns the value of the first calculator item whose name equals calcItemName
		/// (case-sensitive). The result is 0.0 for a null or empty name and when nothing matches,
		/// which looks the same as a real zero quantity.
		/// </summary>
		public double GetQtyByCalcItemName(string calcItemName)
		{
			double qty = 0.0;

			if (string.IsNullOrEmpty(calcItemName))
			{
				return qty;
			}

			foreach (CalculatorItem calcItem in CalculatorItems)
			{
				if (calcItem != null && (calcItem.Name.Equals(calcItemName)))
				{
					qty = calcItem.Value;
					break;
				}
			}
			return qty;
		}

		/// <summary>
		/// Same lookup as GetQtyByCalcItemName, but it returns the unit, or an empty string.
		/// </summary>
		public string GetUnitByCalcItemName(string calcItemName)
		{
			string unit = string.Empty;

			if (string.IsNullOrEmpty(calcItemName))
			{
				return unit;
			}
			foreach (CalculatorItem calcItem in CalculatorItems)
			{
				if (calcItem != null && (calcItem.Name.Equals(calcItemName)))
				{
					unit = calcItem.Unit;
					break;
				}
			}
			return unit;
		}

		/// <summary>
		/// Both lists must be non-null, because each is called without a check.
		/// </summary>
		public virtual void ReSetOwnerAndInterObject()
		{
			CharacterItems.ReSetOwnerAndInterObject();
			CalculatorItems.ReSetOwnerAndInterObject();
		}

		public void SetSummaryItemId(int sumID)
		{
			SummaryItemID = sumID;
		}

		private string GetFamilyName()
		{
			if (RevitElement == null) return string.Empty;

			string famName = string.Empty;

			ElementType type = HyElementEssential.GetElementType(RevitElement);
			if (type != null)
			{
				famName = HyElementEssential.GetElementFamilyName(RevitElement, type);
			}

			return famName;
		}

		/// <summary>
		/// The summary list is queried only for a non-zero id, and the lookup result is stored even
		/// when it is null. With id 0, whatever SummaryItemObj already holds is returned.
		/// </summary>
		public SummaryItem GetSummaryItemObj()
		{
			if (SummaryItemID != 0)
			{
				var root = GetRoot();
				if (root != null && root is StandardDocument)
				{
					StandardDocument stdDoc = root as StandardDocument;
					SummaryItemObj = stdDoc.SummaryList.GetSummaryItemById(SummaryItemID);
				}
			}
			return SummaryItemObj;
		}

		/// <summary>
		/// The cache is cleared first so that the next QtyCalcModelItem read fetches the template
		/// for the new id. The character list is rebuilt before the calculator list.
		/// </summary>
		public void AfterModelItemIdChanged()
		{
			qtyCalcModelItem = null;
			InitCharacterItemList();
			InitCalculatorItemList();
		}

		/// <summary>
		/// The list is cleared before the StandardDocument check, so with no standard document it
		/// ends up empty and the method returns false.
		/// </summary>
		private bool InitCalculatorItemList()
		{
			if (CalculatorItems == null) return false;

			CalculatorItems.Clear();
			StandardDocument stdDoc = DocumentManager.StdDocument;
			if (stdDoc == null) return false;

			ModelTemplateItem modelItem = stdDoc.QtyCalcModelItemList.GetItemByModelItemId(ModelItemId);
			if (modelItem != null)
			{
				foreach (KeyValuePair<int, string> pair in modelItem.CalculatorItemStrList)
				{
					// Each template pair becomes a calculator item with an initial value of 0.0.
					CalculatorItem item = new CalculatorItem(pair.Key, pair.Value, 0.0);

					string expr = string.Empty;
					string groupName = string.Empty;
					string unit = string.Empty;

					// The first DataControl row with the same CalculatorItemId supplies the
					// expression, group name and unit. With no row, all three stay empty.
					List<xORM.CalculatorItem> subCalItem = DataControl.CalculatorItems.Where(ci => ci.CalculatorItemId.Equals(item.CalculatorItemId)).ToList();
					if (subCalItem.Any())
					{
						// "NONE" counts as no expression and is stored as an empty string.
						if (!string.IsNullOrEmpty(subCalItem.First().Expr) && !subCalItem.First().Expr.Equals("NONE"))
						{
							expr = subCalItem.First().Expr;
						}
						// The group name is kept only when it is non-empty and the row's Expr is
						// not "NONE".
						if (!string.IsNullOrEmpty(subCalItem.First().GroupName) && !string.Equals(subCalItem.First().Expr, "NONE"))
						{
							groupName = subCalItem.First().GroupName;
						}
						unit = subCalItem.FirstOrDefault()?.Unit ?? string.Empty;
					}

					item.Expr = expr;
					item.GroupName = groupName;
					item.Unit = unit;

					CalculatorItems.Add(item);
				}
			}

			// Returns true when at least one item was added.
			return CalculatorItems.Count > 0;
		}

		private bool InitCharacterItemList()
		{
			if (CharacterItems == null) return false;

			CharacterItems.Clear();
			StandardDocument stdDoc = DocumentManager.StdDocument;
			if (stdDoc == null) return false;

			ModelTemplateItem modelItem = stdDoc.QtyCalcModelItemList.GetItemByModelItemId(ModelItemId);
			if (modelItem != null)
			{
				// Each template character item goes through AddCharacterItem, so visible items get
				// their expression mapped against this element.
				foreach (CharacterItem srcCharacterItem in modelItem.CharactorItemStrList)
				{
					AddCharacterItem(srcCharacterItem);
				}
			}

			return CharacterItems.Count > 0;
		}

		/// <summary>
		/// Returns -1 for null input, and otherwise returns whatever CharacterItems.Add returns.
		/// Hidden items keep the expression cloned from the source. Visible items take theirs from
		/// the Charactoritem row with the same id, and they get an empty expression when no row or
		/// no mapped parameter exists.
		/// </summary>
		public int AddCharacterItem(CharacterItem srcCharacterItem)
		{
			if (srcCharacterItem == null) return -1;

			CharacterItem characterItem = new CharacterItem();
			characterItem.Clone(srcCharacterItem);
			if (srcCharacterItem.Visible)
			{
				Charactoritem charactoritem = DataControl.AreaContext.Charactoritems.FirstOrDefault(chi => chi.CharactorItemId == srcCharacterItem.CharacterItemId);
				characterItem.Expr = GetCharacterExprFromMappingNames(charactoritem?.RvtParamName);
			}

			// The owner is set to the list before the item is added.
			characterItem.SetOwner(CharacterItems);
			return CharacterItems.Add(characterItem);
		}

		/// <summary>
		/// rvtParamNames is a comma-separated list of candidates tried in order, using exact
		/// matching only, and the first one that resolves on the element wins. The pieces are not
		/// trimmed, so "Width, Height" tries "Width" and then " Height" with its leading space. The
		/// result is the found parameter's definition name, or an empty string when nothing
		/// resolves or the element is not cached.
		/// </summary>
		public string GetCharacterExprFromMappingNames(string rvtParamNames)
		{
			string charExpr = string.Empty;
			if (string.IsNullOrEmpty(rvtParamNames))
			{
				return charExpr;
			}

			string[] rvtParamNameArr = rvtParamNames.Split(',');
			foreach (string rvtParamName in rvtParamNameArr)
			{
				Parameter param = GetRevitParamByName(rvtParamName);
				if (param != null)
				{
					charExpr = param.Definition.Name;
					break;
				}
			}

			return charExpr;
		}
	}
}

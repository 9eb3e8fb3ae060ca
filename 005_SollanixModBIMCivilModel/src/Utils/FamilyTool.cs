/*
 * Loads, finds, duplicates and activates Revit families and types, and edits the core layers of
 * host types' compound structures. Family files come from the template directory given by
 * FamilyVisitor, with one subfolder per Revit version. Most loaders work the same way: check
 * whether the family or type already exists, upgrade the source file to the running version, copy
 * it to a temporary path whose file name becomes the loaded family's name, load it, then delete
 * the copy. Loadable .rfa files go through Document.LoadFamily. Project .rvt files are opened, and
 * chosen ElementTypes are copied across with ElementTransformUtils.CopyElements. Many methods take
 * a flag saying whether to open their own Transaction; when it is false, the caller must already
 * hold one on the target document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit;

using System.IO;
using Autodesk.Revit.UI;
using System.Runtime.CompilerServices;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public static class FamilyTool
    {
        /// <summary>
        /// ModBIM族文件的安装位置
        /// </summary>
        public static string ModBimInstallLocation => FamilyVisitor.GetTemplateFamilyDirectory();

        /// <summary>
        /// Returns a type in targetDocument from a copy of template family Name whose nested
        /// instances are rotated by angle (radians) about the vertical axis through the origin, and
        /// reuses that copy on later calls with the same angle. Returns null for angles near zero
        /// or a full turn, and whatever familySymbol holds (possibly null) if any step after the
        /// copy throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public static FamilySymbol CreateRotateFamily(Document targetDocument, string Name, string CategoryName, double angle)
        {
            // 0.0174532925199433 is π/180 (one degree in radians) and 6.28318530717959 is 2π, so
            // angles within a degree of 0 or of a full turn produce no rotated copy and return
            // null.
            if (Math.Abs(angle) < 0.0174532925199433 || Math.Abs(angle - 6.28318530717959) < 0.0174532925199433)
            {
                return null;
            }
            // Worked example: angle π/2 gives num 90 and text Name + "-90.00度"; angle -π/4 gives
            // Name + "--45.00度". Angles equal to two decimals of a degree share one family.
            double num = angle * 180.0 / Math.PI;
            string text = Name + "-" + num.ToString("0.00") + "度";
            // Looks for family text holding a type also named text, which is the state a previous
            // call leaves after its rename; false means nothing is duplicated when it is absent.
            FamilySymbol familySymbol = FindFamilySymbol(targetDocument, CategoryName, text, text, false);
            if (familySymbol != null)
            {
                return familySymbol;
            }
            // text2 is the template in the current-version folder and text3 its sibling named
            // after the rotated name; LoadFamily names a family after its file, so loading text3
            // yields a family called text.
            string path = FamilyVisitor.GetTemplateFamilyDirectory();
            string currentRevitVersion = FamilyVisitor.CurrentRevitVersion;
            string text2 = Path.Combine(path, currentRevitVersion, Name + ".rfa");
            string text3 = Path.Combine(path, currentRevitVersion, text + ".rfa");
            // File.Copy below is called without overwrite and throws if the target exists, so a
            // leftover copy is removed first.
            if (File.Exists(text3))
            {
                File.Delete(text3);
            }
            // Upgrading the template before copying means the copy is already in the running
            // version's format; the returned message is ignored.
            FamilyTool.UpgradeFileIfNeed(targetDocument.Application, text2);

            try
            {
                File.Copy(text2, text3);
                using (Document document = targetDocument.Application.OpenDocumentFile(text3))
                {
                    // Ids of every FamilyInstance nested in the family document are gathered first
                    // so that all of them turn together in one RotateElements call.
                    List<ElementId> list = (from item in new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).ToList<Element>()
                                            select item.Id).ToList<ElementId>();
                    HMTransaction.ProcessSilently(document, "族旋转转换", delegate
                    {
                        ElementTransformUtils.RotateElements(document, list, Line.CreateUnbound(XYZ.Zero, XYZ.BasisZ), angle);
                    });
                    // Loads the rotated family into targetDocument, then closes the family
                    // document with false so its in-memory edits are discarded; the file on disk
                    // is deleted at the end anyway.
                    document.LoadFamily(targetDocument, new MyFamilyLoadOptions());
                    document.Close(false);
                }
                // The freshly loaded family is named text, and its type is looked up under the
                // template's name Name; renaming it to text lets the first lookup at the top of
                // this method hit on the next call.
                familySymbol = FindFamilySymbol(targetDocument, CategoryName, text, Name, false);
                HMTransaction.ProcessSilently(targetDocument, "名称修改", delegate
                {
                    familySymbol.Name = text;
                });
            }
            catch (Exception)
            {
            }
            // The temporary copy is removed whether loading succeeded or an exception was
            // swallowed.
            File.Delete(text3);
            return familySymbol;
        }

        /// <summary>
        /// Returns the first Family whose name equals sourceFamilyName exactly (ordinal,
        /// case-sensitive); when strCategory is non-empty, the family's category name must equal it
        /// as well. Returns null when nothing matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Family FindFamily(Document document, string strCategory, string sourceFamilyName)
        {
            Family result = null;
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfClass(typeof(Family));
            using (IEnumerator<Element> enumerator = filteredElementCollector.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Family family = (Family)enumerator.Current;
                    // Only string.Empty switches off the category test; a null strCategory still
                    // goes through the category comparison.
                    if (strCategory != string.Empty)
                    {
                        if (strCategory != family.FamilyCategory.Name)
                        {
                            continue;
                        }
                        if (family.Name != sourceFamilyName)
                        {
                            continue;
                        }
                    }
                    else if (family.Name != sourceFamilyName)
                    {
                        continue;
                    }
                    result = family;
                    break;
                }
            }
            return result;
        }


        /// <summary>
        /// Finds a type by name, ignoring case, among the types of the family FindFamily locates,
        /// and optionally creates it by duplication when absent. Returns null when the family is
        /// absent or has no types, or when the name is not found and bNotFindCreate is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FamilySymbol FindFamilySymbol(Document document, string strCategory, string sourceFamilyName, string findSymbolName, bool bNotFindCreate = false)
        {
            List<FamilySymbol> familySymbols = GetFamilySymbols(document, strCategory, sourceFamilyName);
            if (familySymbols == null || familySymbols.Count < 1)
            {
                return null;
            }
            foreach (FamilySymbol familySymbol in familySymbols)
            {
                // Case is folded with ToLower under the current culture, so "Type A" matches "type
                // a".
                if (familySymbol.Name.ToLower() == findSymbolName.ToLower())
                {
                    return familySymbol;
                }
            }
            if (!bNotFindCreate)
            {
                return null;
            }
            // Creation path: duplicates the first type that has a category and whose family name
            // equals sourceFamilyName ignoring case. Duplicate edits the document, so an open
            // transaction must come from the caller; this method starts none.
            using (List<FamilySymbol>.Enumerator enumerator = familySymbols.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    FamilySymbol familySymbol = enumerator.Current;
                    if (familySymbol.Category != null && familySymbol.Family.Name.ToLower().Equals(sourceFamilyName.ToLower()))
                    {
                        int num = 0;
                        string text = findSymbolName;
                        // Any exception from Duplicate, such as a name already in use, triggers a
                        // retry with a numeric suffix: findSymbolName, then findSymbolName1,
                        // findSymbolName2 … up to findSymbolName1000. The 1001st failure pushes
                        // num to 1001 and ends the loop.
                        while (true)
                        {
                            try
                            {
                                FamilySymbol familySymbol2 = familySymbol.Duplicate(text) as FamilySymbol;
                                familySymbol2.Activate();
                                return familySymbol2;
                            }
                            catch (Exception)
                            {
                                num++;
                                if (num > 1000)
                                {
                                    break;
                                }
                                text = findSymbolName + num.ToString();
                            }
                        }
                        // Only the first qualifying source type is ever tried; when all its
                        // attempts fail the method returns null without trying other types.
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first ElementType of any class whose Name equals familyName with whitespace
        /// trimmed from the argument only, compared ordinally and case-sensitively. FamilySymbol
        /// derives from ElementType, so loadable family types can match too. Returns null when none
        /// does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ElementType FindSystemFamily(Document document, string familyName)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfClass(typeof(ElementType));
            foreach (ElementType elementType in filteredElementCollector)
            {
                if (elementType.Name.Equals(familyName.Trim()))
                {
                    return elementType;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the material ids of the core layers, from the first core index to the last
        /// inclusive, in layer order. Example: layers [finish, core A, core B, finish] with core
        /// indices 1..2 give [material of A, material of B]. Returns an empty list for a null host,
        /// a host without a compound structure, or any exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ElementId> GetCoreMaterial(HostObjAttributes HostElement)
        {
            if (HostElement != null)
            {
                try
                {
                    CompoundStructure compoundStructure = HostElement.GetCompoundStructure();
                    if (compoundStructure != null)
                    {
                        int firstCoreLayerIndex = compoundStructure.GetFirstCoreLayerIndex();
                        int lastCoreLayerIndex = compoundStructure.GetLastCoreLayerIndex();
                        List<ElementId> list = new List<ElementId>();
                        for (int i = firstCoreLayerIndex; i <= lastCoreLayerIndex; i++)
                        {
                            list.Add(compoundStructure.GetMaterialId(i));
                        }
                        return list;
                    }
                    return new List<ElementId>();
                }
                catch (Exception)
                {
                    return new List<ElementId>();
                }
            }
            return new List<ElementId>();
        }


        /// <summary>
        /// Sums the widths of the core layers in Revit internal units (feet); core layers of 0.3
        /// and 0.2 give 0.5. Returns 0 for a null host or no compound structure. If an exception
        /// occurs mid-loop, it returns the partial sum reached so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetCoreWidth(this HostObjAttributes HostEmement)
        {
            double num = 0.0;
            if (HostEmement != null)
            {
                try
                {
                    CompoundStructure compoundStructure = HostEmement.GetCompoundStructure();
                    if (compoundStructure != null)
                    {
                        int firstCoreLayerIndex = compoundStructure.GetFirstCoreLayerIndex();
                        int lastCoreLayerIndex = compoundStructure.GetLastCoreLayerIndex();
                        for (int i = firstCoreLayerIndex; i <= lastCoreLayerIndex; i++)
                        {
                            num += compoundStructure.GetLayerWidth(i);
                        }
                        return num;
                    }
                    return 0.0;
                }
                catch (Exception)
                {
                    return num;
                }
            }
            return num;
        }

        /// <summary>
        /// Appends door and window template names to the two lists without clearing them, taken
        /// from every file in the default-version folder whatever its extension. A null list makes
        /// the method do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetDefaultDoorWinFamilyNames(ref List<string> doorNameList, ref List<string> winNameList)
        {
            if (doorNameList == null || winNameList == null)
            {
                return;
            }
            string path = FamilyVisitor.GetTemplateFamilyDirectory();
            string defaultRevitVersion = FamilyVisitor.DefaultRevitVersion;
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(defaultRevitVersion))
            {
                string[] files = Directory.GetFiles(Path.Combine(path, defaultRevitVersion));
                if (files.Length == 0)
                {
                    return;
                }
                foreach (string path2 in files)
                {
                    string text = Path.GetFileNameWithoutExtension(path2);
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Every "-M_" in the name is removed, so a file "A门-M_B.rfa" contributes
                        // "A门B".
                        text = text.Replace("-M_", string.Empty);
                        if (!string.IsNullOrEmpty(text))
                        {
                            // A name containing 门 (door) goes to the door list; otherwise one
                            // containing 窗 (window) goes to the window list. A name holding both
                            // goes to doors only, and a name holding neither is skipped.
                            if (text.IndexOf("门") >= 0)
                            {
                                doorNameList.Add(text);
                            }
                            else if (text.IndexOf("窗") >= 0)
                            {
                                winNameList.Add(text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In a project document, returns the first Family whose name contains familyName as a
        /// case-sensitive substring. In a family document, returns the document's OwnerFamily
        /// whatever familyName is. Errors while collecting yield null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Family GetFamily(this Document document, string familyName)
        {
            Family family = null;
            if (!document.IsFamilyDocument)
            {
                try
                {
                    FilteredElementCollector source = new FilteredElementCollector(document);
                    List<Family> list = (from Family item in source.OfClass(typeof(Family))
                                         select item).ToList<Family>();
                    if (list.Count > 0)
                    {
                        // Substring matching means the first family in collector order wins among
                        // several candidates; an empty familyName matches the first family,
                        // because IndexOf("") is 0.
                        family = list.FirstOrDefault((Family item) => item.Name.IndexOf(familyName) >= 0);
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                family = document.OwnerFamily;
            }
            return family;
        }

        /// <summary>
        /// Returns the type named findSymbolName (ignoring case) of the family FindFamily locates,
        /// or creates it by duplicating the family's first valid type and activating it. When
        /// bAlreadyInTransition is false, the duplicate is made in its own "复制族" transaction,
        /// rolled back on failure. Returns null when the family or its types are absent or
        /// Duplicate throws; unlike FindFamilySymbol, it makes no retry with a suffix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FamilySymbol GetFamilySymbol(Document document, string strCategory, string sourceFamilyName, string findSymbolName, bool bAlreadyInTransition = false)
        {
            Family family = FamilyTool.FindFamily(document, strCategory, sourceFamilyName);
            if (family == null)
            {
                return null;
            }
            FamilySymbol familySymbol = null;
            ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
            if (familySymbolIds == null)
            {
                return null;
            }
            foreach (ElementId id in familySymbolIds)
            {
                FamilySymbol familySymbol2 = document.GetElement(id) as FamilySymbol;
                if (familySymbol2 != null)
                {
                    // The first non-null type, in the id set's iteration order, is kept as the
                    // duplication source while the loop keeps looking for an exact name match.
                    if (familySymbol == null)
                    {
                        familySymbol = familySymbol2;
                    }
                    if (familySymbol2.Name.ToLower() == findSymbolName.ToLower())
                    {
                        return familySymbol2;
                    }
                }
            }
            if (familySymbol == null)
            {
                return null;
            }
            FamilySymbol familySymbol3 = null;
            if (!bAlreadyInTransition)
            {
                Transaction transaction = new Transaction(document);
                transaction.Start("复制族");
                try
                {
                    familySymbol3 = (familySymbol.Duplicate(findSymbolName) as FamilySymbol);
                    transaction.Commit();
                }
                catch (Exception)
                {
                    transaction.RollBack();
                    return null;
                }
            }
            else
            {
                try
                {
                    familySymbol3 = (familySymbol.Duplicate(findSymbolName) as FamilySymbol);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            // Activate lets the new type be placed; it is called in both branches before the type
            // is returned.
            familySymbol3.Activate();
            return familySymbol3;
        }

        /// <summary>
        /// Collects every type of the family FindFamily locates; the result is never null and is
        /// empty when no family matches or its id set is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<FamilySymbol> GetFamilySymbols(Document document, string strCategory, string sourceFamilyName)
        {
            Family family = FamilyTool.FindFamily(document, strCategory, sourceFamilyName);
            List<FamilySymbol> result = new List<FamilySymbol>();
            if (family != null)
            {
                ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
                if (familySymbolIds == null)
                {
                    return result;
                }
                foreach (ElementId id in familySymbolIds)
                {
                    FamilySymbol familySymbol = document.GetElement(id) as FamilySymbol;
                    if (familySymbol != null)
                    {
                        result.Add(familySymbol);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True if any Family's name equals familyName with whitespace trimmed from the argument,
        /// compared ordinally and case-sensitively; categories are ignored. The loaders use it to
        /// skip .rfa files whose family is already present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isCommonFamilyExists(Document document, string familyName)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfClass(typeof(Family));
            foreach (Element element in filteredElementCollector)
            {
                Family family = (Family)element;
                if (family.Name.Equals(familyName.Trim()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test over every ElementType, so it is also true for a type of a loadable family, or
        /// for any other type, that bears the name. It compares type names, not family names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isSystemFamilyExists(Document document, string familyName)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfClass(typeof(ElementType));
            foreach (Element element in filteredElementCollector)
            {
                ElementType elementType = (ElementType)element;
                if (elementType.Name.Equals(familyName.Trim()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When the family already exists, it defers to GetFamilySymbol with bAlreadyInTransition
        /// true, which may duplicate a type and so needs the caller's open transaction. Otherwise
        /// it loads strFilePath, renames its first type to symbolName and activates it. Returns
        /// null for a missing file, a failed load or any exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FamilySymbol LoadFamilyAndRenameAndActivate(Document document, string strCategory, string familyName, string symbolName, string strFilePath)
        {
            FamilySymbol result;
            try
            {
                if (FamilyTool.FindFamily(document, strCategory, familyName) != null)
                {
                    result = FamilyTool.GetFamilySymbol(document, strCategory, familyName, symbolName, true);
                }
                else if (!File.Exists(strFilePath))
                {
                    result = null;
                }
                else
                {
                    Family family;
                    if (document.LoadFamily(strFilePath, new MyFamilyLoadOptions(), out family))
                    {
                        FamilySymbol familySymbol = null;
                        // Only the first type in the id set's order is renamed and activated;
                        // other types of the loaded family are left as loaded.
                        foreach (ElementId id in family.GetFamilySymbolIds())
                        {
                            FamilySymbol familySymbol2 = document.GetElement(id) as FamilySymbol;
                            if (familySymbol2 != null)
                            {
                                familySymbol = familySymbol2;
                                break;
                            }
                        }
                        if (familySymbol != null)
                        {
                            familySymbol.Name = symbolName;
                            familySymbol.Activate();
                        }
                        result = familySymbol;
                    }
                    else
                    {
                        result = null;
                    }
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Loads an external .rfa or .rvt, with familyName set to the name it is checked or loaded
        /// under. With ReName false, an existing family (.rfa) or type (.rvt) under the file name
        /// returns true without loading. With ReName true, it picks the first unused name among
        /// base, base_1 … base_100; for example, with "Wall" and "Wall_1" taken, it gives "Wall_2".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadFamilyFromFamilyName(Document curDocument, string fileFullPath, bool bNeedStartTransition, bool ReName, out string familyName)
        {
            familyName = Path.GetFileNameWithoutExtension(fileFullPath);
            if (!fileFullPath.EndsWith(".rvt"))
            {
                if (fileFullPath.EndsWith(".rfa"))
                {
                    if (ReName)
                    {
                        // After base_100 is tried, num reaches 101 and the loop stops, so
                        // familyName can end as base_100 even when that name is taken.
                        int num = 1;
                        string text = familyName;
                        while (FamilyTool.isCommonFamilyExists(curDocument, text))
                        {
                            int num2 = num++;
                            text = familyName + "_" + num2.ToString();
                            if (num > 100)
                            {
                                break;
                            }
                        }
                        familyName = text;
                    }
                    else if (FamilyTool.isCommonFamilyExists(curDocument, familyName))
                    {
                        return true;
                    }
                }
            }
            else if (ReName)
            {
                int num3 = 1;
                string text2 = familyName;
                while (FamilyTool.isSystemFamilyExists(curDocument, text2))
                {
                    int num4 = num3++;
                    text2 = familyName + "_" + num4.ToString();
                    if (num3 > 100)
                    {
                        break;
                    }
                }
                familyName = text2;
            }
            else if (FamilyTool.isSystemFamilyExists(curDocument, familyName))
            {
                return true;
            }
            // The file is copied into the template root under the chosen name because a loaded
            // .rfa family takes its file's name. For .rvt, LoadSystemFamily gets null names, so it
            // looks for an ElementType named after the copy. Any other extension loads nothing and
            // returns false after the copy is deleted.
            string text3 = Path.Combine(FamilyVisitor.GetTemplateFamilyDirectory(), familyName + Path.GetExtension(fileFullPath));
            try
            {
                // Overwrite is true, so a file of the same name already in the template root is
                // replaced and then deleted with the copy.
                File.Copy(fileFullPath, text3, true);
                if (File.Exists(text3))
                {
                    bool result = false;
                    if (fileFullPath.EndsWith(".rvt"))
                    {
                        result = FamilyTool.LoadSystemFamily(curDocument, text3, null, bNeedStartTransition);
                    }
                    else if (fileFullPath.EndsWith(".rfa"))
                    {
                        result = FamilyTool.LoadCommonFamily(curDocument, text3, bNeedStartTransition);
                    }
                    File.Delete(text3);
                    return result;
                }
            }
            catch (Exception)
            {
                if (File.Exists(text3))
                {
                    File.Delete(text3);
                }
            }
            return false;
        }

        /// <summary>
        /// Loads template file TemplateName (with extension) from the template directory / current
        /// version / subDir. For .rvt, strNeedFamilyNames lists the type names wanted, defaulting
        /// to the file name. Names already present are removed from the caller's list in place, and
        /// if all were present it returns true without opening anything. For .rfa, it returns true
        /// when a family named after the file exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadFamilyFromFamilyName(Document curDocument, string TemplateName, bool bNeedStartTransition = true, string subDir = "", List<string> strNeedFamilyNames = null)
        {
            string text = Path.GetFileNameWithoutExtension(TemplateName);
            if (TemplateName.EndsWith(".rvt"))
            {
                if (strNeedFamilyNames == null)
                {
                    strNeedFamilyNames = new List<string>
                    {
                        text
                    };
                }
                bool flag = true;
                for (int i = strNeedFamilyNames.Count - 1; i >= 0; i--)
                {
                    if (FamilyTool.isSystemFamilyExists(curDocument, strNeedFamilyNames[i]))
                    {
                        strNeedFamilyNames.RemoveAt(i);
                    }
                    else
                    {
                        flag = false;
                    }
                }
                if (flag)
                {
                    return true;
                }
            }
            else if (TemplateName.EndsWith(".rfa") && FamilyTool.isCommonFamilyExists(curDocument, text))
            {
                return true;
            }
            // The source is upgraded in place, then copied to the template root, and that copy is
            // what gets loaded; the copy is deleted afterwards.
            string path = FamilyVisitor.GetTemplateFamilyDirectory();
            string currentRevitVersion = FamilyVisitor.CurrentRevitVersion;
            string text2 = Path.Combine(path, currentRevitVersion, subDir, TemplateName);
            FamilyTool.UpgradeFileIfNeed(curDocument.Application, text2);
            string text3 = Path.Combine(path, TemplateName);
            try
            {
                File.Copy(text2, text3, true);
                if (File.Exists(text3))
                {
                    bool result = false;
                    if (TemplateName.EndsWith(".rvt"))
                    {
                        // Only the names not yet present reach LoadSystemFamily, which checks them
                        // again against the document before opening the file.
                        result = FamilyTool.LoadSystemFamily(curDocument, text3, strNeedFamilyNames, bNeedStartTransition);
                    }
                    else if (TemplateName.EndsWith(".rfa"))
                    {
                        result = FamilyTool.LoadCommonFamily(curDocument, text3, bNeedStartTransition);
                    }
                    File.Delete(text3);
                    return result;
                }
            }
            catch (Exception)
            {
                if (File.Exists(text3))
                {
                    File.Delete(text3);
                }
            }
            return false;
        }

        /// <summary>
        /// Same flow as the template overload, but for .rvt the existence check looks for any
        /// ElementType named after the file. Loading then copies only elements of class T (for
        /// example WallType) whose name equals the file name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadFamilyFromFamilyName<T>(Document curDocument, string familyFileName, bool bNeedStartTransition = true, string subDir = "") where T : Element
        {
            string text = Path.GetFileNameWithoutExtension(familyFileName);
            if (familyFileName.EndsWith(".rvt"))
            {
                if (FamilyTool.isSystemFamilyExists(curDocument, text))
                {
                    return true;
                }
            }
            else if (familyFileName.EndsWith(".rfa") && FamilyTool.isCommonFamilyExists(curDocument, text))
            {
                return true;
            }
            string path = FamilyVisitor.GetTemplateFamilyDirectory();
            string currentRevitVersion = FamilyVisitor.CurrentRevitVersion;
            string text2 = Path.Combine(path, currentRevitVersion, subDir, familyFileName);
            FamilyTool.UpgradeFileIfNeed(curDocument.Application, text2);
            string text3 = Path.Combine(path, familyFileName);
            try
            {
                File.Copy(text2, text3, true);
                if (File.Exists(text3))
                {
                    bool result = false;
                    if (familyFileName.EndsWith(".rvt"))
                    {
                        result = FamilyTool.LoadSystemFamily<T>(curDocument, text3, bNeedStartTransition);
                    }
                    else if (familyFileName.EndsWith(".rfa"))
                    {
                        result = FamilyTool.LoadCommonFamily(curDocument, text3, bNeedStartTransition);
                    }
                    File.Delete(text3);
                    return result;
                }
            }
            catch (Exception)
            {
                if (File.Exists(text3))
                {
                    File.Delete(text3);
                }
            }
            return false;
        }

        /// <summary>
        /// Opens pathName and copies into curDocument every ElementType whose name is in
        /// strNeedFamilyNames, defaulting to the file name. Returns true when every name already
        /// existed (the file is not opened) or when at least one match was copied. Returns false
        /// when the file opens as null, nothing matches, or anything throws inside. Names already
        /// present are removed from the list in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadSystemFamily(Document curDocument, string pathName, List<string> strNeedFamilyNames, bool bNeedStartTransition = true)
        {
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(pathName);
            if (strNeedFamilyNames == null)
            {
                strNeedFamilyNames = new List<string>
                {
                    fileNameWithoutExtension
                };
            }
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(curDocument);
            List<Element> curDocFamilySymbols = new List<Element>();
            curDocFamilySymbols.AddRange(from Element item in filteredElementCollector.OfClass(typeof(ElementType))
                                         select item);
            bool flag = true;
            for (int i = strNeedFamilyNames.Count - 1; i >= 0; i--)
            {
                string item = strNeedFamilyNames[i];
                // Each needed name is compared ordinally against the cached list of all
                // ElementTypes in curDocument.
                if (curDocFamilySymbols.FindIndex((Element elem) => elem.Name.Equals(item)) != -1)
                {
                    strNeedFamilyNames.RemoveAt(i);
                }
                else
                {
                    flag = false;
                }
            }
            if (flag)
            {
                return true;
            }
            Document document;
            // Once the source document is open, every path through the try below closes it without
            // saving.
            if ((document = curDocument.Application.OpenDocumentFile(pathName)) == null)
            {
                return false;
            }
            bool result;
            try
            {
                IList<ElementId> list = new List<ElementId>();
                FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document);
                filteredElementCollector2.OfClass(typeof(ElementType));
                bool flag2 = true;
                // With bNeedStartTransition false, CopyElements runs inside the caller's
                // transaction; otherwise it runs in its own "载入系统族类型" transaction, committed even
                // when nothing matched.
                if (!bNeedStartTransition)
                {
                    foreach (Element element in filteredElementCollector2)
                    {
                        ElementType elementType = (ElementType)element;
                        // Matching is by name only, across every ElementType class, so a name
                        // shared by types of two classes copies both.
                        if (strNeedFamilyNames.Contains(elementType.Name))
                        {
                            list.Add(elementType.Id);
                        }
                    }
                    if (list.Count == 0)
                    {
                        flag2 = false;
                    }
                    else
                    {
                        CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
                        // MyIDuplicateTypeNamesHandler decides what happens when a copied type's
                        // name clashes with one in curDocument; the null transform copies without
                        // moving.
                        copyPasteOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                        ElementTransformUtils.CopyElements(document, list, curDocument, null, copyPasteOptions);
                    }
                }
                else
                {
                    using (Transaction transaction = new Transaction(curDocument))
                    {
                        transaction.Start("载入系统族类型");
                        foreach (Element element2 in filteredElementCollector2)
                        {
                            ElementType elementType2 = (ElementType)element2;
                            if (strNeedFamilyNames.Contains(elementType2.Name))
                            {
                                list.Add(elementType2.Id);
                            }
                        }
                        if (list.Count == 0)
                        {
                            flag2 = false;
                        }
                        else
                        {
                            CopyPasteOptions copyPasteOptions2 = new CopyPasteOptions();
                            copyPasteOptions2.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                            ElementTransformUtils.CopyElements(document, list, curDocument, null, copyPasteOptions2);
                        }
                        transaction.Commit();
                    }
                }
                document.Close(false);
                result = flag2;
            }
            catch (Exception)
            {
                document.Close(false);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same as the list-based loader but restricted to elements of class T and matched against
        /// the file name of pathName. It returns true at once if curDocument already has a T of
        /// that name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadSystemFamily<T>(Document curDocument, string pathName, bool bNeedStartTransition = true) where T : Element
        {
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(pathName);
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(curDocument);
            filteredElementCollector.OfClass(typeof(T));
            foreach (Element existing in filteredElementCollector)
            {
                T t = (T)((object)existing);
                if (!(fileNameWithoutExtension != t.Name))
                {
                    return true;
                }
            }
            Document document;
            if ((document = curDocument.Application.OpenDocumentFile(pathName)) == null)
            {
                return false;
            }
            bool result;
            try
            {
                IList<ElementId> list = new List<ElementId>();
                FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document);
                filteredElementCollector2.OfClass(typeof(T));
                bool flag = true;
                if (!bNeedStartTransition)
                {
                    foreach (Element element in filteredElementCollector2)
                    {
                        T t2 = (T)((object)element);
                        if (!(fileNameWithoutExtension != t2.Name))
                        {
                            list.Add(t2.Id);
                        }
                    }
                    if (list.Count == 0)
                    {
                        flag = false;
                    }
                    else
                    {
                        CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
                        copyPasteOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                        ElementTransformUtils.CopyElements(document, list, curDocument, null, copyPasteOptions);
                    }
                }
                else
                {
                    using (Transaction transaction = new Transaction(curDocument))
                    {
                        transaction.Start("载入系统族类型");
                        foreach (Element element2 in filteredElementCollector2)
                        {
                            T t3 = (T)((object)element2);
                            if (!(fileNameWithoutExtension != t3.Name))
                            {
                                list.Add(t3.Id);
                            }
                        }
                        if (list.Count == 0)
                        {
                            flag = false;
                        }
                        else
                        {
                            CopyPasteOptions copyPasteOptions2 = new CopyPasteOptions();
                            copyPasteOptions2.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                            ElementTransformUtils.CopyElements(document, list, curDocument, null, copyPasteOptions2);
                        }
                        transaction.Commit();
                    }
                }
                document.Close(false);
                result = flag;
            }
            catch (Exception)
            {
                document.Close(false);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same as the previous loader but matches typeName instead of the file name, so one .rvt
        /// can supply different types of class T across calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadSystemFamily<T>(Document curDocument, string pathName, string typeName, bool bNeedStartTransition = true) where T : Element
        {
            string text = typeName;
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(curDocument);
            filteredElementCollector.OfClass(typeof(T));
            foreach (Element existing in filteredElementCollector)
            {
                T t = (T)((object)existing);
                if (!(text != t.Name))
                {
                    return true;
                }
            }
            Document document;
            if ((document = curDocument.Application.OpenDocumentFile(pathName)) == null)
            {
                return false;
            }
            bool result;
            try
            {
                IList<ElementId> list = new List<ElementId>();
                FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document);
                filteredElementCollector2.OfClass(typeof(T));
                bool flag = true;
                if (!bNeedStartTransition)
                {
                    foreach (Element element in filteredElementCollector2)
                    {
                        T t2 = (T)((object)element);
                        if (!(text != t2.Name))
                        {
                            list.Add(t2.Id);
                        }
                    }
                    if (list.Count == 0)
                    {
                        flag = false;
                    }
                    else
                    {
                        CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
                        copyPasteOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                        ElementTransformUtils.CopyElements(document, list, curDocument, null, copyPasteOptions);
                    }
                }
                else
                {
                    using (Transaction transaction = new Transaction(curDocument))
                    {
                        transaction.Start("载入系统族类型");
                        foreach (Element element2 in filteredElementCollector2)
                        {
                            T t3 = (T)((object)element2);
                            if (!(text != t3.Name))
                            {
                                list.Add(t3.Id);
                            }
                        }
                        if (list.Count == 0)
                        {
                            flag = false;
                        }
                        else
                        {
                            CopyPasteOptions copyPasteOptions2 = new CopyPasteOptions();
                            copyPasteOptions2.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                            ElementTransformUtils.CopyElements(document, list, curDocument, null, copyPasteOptions2);
                        }
                        transaction.Commit();
                    }
                }
                document.Close(false);
                result = flag;
            }
            catch (Exception)
            {
                document.Close(false);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Only .rvt files can load here. The early exit checks for an ElementType named after the
        /// file rather than typeName. Otherwise the source is upgraded, copied to the template root
        /// and searched for a T named typeName. A non-.rvt file is copied and deleted, and the
        /// method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadSystemFamilyFromFamilyName<T>(Document curDocument, string familyFileName, string typeName, bool bNeedStartTransition = true, string subDir = "") where T : Element
        {
            string text = Path.GetFileNameWithoutExtension(familyFileName);
            if (familyFileName.EndsWith(".rvt") && FamilyTool.isSystemFamilyExists(curDocument, text))
            {
                return true;
            }
            string path = FamilyVisitor.GetTemplateFamilyDirectory();
            string currentRevitVersion = FamilyVisitor.CurrentRevitVersion;
            string text2 = Path.Combine(path, currentRevitVersion, subDir, familyFileName);
            FamilyTool.UpgradeFileIfNeed(curDocument.Application, text2);
            string text3 = Path.Combine(path, familyFileName);
            try
            {
                File.Copy(text2, text3, true);
                if (File.Exists(text3))
                {
                    bool result = false;
                    if (familyFileName.EndsWith(".rvt"))
                    {
                        result = FamilyTool.LoadSystemFamily<T>(curDocument, text3, typeName, bNeedStartTransition);
                    }
                    File.Delete(text3);
                    return result;
                }
            }
            catch (Exception)
            {
                if (File.Exists(text3))
                {
                    File.Delete(text3);
                }
            }
            return false;
        }

        /// <summary>
        /// Makes sure the family templateName exists, loading it from the current-version folder
        /// and activating every type it has. LoadFamily and Activate edit the document, so an open
        /// transaction must come from the caller. Returns true when already present or loaded, and
        /// false when the source is missing, the load fails or anything throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadTemplateFamily(Document document, string strCategory, string templateName)
        {
            Family family = null;
            bool result;
            try
            {
                if (FamilyTool.FindFamily(document, strCategory, templateName) == null)
                {
                    string path = FamilyVisitor.GetTemplateFamilyDirectory();
                    string currentRevitVersion = FamilyVisitor.CurrentRevitVersion;
                    string defaultRevitVersion = FamilyVisitor.DefaultRevitVersion;
                    string text = Path.Combine(path, defaultRevitVersion, templateName + ".rfa");
                    string text2 = Path.Combine(path, currentRevitVersion, templateName + ".rfa");
                    // The default-version file must exist even when the current-version copy is
                    // already there; when that copy is absent, it is created from the
                    // default-version file and kept for later calls.
                    if (!FamilyTool.CheckFamilyFileExistCopyIfNot(text, Path.Combine(path, currentRevitVersion), templateName + ".rfa"))
                    {
                        return false;
                    }
                    // Here the current-version file itself is upgraded and loaded, with no
                    // temporary copy.
                    FamilyTool.UpgradeFileIfNeed(document.Application, text2);
                    if (!File.Exists(text2))
                    {
                        result = false;
                    }
                    else if(document.LoadFamily(text2, new MyFamilyLoadOptions(), out family))
                    {
                        foreach (ElementId id in family.GetFamilySymbolIds())
                        {
                            FamilySymbol familySymbol = document.GetElement(id) as FamilySymbol;
                            if (familySymbol != null)
                            {
                                familySymbol.Activate();
                            }
                        }
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Like LoadTemplateFamily, but it loads through a temporary copy in the template root and
        /// returns the type named templateName ignoring case, the last one if several, or null if
        /// none is. When the family already exists, it defers to GetFamilySymbol with
        /// bAlreadyInTransition true, which may duplicate a type named templateName. It has no
        /// default-version fallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FamilySymbol LoadTemplateFamilyAndActivate(Document document, string strCategory, string templateName)
        {
            FamilySymbol result;
            try
            {
                if (FamilyTool.FindFamily(document, strCategory, templateName) == null)
                {
                    string path = FamilyVisitor.GetTemplateFamilyDirectory();
                    string currentRevitVersion = FamilyVisitor.CurrentRevitVersion;
                    string text = Path.Combine(path, currentRevitVersion, templateName + ".rfa");
                    FamilyTool.UpgradeFileIfNeed(document.Application, text);
                    string text2 = Path.Combine(path, templateName + ".rfa");
                    // If the current-version file is absent, File.Copy throws and the catch below
                    // turns that into null.
                    File.Copy(text, text2, true);
                    if (!File.Exists(text2))
                    {
                        result = null;
                    }
                    else
                    {
                        Family family;
                        bool flag = document.LoadFamily(text2, new MyFamilyLoadOptions(), out family);
                        // The copy can be deleted right after LoadFamily because the family then
                        // lives in the document; the flag is checked afterwards.
                        File.Delete(text2);
                        if (flag)
                        {
                            FamilySymbol result2 = null;
                            foreach (ElementId id in family.GetFamilySymbolIds())
                            {
                                FamilySymbol familySymbol = document.GetElement(id) as FamilySymbol;
                                if (familySymbol != null)
                                {
                                    familySymbol.Activate();
                                    if (familySymbol.Name.ToLower().Equals(templateName.ToLower()))
                                    {
                                        result2 = familySymbol;
                                    }
                                }
                            }
                            result = result2;
                        }
                        else
                        {
                            result = null;
                        }
                    }
                }
                else
                {
                    result = FamilyTool.GetFamilySymbol(document, strCategory, templateName, templateName, true);
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Assigns MaterialId[k] to the k-th core layer and writes the structure back with
        /// SetCompoundStructure, which needs an open transaction. Example: core indices 2..3 with
        /// ids [m1, m2] give layer 2 m1 and layer 3 m2; extra ids are ignored. Returns false for a
        /// null host, an empty list, no structure, or any exception, including fewer ids than core
        /// layers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetCoreMaterial(HostObjAttributes HostElement, List<ElementId> MaterialId)
        {
            if (HostElement == null || MaterialId.Count < 1)
            {
                return false;
            }
            FamilyTool.GetCoreMaterial(HostElement);
            CompoundStructure compoundStructure = HostElement.GetCompoundStructure();
            if (compoundStructure == null)
            {
                return false;
            }
            int firstCoreLayerIndex = compoundStructure.GetFirstCoreLayerIndex();
            int lastCoreLayerIndex = compoundStructure.GetLastCoreLayerIndex();
            compoundStructure.GetLayerWidth(firstCoreLayerIndex);
            try
            {
                int num = 0;
                for (int i = firstCoreLayerIndex; i <= lastCoreLayerIndex; i++)
                {
                    ElementId materialId = compoundStructure.GetMaterialId(i);
                    // num is the position in MaterialId, running from 0 while i runs over the core
                    // layer indices.
                    ElementId elementId = MaterialId[num];
                    if (!materialId.Equals(elementId))
                    {
                        compoundStructure.SetMaterialId(i, elementId);
                    }
                    num++;
                }
                HostElement.SetCompoundStructure(compoundStructure);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sets the total core thickness to InputcoreThick by adding the difference to one layer:
        /// the first structural core layer other than the first core layer, or else the first core
        /// layer. Example: first core 0.3, a structural second core 0.2, target 0.6; the difference
        /// 0.1 makes the second layer 0.3. Negative input returns false, and a difference within
        /// 0.001 leaves the structure unchanged and returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetCoreWidth(HostObjAttributes HostEmement, double InputcoreThick)
        {
            if (HostEmement == null || InputcoreThick < 0.0)
            {
                return false;
            }
            double num = InputcoreThick - FamilyTool.GetCoreWidth(HostEmement);
            CompoundStructure compoundStructure = HostEmement.GetCompoundStructure();
            if (compoundStructure == null)
            {
                return false;
            }
            int num2 = compoundStructure.GetFirstCoreLayerIndex();
            IList<CompoundStructureLayer> layers = compoundStructure.GetLayers();
            // All layers are scanned; IsCoreLayer and the Structure function pick the candidate,
            // and the first core index itself is skipped so that a second structural core layer is
            // preferred.
            for (int i = 0; i < layers.Count; i++)
            {
                if (compoundStructure.IsCoreLayer(i) && layers[i].Function == MaterialFunctionAssignment.Structure && num2 != i)
                {
                    num2 = i;
                    break;
                }
            }
            if (Math.Abs(num) > 0.001)
            {
                double num3 = compoundStructure.GetLayerWidth(num2);
                try
                {
                    // A width the structure rejects throws here and the method returns false
                    // before anything is written back.
                    compoundStructure.SetLayerWidth(num2, num3 + num);
                }
                catch (Exception)
                {
                    return false;
                }
                HostEmement.SetCompoundStructure(compoundStructure);
            }
            return true;
        }

        /// <summary>
        /// Compares the build version stored in the file with the current version string. If the
        /// file's string sorts earlier, it opens and saves the file so it is rewritten in the
        /// running version, then deletes a sibling named "name.&lt;build version&gt;.ext" if
        /// present. String.CompareTo is a culture-sensitive text comparison, so "2018" sorts before
        /// "2020". Returns "文件不存在" (file does not exist) for a missing path, an exception message
        /// on failure, and otherwise an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UpgradeFileIfNeed(Autodesk.Revit.ApplicationServices.Application application, string strFilePath)
        {
            if (!File.Exists(strFilePath))
            {
                return "文件不存在";
            }
            string currentRevitVersion = FamilyVisitor.CurrentRevitVersion;
            string revitBuidVersion = StructuredStorageUtils.GetRevitBuidVersion(strFilePath);
            try
            {
                if (revitBuidVersion.CompareTo(currentRevitVersion) < 0)
                {
                    Document document = application.OpenDocumentFile(strFilePath);
                    document.Save();
                    document.Close(false);
                    string directoryName = Path.GetDirectoryName(strFilePath);
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(strFilePath);
                    string extension = Path.GetExtension(strFilePath);
                    string path = Path.Combine(directoryName, fileNameWithoutExtension + "." + revitBuidVersion + extension);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// Replaces all layers of the host type's compound structure with one layer of width
        /// coreWidth and material materialId. Null arguments and widths below 0.0001 return false,
        /// and so does any exception from SetLayers or SetCompoundStructure, which needs an open
        /// transaction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetCompoundStructure(this HostObjAttributes hostElement, double coreWidth, ElementId materialId)
        {
            if (hostElement == null || coreWidth < 0.0001 || materialId == null)
            {
                return false;
            }
            CompoundStructure compoundStructure = hostElement.GetCompoundStructure();
            if (compoundStructure == null)
            {
                return false;
            }
            try
            {
                CompoundStructureLayer item = new CompoundStructureLayer
                {
                    Width = coreWidth,
                    MaterialId = materialId
                };
                List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>
                {
                    item
                };
                compoundStructure.SetLayers(layers);
                hostElement.SetCompoundStructure(compoundStructure);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes sure dstFileDir/fileName exists, creating the directory and copying from
        /// srcFilePath when it is absent; an existing destination is never overwritten. Returns
        /// false whenever the source is missing, even if the destination exists, and also when the
        /// copy fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckFamilyFileExistCopyIfNot(string srcFilePath, string dstFileDir, string fileName)
        {
            if (!File.Exists(srcFilePath))
            {
                return false;
            }
            string text = Path.Combine(dstFileDir, fileName);
            if (File.Exists(text))
            {
                return true;
            }
            try
            {
                if (!Directory.Exists(dstFileDir))
                {
                    Directory.CreateDirectory(dstFileDir);
                }
                File.Copy(srcFilePath, text, true);
                return File.Exists(text);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Loads an .rfa unless a family named after the file already exists, in which case it
        /// returns true. With useTransaction false, it loads inside the caller's transaction.
        /// Exceptions are swallowed and leave result false; a started transaction that was not
        /// committed is rolled back when the using block disposes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool LoadCommonFamily(Document document, string familyFile, bool useTransaction = true)
        {
            if (FamilyTool.isCommonFamilyExists(document, Path.GetFileNameWithoutExtension(familyFile)))
            {
                return true;
            }
            bool result = false;
            if (!useTransaction)
            {
                try
                {
                    result = document.LoadFamily(familyFile);
                }
                catch
                {
                }
            }
            else
            {
                using (Transaction transaction = new Transaction(document))
                {
                    try
                    {
                        transaction.Start("载入族：");
                        result = document.LoadFamily(familyFile);
                        transaction.Commit();
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// In a family document, reuses the parameter paramName or adds it as a type (not instance)
        /// text parameter in the Identity Data group, then sets its value for the current family
        /// type. Both calls need an open transaction in that family document.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetIdentityParamValue(FamilyManager familyManager, string paramName, string paramValue)
        {
            FamilyParameter parameter = familyManager.get_Parameter(paramName) ?? familyManager.AddParameter(paramName, BuiltInParameterGroup.PG_IDENTITY_DATA, ParameterType.Text, false);
            familyManager.Set(parameter, paramValue);
        }
    }
}

/*
 * Finds, creates and loads Revit families and their types, and reads or changes the core layers of
 * layered host types. Most loaders follow one path. They return at once if an item of the wanted
 * name already exists. Otherwise they upgrade the template file in place when it is older than the
 * running release, copy it under the name the loaded item should take, load it (.rfa as a loadable
 * family, .rvt by copying matching types out of the opened file) and delete the copy. The template
 * root and release folder names come from FamilyVisitor and are shared by every loader. Loaders
 * with a transaction flag open their own transaction when asked; LoadTemplateFamily,
 * LoadFamilyAndRenameAndActivate and the core-layer setters open none and depend on the caller's.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// Holds only static helpers and keeps no fields, so nothing is remembered between calls; the
    /// only shared state is the template folder on disk and the documents passed in.
    /// </summary>
    public class FamilyTool
    {
        /// <summary>
        /// Returns a type of a family whose instances are rotated by angle (in radians), creating and
        /// loading that family from the template library when it is not yet in the document.
        /// Returns null for near-zero or full-turn angles and on any failure.
        /// </summary>
        public static FamilySymbol CreateRotateFamily(Document targetDocument, string Name, string CategoryName, double angle)
        {
            // Both tolerances equal one degree in radians (π/180 ≈ 0.01745). An angle within that
            // of 0 or of 2π (6.2832) counts as no rotation, so an angle of 0.01 rad returns null
            // and the caller keeps the unrotated type.
            if (Math.Abs(angle) < 1.745329251994330E-002 || Math.Abs(angle - 6.2831853071795862) < 1.745329251994330E-002)
            {
                return null;
            }

            // Degrees are used only to build the name. π/2 gives 90, formatted as "90.000" with
            // the current culture's decimal separator, so Name "Valve" gives "Valve_90.000"
            // followed by the literal suffix. Two angles that round to the same three decimals
            // share one name and therefore one family.
            double angleInDegrees = angle * 180.0 / Math.PI;
            string rotatedName = Name + "_" + angleInDegrees.ToString(".000") + "度";
            // Looks for a family named rotatedName with a type named rotatedName, which is how an earlier call
            // leaves a rotated copy, so repeated requests reuse it.
            FamilySymbol familySymbol = FamilyTool.FindFamilySymbol(targetDocument, CategoryName, rotatedName, rotatedName, false);
            // A hit here means an earlier call already loaded and renamed the rotated copy, so no
            // file is touched.
            if (familySymbol != null)
            {
                return familySymbol;
            }

            // 从模板文件夹复制族文件到临时目录，准备移动
            string familyDir = FamilyVisitor.GetTemplateFamilyDirectory();
            string familyVersion = FamilyVisitor.CurrentRevitVersion;
            string fileName = Name + ".rfa";
            // The source is Name.rfa in the current release folder. The copy goes into that same
            // folder under the rotated name, so the family loaded from it takes the rotated name.
            string sourceFilePath = Path.Combine(familyDir, familyVersion, fileName);
            string destFilePath = Path.Combine(familyDir, familyVersion, rotatedName + ".rfa");
            // A leftover copy is removed first. File.Copy without the overwrite flag throws when
            // the destination exists, which would end in the empty catch and make the call return
            // null.
            if (File.Exists(destFilePath))
                File.Delete(destFilePath);

            // Upgrading runs before copying so the copy carries the upgraded file. The returned
            // message is ignored, so a failed upgrade goes on with the file as it is.
            FamilyTool.UpgradeFileIfNeed(targetDocument.Application, sourceFilePath);
            try
            {
                File.Copy(sourceFilePath, destFilePath);
                using (var document = targetDocument.Application.OpenDocumentFile(destFilePath))
                {
                    var filteredElementCollector = new FilteredElementCollector(document);
                    // Only FamilyInstance elements, the nested instances inside the family file,
                    // are gathered. Each is rotated by angle about the vertical line through the
                    // family origin, so the content turns while the insertion point stays put.
                    filteredElementCollector.OfClass(typeof(FamilyInstance));
                    List<ElementId> list = (from e in filteredElementCollector.ToList<Element>()
                                            select e.Id).ToList<ElementId>();
                    HMTransaction.ProcessSilently(document, "Sollanix Transition", () => ElementTransformUtils.RotateElements(document, list, Line.CreateUnbound(XYZ.Zero, XYZ.BasisZ), angle));
                    // The family is loaded into the target under the file name of the copy, which
                    // is the rotated name. That is why the lookup below searches for family rotatedName.
                    document.LoadFamily(targetDocument, new MyFamilyLoadOptions());
                    // The family document is closed without saving, because the rotation only
                    // needs to reach the target through the load just made.
                    document.Close(false);
                }

                // Right after loading, the new family still carries the type name of the source
                // (Name). That type is looked up and then renamed to rotatedName, so the earlier reuse
                // lookup finds it next time.
                familySymbol = FamilyTool.FindFamilySymbol(targetDocument, CategoryName, rotatedName, Name, false);

                // 修改族名称
                HMTransaction.ProcessSilently(targetDocument, "Sollanix Transition", () => familySymbol.Name = rotatedName);
            }
            catch (Exception)
            {
            }
            // The temporary copy is deleted on success and on failure alike. If an exception was
            // swallowed before the second lookup, familySymbol is still null from the first lookup
            // and null is returned.
            File.Delete(destFilePath);
            return familySymbol;
        }

        /// <summary>
        /// Returns the first Family whose name equals sourceFamilyName exactly and
        /// case-sensitively, in collector order, or null. When strCategory is not empty, the
        /// family's category name must also equal it; an empty strCategory skips the category test.
        /// </summary>
        public static Family FindFamily(Document document, string strCategory, string sourceFamilyName)
        {
            Family result = null;
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfClass(typeof(Family));
            foreach (Element element in filteredElementCollector)
            {
                Family family = (Family)element;
                if (strCategory != string.Empty)
                {
                    if (!(strCategory == family.FamilyCategory.Name))
                    {
                        continue;
                    }

                    if (!(family.Name == sourceFamilyName))
                    {
                        continue;
                    }

                    result = family;
                    break;
                }

                // Reached only when strCategory is empty, because the category branch above always
                // either continues or breaks.
                if (family.Name == sourceFamilyName)
                {
                    result = family;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Looks for a type by name inside the family chosen by FindFamily's rules. With
        /// bNotFindCreate true and no match, it makes one by duplicating an existing type of that
        /// family. Duplicating changes the document, so that path needs a transaction the caller
        /// already has open.
        /// </summary>
        public static FamilySymbol FindFamilySymbol(Document document, string strCategory, string sourceFamilyName, string findSymbolName, bool bNotFindCreate = false)
        {
            List<FamilySymbol> familySymbols = GetFamilySymbols(document, strCategory, sourceFamilyName);
            if (familySymbols == null || familySymbols.Count < 1)
            {
                return null;
            }

            foreach (FamilySymbol familySymbol in familySymbols)
            {
                // Names are compared ignoring case, so "Type A" matches "type a"; the first match
                // in the family's type set is returned.
                if (!(familySymbol.Name.ToLower() != findSymbolName.ToLower()))
                {
                    return familySymbol;
                }
            }

            // With bNotFindCreate false, a missing type gives null and the document is left
            // untouched.
            if (!bNotFindCreate)
            {
                return null;
            }

            foreach (var current in familySymbols)
            {
                if (current.Category != null)
                {
                    // The template for the copy is the first type that has a category and whose
                    // family name matches sourceFamilyName ignoring case.
                    if (current.Family.Name.ToLower().Equals(sourceFamilyName.ToLower()))
                    {
                        int index = 0;
                        string tempName = findSymbolName;
                        while (true)
                        {
                            try
                            {
                                // Any exception from Duplicate, not only a name clash, moves on to
                                // the next numbered name: "Pipe", then "Pipe1", "Pipe2" and so on
                                // to "Pipe1000". After 1001 failed attempts null is returned. The
                                // new type is activated before it is handed back.
                                var duplicate = current.Duplicate(tempName) as FamilySymbol;
                                duplicate.Activate();
                                return duplicate;
                            }
                            catch (Exception)
                            {
                                index++;
                                if (index <= 1000)
                                    tempName = findSymbolName + index;
                                else
                                    return null;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every ElementType in the document, including types of loadable families, and
        /// returns the first whose name equals familyName with surrounding spaces trimmed. The
        /// document's names are compared untrimmed and case-sensitively; when types of different
        /// classes share a name, collector order decides.
        /// </summary>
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
        /// Collects the material id of each layer from the first to the last core layer index,
        /// inclusive and in layer order, so three core layers give three ids. A null host, a type
        /// without a compound structure or any API exception gives an empty list rather than null,
        /// so callers can read Count directly.
        /// </summary>
        public static List<ElementId> GetCoreMaterial(HostObjAttributes HostElement)
        {
            if (HostElement == null)
            {
                return new List<ElementId>();
            }

            List<ElementId> result;
            try
            {
                CompoundStructure compoundStructure = HostElement.GetCompoundStructure();
                if (compoundStructure == null)
                {
                    result = new List<ElementId>();
                }
                else
                {
                    int firstCoreLayerIndex = compoundStructure.GetFirstCoreLayerIndex();
                    int lastCoreLayerIndex = compoundStructure.GetLastCoreLayerIndex();
                    List<ElementId> list = new List<ElementId>();
                    for (int i = firstCoreLayerIndex; i <= lastCoreLayerIndex; i++)
                    {
                        list.Add(compoundStructure.GetMaterialId(i));
                    }

                    result = list;
                }
            }
            catch (Exception)
            {
                return new List<ElementId>();
            }

            return result;
        }

        /// <summary>
        /// Sums the widths of the core layers in Revit internal units (feet); core layers of 0.3
        /// and 0.2 give 0.5. A null host or no compound structure gives 0. An exception part way
        /// through returns the partial sum gathered so far.
        /// </summary>
        public static double GetCoreWidth(HostObjAttributes HostEmement)
        {
            double result;
            double coreWidth = 0.0;
            if (HostEmement == null)
            {
                result = coreWidth;
            }
            else
            {
                try
                {
                    CompoundStructure compoundStructure = HostEmement.GetCompoundStructure();
                    if (compoundStructure == null)
                    {
                        result = 0.0;
                    }
                    else
                    {
                        int firstCoreLayerIndex = compoundStructure.GetFirstCoreLayerIndex();
                        int lastCoreLayerIndex = compoundStructure.GetLastCoreLayerIndex();
                        for (int i = firstCoreLayerIndex; i <= lastCoreLayerIndex; i++)
                        {
                            coreWidth += compoundStructure.GetLayerWidth(i);
                        }

                        result = coreWidth;
                    }
                }
                catch (Exception)
                {
                    result = coreWidth;
                }
            }

            return result;
        }

        /// <summary>
        /// In a project document, returns the first family whose name equals familyName exactly, or
        /// null. In a family document the name is ignored and the document's owner family is
        /// returned.
        /// </summary>
        public static Family getFamily(Document document, string familyName)
        {
            Family result = null;
            if (!document.IsFamilyDocument)
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                filteredElementCollector.OfClass(typeof(Family));
                using (IEnumerator<Element> enumerator = filteredElementCollector.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Element element = enumerator.Current;
                        Family family = (Family)element;
                        if (family.Name.Equals(familyName))
                        {
                            result = family;
                            break;
                        }
                    }
                }
            }
            else
            {
                result = document.OwnerFamily;
            }

            return result;
        }

        /// <summary>
        /// Finds the family through FindFamily with the same category rule and returns its type
        /// named findSymbolName, ignoring case. The first non-null type met during the scan is kept
        /// as a template. When no name matches, that template is duplicated under findSymbolName
        /// and activated.
        /// </summary>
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

            FamilySymbol result;
            foreach (ElementId current in familySymbolIds)
            {
                FamilySymbol familySymbol2 = document.GetElement(current) as FamilySymbol;
                if (familySymbol2 != null)
                {
                    if (familySymbol == null)
                    {
                        familySymbol = familySymbol2;
                    }

                    if (!(familySymbol2.Name.ToLower() != findSymbolName.ToLower()))
                    {
                        result = familySymbol2;
                        return result;
                    }
                }
            }

            // A family whose type ids resolve to no FamilySymbol leaves no template, so null is
            // returned rather than creating anything.
            if (familySymbol == null)
            {
                return null;
            }

            FamilySymbol familySymbol3 = null;
            // With bAlreadyInTransition false, the duplication runs in a transaction opened here.
            // With true, the caller must already have one open on the document. A failed Duplicate
            // returns null; no numbered names are tried, unlike FindFamilySymbol.
            if (!bAlreadyInTransition)
            {
                Transaction transaction = new Transaction(document);
                transaction.Start("Transition Sollanix");
                try
                {
                    familySymbol3 = (familySymbol.Duplicate(findSymbolName) as FamilySymbol);
                    transaction.Commit();
                }
                catch (Exception)
                {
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

            familySymbol3.Activate();
            return familySymbol3;
        }

        /// <summary>
        /// Returns an empty list, never null, when no family matches or its type set is null. Type
        /// ids that do not resolve to a FamilySymbol are skipped.
        /// </summary>
        public static List<FamilySymbol> GetFamilySymbols(Document document, string strCategory, string sourceFamilyName)
        {
            Family family = FamilyTool.FindFamily(document, strCategory, sourceFamilyName);
            List<FamilySymbol> list = new List<FamilySymbol>();
            if (family != null)
            {
                ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
                if (familySymbolIds == null)
                {
                    return list;
                }

                foreach (ElementId current in familySymbolIds)
                {
                    FamilySymbol familySymbol = document.GetElement(current) as FamilySymbol;
                    if (familySymbol != null)
                    {
                        list.Add(familySymbol);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Checks only Family elements, by exact case-sensitive name after trimming the argument.
        /// Category is not considered, so a family of that name in any category counts as present.
        /// </summary>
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
        /// Checks every ElementType, not only system types, so a loadable family type with the
        /// wanted name also makes this return true.
        /// </summary>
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
        /// If the family already exists, the work goes to GetFamilySymbol, which may duplicate a
        /// type under symbolName in its own transaction. Otherwise strFilePath is loaded and its
        /// first type is renamed and activated; those changes need a transaction the caller holds.
        /// A missing file, a failed load or any exception returns null.
        /// </summary>
        public static FamilySymbol LoadFamilyAndRenameAndActivate(Document document, string strCategory, string familyName, string symbolName, string strFilePath)
        {
            FamilySymbol result;
            Family family = null;
            try
            {
                if (FamilyTool.FindFamily(document, strCategory, familyName) != null)
                {
                    result = FamilyTool.GetFamilySymbol(document, strCategory, familyName, symbolName, false);
                }
                else if (!File.Exists(strFilePath))
                {
                    result = null;
                }
                else if (document.LoadFamily(strFilePath, new MyFamilyLoadOptions(), out family))
                {
                    FamilySymbol familySymbol = null;
                    foreach (ElementId current in family.GetFamilySymbolIds())
                    {
                        FamilySymbol familySymbol2 = document.GetElement(current) as FamilySymbol;
                        if (familySymbol2 != null)
                        {
                            familySymbol = familySymbol2;
                            break;
                        }
                    }

                    if (familySymbol != null)
                    {
                        // Only this first type is renamed and activated; the family's other types
                        // are left as loaded.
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
            catch (Exception)
            {
                result = null;
            }

            return result;
        }

        #region Load the family file from the full path + file name ending in.rvt or .rfa
        //Support Both CommonFamily and SystemFamily
        public static bool LoadFamilyFromFamilyName(Document curDocument, string fileFullPath, bool bNeedStartTransition, bool ReName, out string familyName)
        {
            //Get famliy name
            familyName = Path.GetFileNameWithoutExtension(fileFullPath);

            //File name with extension .rfa is a load family, .rvt a system family
            if (fileFullPath.EndsWith(".rfa"))	//loadfamily
            {
                // With ReName false, an existing family named after the file ends the call with
                // true and nothing is loaded.
                if (ReName == false)
                {
                    if (FamilyTool.isCommonFamilyExists(curDocument, familyName))
                    {
                        return true;
                    }
                }
                else
                {
                    // With ReName true, the first free name among familyName, familyName_1,
                    // familyName_2 and so on is chosen. If "Door" and "Door_1" exist, familyName
                    // becomes "Door_2". At most 100 names are checked, so the suffix never goes
                    // past _100.
                    int index = 1;
                    string tempName = familyName;

                    do
                    {
                        if (isCommonFamilyExists(curDocument, tempName))
                        {
                            int tempindex = index++;
                            tempName = familyName + "_" + tempindex.ToString();
                        }
                        else
                            break;
                    }
                    while (index <= 100);
                    // familyName is an out parameter, so the caller gets the chosen name even if
                    // loading later fails.
                    familyName = tempName;
                }
            }
            else if (fileFullPath.EndsWith(".rvt"))
            {
                // The same numbering as for .rfa, but checked against all element types, because
                // an .rvt supplies types rather than a family.
                if (ReName)
                {
                    int index = 1;
                    string tempName = familyName;
                    do
                    {
                        if (isSystemFamilyExists(curDocument, tempName))
                        {
                            int tempindex = index++;
                            tempName = familyName + "_" + tempindex.ToString();
                        }
                        else
                            break;
                    }
                    while (index <= 100);
                    familyName = tempName;
                }
                else
                {
                    if (isSystemFamilyExists(curDocument, familyName))
                    {
                        return true;
                    }
                }
            }
            // Copy the file to the template directory:
            string dir = FamilyVisitor.GetTemplateFamilyDirectory();
            // This copy is placed directly in the template root, not under a version folder.
            // The file is copied under the chosen name so that the loaded family takes that name.
            // LoadCommonFamily names the family after the file.
            string destFilePath = Path.Combine(dir, familyName + Path.GetExtension(fileFullPath));
            try
            {
                // Overwrite is allowed, so a stale file of the same name in the template root is
                // replaced. The exists check turns a copy that silently produced no file into
                // false. A path ending in neither .rfa nor .rvt is still copied, loads nothing and
                // returns false.
                File.Copy(fileFullPath, destFilePath, true);
                if (!File.Exists(destFilePath))
                {
                    return false;
                }
                bool isSuccess = false;
                if (fileFullPath.EndsWith(".rvt"))
                {
                    // Only the type named familyName is copied from the file. For .rvt files with
                    // renaming, that type must exist in the file under the new name, or nothing is
                    // copied and false is returned.
                    isSuccess = FamilyTool.LoadSystemFamily(curDocument, destFilePath, null, bNeedStartTransition);
                }
                else if (fileFullPath.EndsWith(".rfa"))
                {
                    isSuccess = FamilyTool.LoadCommonFamily(curDocument, destFilePath, bNeedStartTransition);
                }
                // The copy is deleted whether loading succeeded or not; the catch below also
                // deletes it when anything throws.
                File.Delete(destFilePath);
                return isSuccess;
            }
            catch (Exception)
            {
                if (File.Exists(destFilePath))
                {
                    File.Delete(destFilePath);
                }
                return false;
            }
        }
        #endregion

        #region Load the file with the file name bound, and return only bool is not returned in failure
        /// <summary>Load the file with the file name bound, and return only bool is not returned in failure
        /// </summary>
        /// <param name="curDocument">Document to load family</param>
        /// <param name="TemplateName">Family file name with extension</param>
        /// <param name="bNeedStartTransition">By default, a transaction is enabled. The property must be set to false when a small transaction already exists outside the method </param>
        /// <param name="subDir"> Subfolder for the family (optional)</param>
        /// <param name="strNeedFamilyNames"> Registered family (if not will only load the registered family)</param>
        /// <returns> Success or not</returns>
        public static bool LoadFamilyFromFamilyName(Document curDocument, string TemplateName, bool bNeedStartTransition = true,
            string subDir = "", List<string> strNeedFamilyNames = null)
        {
            // The file name without extension is the name looked for in the document and, for
            // .rvt, the type name copied by default.
            string defaultName = Path.GetFileNameWithoutExtension(TemplateName);

            // Determine whether Mod has been imported for the system family (except if the family is registered, load only the registered family, otherwise the given default name family), for the regular family (based on the given default name family).
            if (TemplateName.EndsWith(".rvt"))
            {
                // With no names given, the only type wanted is the one named after the file.
                if (strNeedFamilyNames == null)
                {
                    strNeedFamilyNames = new List<string> { defaultName };
                }

                bool familyExists = true;
                // Iterates backwards so RemoveAt does not shift items not yet visited. Names
                // already present are removed from the list, and a list passed in by the caller is
                // changed as well. With ["A","B"] and A present, the list becomes ["B"] and
                // loading continues.
                for (int i = strNeedFamilyNames.Count - 1; i >= 0; i--)
                {
                    if (FamilyTool.isSystemFamilyExists(curDocument, strNeedFamilyNames[i]))
                    {
                        strNeedFamilyNames.RemoveAt(i);
                    }
                    else
                    {
                        familyExists = false;
                    }
                }

                if (familyExists)
                {
                    return true;
                }
            }
            else if (TemplateName.EndsWith(".rfa"))
            {
                // For .rfa only the file's own name is checked, by family name in any category.
                if (FamilyTool.isCommonFamilyExists(curDocument, defaultName))
                {
                    return true;
                }
            }


            // Get the Mod address
            string dir = FamilyVisitor.GetTemplateFamilyDirectory();


            // Get the Mod address of the corresponding year
            string revitVersion = FamilyVisitor.CurrentRevitVersion;
            // The source sits in the current release folder, optionally in subDir. An empty subDir
            // is dropped by Path.Combine, so the path is then just release folder plus file name.
            string sourceFilePath = Path.Combine(dir, revitVersion, subDir, TemplateName);
            FamilyTool.UpgradeFileIfNeed(curDocument.Application, sourceFilePath);

            // 从模板文件夹复制族文件到临时目录，准备移动
            string destFilePath = Path.Combine(dir, TemplateName);
            try
            {
                // The working copy goes into the template root under the same file name and
                // overwrites any earlier one. The loaded family is named after this file.
                File.Copy(sourceFilePath, destFilePath, true);
                if (!File.Exists(destFilePath))
                {
                    return false;
                }

                bool isSuccess = false;
                if (TemplateName.EndsWith(".rvt"))
                {
                    // At this point strNeedFamilyNames holds only the names still missing from the
                    // document.
                    isSuccess = FamilyTool.LoadSystemFamily(curDocument, destFilePath, strNeedFamilyNames, bNeedStartTransition);
                }
                else if (TemplateName.EndsWith(".rfa"))
                {
                    isSuccess = FamilyTool.LoadCommonFamily(curDocument, destFilePath, bNeedStartTransition);
                }

                File.Delete(destFilePath);
                return isSuccess;
            }
            catch (Exception)
            {
                if (File.Exists(destFilePath))
                {
                    File.Delete(destFilePath);
                }
                return false;
            }
        }

        /// <summary>
        /// Like the non-generic overload, but for .rvt files it copies only elements of type T
        /// whose name equals the file name without extension.
        /// </summary>
        public static bool LoadFamilyFromFamilyName<T>(Document curDocument, string familyFileName,
            bool bNeedStartTransition = true, string subDir = "") where T : Element
        {
            // Only the file's own name is checked, across all element types for .rvt and all
            // families for .rfa.
            string defaultName = Path.GetFileNameWithoutExtension(familyFileName);

            // Determine whether the family has already been imported
            if (familyFileName.EndsWith(".rvt"))
            {
                if (FamilyTool.isSystemFamilyExists(curDocument, defaultName))
                {
                    return true;
                }
            }
            else if (familyFileName.EndsWith(".rfa"))
            {
                if (FamilyTool.isCommonFamilyExists(curDocument, defaultName))
                {
                    return true;
                }
            }


            // Gets the Mod address
            string dir = FamilyVisitor.GetTemplateFamilyDirectory();

            // Get the Mod address of the corresponding year
            string revitVersion = FamilyVisitor.CurrentRevitVersion;
            string sourceFilePath = Path.Combine(dir, revitVersion, subDir, familyFileName);
            FamilyTool.UpgradeFileIfNeed(curDocument.Application, sourceFilePath);

            // Copy the family file from the template folder to a temporary directory ready to be moved
            string destFilePath = Path.Combine(dir, familyFileName);
            try
            {
                File.Copy(sourceFilePath, destFilePath, true);
                if (!File.Exists(destFilePath))
                {
                    return false;
                }

                bool isSuccess = false;
                if (familyFileName.EndsWith(".rvt"))
                {
                    // The copy keeps familyFileName, so LoadSystemFamily<T> looks for elements of
                    // class T named after the file.
                    isSuccess = FamilyTool.LoadSystemFamily<T>(curDocument, destFilePath, bNeedStartTransition);
                }
                else if (familyFileName.EndsWith(".rfa"))
                {
                    isSuccess = FamilyTool.LoadCommonFamily(curDocument, destFilePath, bNeedStartTransition);
                }
                File.Delete(destFilePath);
                return isSuccess;
            }
            catch (Exception)
            {
                if (File.Exists(destFilePath))
                {
                    File.Delete(destFilePath);
                }
                return false;
            }
        }
        #endregion

        #region Load the system (rvt) family, itself containing multiple system family sets
        /// <summary>
        /// The opened .rvt may hold many types; only ElementTypes whose names are exactly in
        /// strNeedFamilyNames are copied. The list is pruned in place of names already present.
        /// When none remain missing, true is returned without opening the file.
        /// </summary>
        public static bool LoadSystemFamily(Document curDocument, string pathName, List<string> strNeedFamilyNames,
            bool bNeedStartTransition = true)
        {
            string defaultName = System.IO.Path.GetFileNameWithoutExtension(pathName);
            if (strNeedFamilyNames == null)
            {
                strNeedFamilyNames = new List<string> { defaultName };
            }

            FilteredElementCollector typeCol = new FilteredElementCollector(curDocument);
            List<Element> needFindItems = new List<Element>();
            needFindItems.AddRange(typeCol.OfClass(typeof(ElementType)).ToElements());
            bool bAlreadyHave = true;
            for (int i = strNeedFamilyNames.Count - 1; i >= 0; i--)
            {
                string item = strNeedFamilyNames[i];
                // The lookup is exact and covers every ElementType in the target, so a loadable
                // family type with the same name also counts as present.
                int find = needFindItems.FindIndex(element => element.Name.Equals(item));
                if (find != -1)		//there is
                    strNeedFamilyNames.RemoveAt(i);
                else
                {
                    bAlreadyHave = false;	//Need loading
                }
            }
            if (bAlreadyHave == true)
                return true;


            // OpenSegment Document, Get Tempate Type
            Document familyDoc = curDocument.Application.OpenDocumentFile(pathName);
            if (familyDoc == null)
                return false;

            // Load Type
            try
            {
                IList<ElementId> types = new List<ElementId>();
                FilteredElementCollector typeCol2 = new FilteredElementCollector(familyDoc);
                typeCol2.OfClass(typeof(ElementType));

                bool isSuccess = true;
                // Both branches collect the same ids and copy them the same way; they differ only
                // in whether a transaction named "LoadSystemFamily" is opened here. With false,
                // CopyElements runs inside the transaction the caller already has open.
                if (!bNeedStartTransition)
                {
                    foreach (ElementType curType in typeCol2)
                    {
                        if (strNeedFamilyNames.Contains(curType.Name))
                        {
                            types.Add(curType.Id);
                        }
                    }

                    if (types.Count == 0)
                    {
                        // If the file holds none of the wanted names, nothing is copied and false
                        // is returned. On the other branch the transaction opened there still
                        // commits with no changes.
                        isSuccess = false;
                    }
                    else
                    {
                        CopyPasteOptions cpOptions = new CopyPasteOptions();
                        cpOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                        // Name clashes between copied types and types already in the target are
                        // passed to MyIDuplicateTypeNamesHandler through the copy options.
                        ElementTransformUtils.CopyElements(familyDoc, types, curDocument, null, cpOptions);
                    }
                }
                else
                {
                    using (Transaction trans = new Transaction(curDocument))
                    {
                        trans.Start("LoadSystemFamily");
                        foreach (ElementType curType in typeCol2)
                        {
                            if (strNeedFamilyNames.Contains(curType.Name))
                            {
                                types.Add(curType.Id);
                            }
                        }

                        if (types.Count == 0)
                        {
                            isSuccess = false;
                        }
                        else
                        {
                            CopyPasteOptions cpOptions = new CopyPasteOptions();
                            cpOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                            ElementTransformUtils.CopyElements(familyDoc, types, curDocument, null, cpOptions);
                        }
                        trans.Commit();
                    }
                }

                // The source file is closed without saving on every path, so loading never alters
                // the template.
                familyDoc.Close(false);
                return isSuccess;
            }
            catch (Exception)
            {
                // An exception inside the using block disposes the uncommitted transaction, which
                // rolls it back, before the source file is closed here.
                familyDoc.Close(false);
                return false;
            }
        }

        /// <summary>
        /// Load the corresponding RVT file for the class specified type
        /// </summary>
        /// <param name="curDocument">Document to load family</param>
        /// <param name="pathName">Load full address</param>
        /// <param name="bNeedStartTransition">By default, a transaction is enabled. The property must be set to false when a small transaction already exists outside the method</param>
        /// <returns>Success or not</returns>
        public static bool LoadSystemFamily<T>(Document curDocument, string pathName, bool bNeedStartTransition = true) where T : Element
        {
            // The type name to copy is the file name without extension.
            string defaultName = Path.GetFileNameWithoutExtension(pathName);

            //Determine whether it has already been loaded.
            FilteredElementCollector typeCol = new FilteredElementCollector(curDocument);
            // Only elements of class T are checked. The non-generic version checks every
            // ElementType, so here a same-named type of another class does not count as loaded.
            typeCol.OfClass(typeof(T));
            foreach (Element curType in typeCol)
            {
                T findItem = curType as T;
                if (defaultName == findItem.Name)
                {
                    return true;
                }
            }

            // OpenSegment Document, Get Tempate Type
            Document familyDoc = curDocument.Application.OpenDocumentFile(pathName);
            if (familyDoc == null)
                return false;


            // Load Type
            try
            {
                IList<ElementId> types = new List<ElementId>();
                FilteredElementCollector typeCol2 = new FilteredElementCollector(familyDoc);
                typeCol2.OfClass(typeof(T));

                bool isSuccess = true;
                if (!bNeedStartTransition)
                {
                    foreach (Element curType in typeCol2)
                    {
                        T findItem = curType as T;
                        // Every T in the source file whose name equals the file name is taken;
                        // other T elements in the file are left behind.
                        if (defaultName == findItem.Name)
                        {
                            types.Add(findItem.Id);
                        }
                    }

                    if (types.Count == 0)
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        CopyPasteOptions cpOptions = new CopyPasteOptions();
                        cpOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                        ElementTransformUtils.CopyElements(familyDoc, types, curDocument, null, cpOptions);
                    }
                }
                else
                {
                    using (Transaction trans = new Transaction(curDocument))
                    {
                        trans.Start("LoadSystemFamily");
                        foreach (Element curType in typeCol2)
                        {
                            T findItem = curType as T;
                            if (defaultName == findItem.Name)
                            {
                                types.Add(findItem.Id);
                            }
                        }

                        if (types.Count == 0)
                        {
                            isSuccess = false;
                        }
                        else
                        {
                            CopyPasteOptions cpOptions = new CopyPasteOptions();
                            cpOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                            ElementTransformUtils.CopyElements(familyDoc, types, curDocument, null, cpOptions);
                        }
                        trans.Commit();
                    }
                }

                familyDoc.Close(false);
                return isSuccess;
            }
            catch (Exception)
            {
                familyDoc.Close(false);
                return false;
            }
        }

        /// <summary>
        /// Load the corresponding rvt file with the specified type name specified by class and typeName
        /// </summary>
        /// <param name="curDocument">Document to be loaded</param>
        /// <param name="pathName">Load full address</param>
        /// <param name="typeName">Specific Type Name</param>
        /// <param name="bNeedStartTransition">By default, a transaction is enabled. The property must be set to false when a small transaction already exists outside the method</param>
        /// <returns>Success or not</returns>
        public static bool LoadSystemFamily<T>(Document curDocument, string pathName, string typeName, bool bNeedStartTransition = true) where T : Element
        {
            // Works like the previous overload, except the wanted name is typeName rather than the
            // file name, so one .rvt can supply many types.
            string defaultName = typeName;

            // Determine if it already exists
            FilteredElementCollector typeCol = new FilteredElementCollector(curDocument);
            typeCol.OfClass(typeof(T));
            foreach (Element curType in typeCol)
            {
                T findItem = curType as T;
                if (defaultName == findItem.Name)
                {
                    return true;
                }
            }

            // OpenSegment Document, Get Tempate Type
            Document familyDoc = curDocument.Application.OpenDocumentFile(pathName);
            if (familyDoc == null)
                return false;


            // Load Type
            try
            {
                IList<ElementId> types = new List<ElementId>();
                FilteredElementCollector typeCol2 = new FilteredElementCollector(familyDoc);
                typeCol2.OfClass(typeof(T));

                bool isSuccess = true;
                if (!bNeedStartTransition)
                {
                    foreach (Element curType in typeCol2)
                    {
                        T findItem = curType as T;
                        if (defaultName == findItem.Name)
                        {
                            types.Add(findItem.Id);
                        }
                    }

                    if (types.Count == 0)
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        CopyPasteOptions cpOptions = new CopyPasteOptions();
                        cpOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                        ElementTransformUtils.CopyElements(familyDoc, types, curDocument, null, cpOptions);
                    }
                }
                else
                {
                    using (Transaction trans = new Transaction(curDocument))
                    {
                        trans.Start("LoadSystemFamily");
                        foreach (Element curType in typeCol2)
                        {
                            T findItem = curType as T;
                            if (defaultName == findItem.Name)
                            {
                                types.Add(findItem.Id);
                            }
                        }

                        if (types.Count == 0)
                        {
                            isSuccess = false;
                        }
                        else
                        {
                            CopyPasteOptions cpOptions = new CopyPasteOptions();
                            cpOptions.SetDuplicateTypeNamesHandler(new MyIDuplicateTypeNamesHandler());
                            ElementTransformUtils.CopyElements(familyDoc, types, curDocument, null, cpOptions);
                        }
                        trans.Commit();
                    }
                }

                familyDoc.Close(false);
                return isSuccess;
            }
            catch (Exception)
            {
                familyDoc.Close(false);
                return false;
            }
        }

        /// <summary>
        /// Copies the type typeName of class T from a template .rvt file. Note that the "already
        /// imported" check uses the file name, while the copy uses typeName.
        /// </summary>
        public static bool LoadSystemFamilyFromFamilyName<T>(Document curDocument, string familyFileName,
            string typeName, bool bNeedStartTransition = true,
            string subDir = "") where T : Element
        {
            string defaultName = Path.GetFileNameWithoutExtension(familyFileName);

            // Determine whether the family has already been imported
            if (familyFileName.EndsWith(".rvt"))
            {
                // The existence check uses the file name across all element types. If some type is
                // named like the file, true is returned even when typeName itself is absent from
                // the document.
                if (FamilyTool.isSystemFamilyExists(curDocument, defaultName))
                {
                    return true;
                }
            }

            // Get Mod Address
            string dir = FamilyVisitor.GetTemplateFamilyDirectory();

            // Get the Mod address of the corresponding year
            string revitVersion = FamilyVisitor.CurrentRevitVersion;
            // subDir is optional; an empty value drops out of the combined path.
            string sourceFilePath = Path.Combine(dir, revitVersion, subDir, familyFileName);
            FamilyTool.UpgradeFileIfNeed(curDocument.Application, sourceFilePath);

            // Copy the family file from the template folder to a temporary directory ready to be moved
            string destFilePath = Path.Combine(dir, familyFileName);
            try
            {
                File.Copy(sourceFilePath, destFilePath, true);
                if (!File.Exists(destFilePath))
                {
                    return false;
                }

                bool isSuccess = false;
                // For any extension other than .rvt, nothing is loaded and false is returned,
                // after the copy has been made and deleted.
                if (familyFileName.EndsWith(".rvt"))
                {
                    isSuccess = FamilyTool.LoadSystemFamily<T>(curDocument, destFilePath, typeName, bNeedStartTransition);
                }
                File.Delete(destFilePath);
                return isSuccess;
            }
            catch (Exception)
            {
                if (File.Exists(destFilePath))
                {
                    File.Delete(destFilePath);
                }
                return false;
            }

        }
        #endregion

        #region Load the regular family (rfa) family

        /// <summary>
        /// Makes sure a family named templateName exists. If FindFamily finds none, the .rfa in the
        /// current release folder is used, after being copied there from the default release folder
        /// if absent and upgraded if older. It is then loaded and each of its types activated. An
        /// existing family returns true at once. No transaction is opened here.
        /// </summary>
        public static bool LoadTemplateFamily(Document document, string strCategory, string templateName)
        {
            bool result;
            Family family = null;
            try
            {
                if (FamilyTool.FindFamily(document, strCategory, templateName) == null)
                {
                    string familyDir = FamilyVisitor.GetTemplateFamilyDirectory();
                    string currentFamilyVersion = FamilyVisitor.CurrentRevitVersion;
                    string defaultFamilyVersion = FamilyVisitor.DefaultRevitVersion;
                    string defaultFilePath = Path.Combine(familyDir, defaultFamilyVersion, templateName + ".rfa");
                    string fileExistPath = Path.Combine(familyDir, currentFamilyVersion, templateName + ".rfa");
                    // The default release source must exist even when the current release file is
                    // already there; otherwise false is returned before anything loads.
                    if (!CheckFamilyFileExistCopyIfNot(defaultFilePath, Path.Combine(familyDir, currentFamilyVersion), templateName + ".rfa"))
                    {
                        return false;
                    }
                    UpgradeFileIfNeed(document.Application, fileExistPath);

                    if (!File.Exists(fileExistPath))
                    {
                        result = false;
                    }
                    else if (document.LoadFamily(fileExistPath, new MyFamilyLoadOptions(), out family))
                    {
                        foreach (ElementId current in family.GetFamilySymbolIds())
                        {
                            FamilySymbol familySymbol = document.GetElement(current) as FamilySymbol;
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

        public static FamilySymbol LoadTemplateFamilyAndActivate(Document document, string strCategory, string templateName)
        {
            FamilySymbol result;
            Family family = null;
            try
            {
                // If no family by this name exists, the template is copied, loaded and activated;
                // otherwise an existing or duplicated type named templateName is returned.
                if (FamilyTool.FindFamily(document, strCategory, templateName) == null)
                {
                    // Find the template Mod 
                    string dir = FamilyVisitor.GetTemplateFamilyDirectory();
                    string revitVersion = FamilyVisitor.CurrentRevitVersion;

                    string sourceFilePath = Path.Combine(dir, revitVersion, templateName + ".rfa");
                    FamilyTool.UpgradeFileIfNeed(document.Application, sourceFilePath);

                    // Copy the family file from the template folder to a temporary directory ready to be moved
                    string destFilePath = Path.Combine(dir, templateName + ".rfa");
                    // File.Copy throws when the source is missing, and the outer catch turns that
                    // into null. UpgradeFileIfNeed only returns a message for a missing file and
                    // does not throw.
                    File.Copy(sourceFilePath, destFilePath, true);
                    if (!File.Exists(destFilePath))
                    {
                        result = null;
                    }
                    else
                    {
                        bool loaded = document.LoadFamily(destFilePath, new MyFamilyLoadOptions(), out family);
                        // The copy is deleted right after loading, before the types are read,
                        // because the loaded family now lives in the document.
                        File.Delete(destFilePath);
                        if (loaded)
                        {
                            FamilySymbol familySymbol = null;
                            foreach (ElementId current in family.GetFamilySymbolIds())
                            {
                                FamilySymbol familySymbol2 = document.GetElement(current) as FamilySymbol;
                                if (familySymbol2 != null)
                                {
                                    familySymbol2.Activate();
                                    // Every type is activated, but only one named templateName,
                                    // ignoring case, is returned. If no type has that name, the
                                    // result is null even though the family was loaded.
                                    if (familySymbol2.Name.ToLower().Equals(templateName.ToLower()))
                                    {
                                        familySymbol = familySymbol2;
                                    }
                                }
                            }
                            result = familySymbol;
                        }
                        else
                        {
                            result = null;
                        }
                    }
                }
                else
                {
                    // With the family already present, a type named templateName is looked up and,
                    // if missing, duplicated inside the caller's open transaction, since the flag
                    // passed is true.
                    result = FamilyTool.GetFamilySymbol(document, strCategory, templateName, templateName, true);
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Applies MaterialId in order to the core layers, entry 0 to the first core layer. Layers
        /// that already hold that material are left alone. Extra entries are ignored. Fewer entries
        /// than core layers make the indexer throw, which returns false before the structure is
        /// written back. Changes reach the type only through SetCompoundStructure, inside the
        /// caller's transaction.
        /// </summary>
        public static bool SetCoreMaterial(HostObjAttributes HostElement, List<ElementId> MaterialId)
        {
            if (HostElement == null)
            {
                return false;
            }
            if (MaterialId.Count < 1)
            {
                return false;
            }

            var cur = GetCoreMaterial(HostElement);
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
                int materialIndex = 0;
                for (int i = firstCoreLayerIndex; i <= lastCoreLayerIndex; i++)
                {
                    ElementId materialId = compoundStructure.GetMaterialId(i);
                    ElementId materialId2 = MaterialId[materialIndex];

                    if (materialId.Equals(materialId2) == false)
                    {
                        compoundStructure.SetMaterialId(i, materialId2);
                    }
                    materialIndex++;
                }
                HostElement.SetCompoundStructure(compoundStructure);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static bool SetCoreWidth(HostObjAttributes HostEmement, double InputcoreThick)
        {
            if (HostEmement == null)
            {
                return false;
            }

            if (InputcoreThick < 0.0)
            {
                return false;
            }

            // The difference is taken against the current core sum. For example, a core of 0.5 ft
            // with an input of 0.6 ft gives widthChange = 0.1.
            double widthChange = InputcoreThick - FamilyTool.GetCoreWidth(HostEmement);
            CompoundStructure compoundStructure = HostEmement.GetCompoundStructure();
            if (compoundStructure == null)
            {
                return false;
            }
            // The layer to resize is the first layer, scanning from index 0, that is a core layer
            // with Structure function and is not the first core layer. If there is none, the first
            // core layer is used. With core layers 1 to 3 whose functions are Substrate, Structure
            // and Structure, layer 2 is resized.
            int firstCoreLayerIndex = compoundStructure.GetFirstCoreLayerIndex();
            IList<CompoundStructureLayer> layers = compoundStructure.GetLayers();
            int i = 0;
            while (i < layers.Count)
            {
                if (compoundStructure.IsCoreLayer(i) && layers[i].Function == MaterialFunctionAssignment.Structure && firstCoreLayerIndex != i)
                {
                    break;
                }
                i++;
            }
            if (i < layers.Count)
            {
                firstCoreLayerIndex = i;
            }
            // The whole difference goes to that one layer: width 0.4 plus a change of 0.1 becomes
            // 0.5. If SetLayerWidth rejects the new width, false is returned and nothing is
            // written back. Changes within 0.001 return true without touching the type.
            if (Math.Abs(widthChange) > 0.001)
            {
                double layerWidth = compoundStructure.GetLayerWidth(firstCoreLayerIndex);

                try
                {
                    compoundStructure.SetLayerWidth(firstCoreLayerIndex, layerWidth + widthChange);
                }
                catch (Exception)
                {
                    return false;
                }
                HostEmement.SetCompoundStructure(compoundStructure);
            }
            return true;
        }

        //Upgrade Family File If Need
        public static string UpgradeFileIfNeed(Application application, string strFilePath)
        {
            // Returns an empty string when no upgrade is needed or the upgrade succeeded, the
            // fixed text for a missing file, or the exception message on failure. The loaders in
            // this class ignore the result.
            if (!File.Exists(strFilePath))
                return "File is not exist";
            string currentRevisionNumber = FamilyVisitor.CurrentRevitVersion;
            string currentFamilyVersion = StructuredStorageUtils.GetRevitBuidVersion(strFilePath);
            try
            {
                // The versions are compared as strings, so "2019" against "2021" counts as older.
                // The file is then opened in the running application and saved over itself.
                if (currentFamilyVersion.CompareTo(currentRevisionNumber) < 0)//version compare
                {
                    var doc = application.OpenDocumentFile(strFilePath);
                    doc.Save();
                    doc.Close(false);
                    string directory = Path.GetDirectoryName(strFilePath);
                    string filenameWithoutExtension = Path.GetFileNameWithoutExtension(strFilePath);
                    string extension = Path.GetExtension(strFilePath);
                    // After saving, a sibling file named name.bak.ext is removed if one exists, so
                    // the template folder does not collect such files.
                    string bakFileName = Path.Combine(directory, $"{filenameWithoutExtension}.bak{extension}");
                    if (File.Exists(bakFileName))
                        File.Delete(bakFileName);
                }
            }
            catch (Exception exc)
            {
                return exc.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// Resolve default doors and windows basic family names
        /// </summary>
        /// <param name="doorNameList"></param>
        /// <param name="winNameList"></param>
        public static void GetDefaultDoorWinFamilyNames(ref List<string> doorNameList, ref List<string> winNameList)
        {
            // Both lists must be non-null, or nothing happens. Names are appended to what the
            // lists already hold, with no duplicate check, and the lists are never replaced, so
            // ref only passes the caller's lists through.
            if (doorNameList != null && winNameList != null)
            {
                // Family Version of Resolution Environment
                string templateFamilyDir = FamilyVisitor.GetTemplateFamilyDirectory();
                string defaultFamilyVersion = FamilyVisitor.DefaultRevitVersion;
                if (!string.IsNullOrEmpty(templateFamilyDir) && !string.IsNullOrEmpty(defaultFamilyVersion))
                {
                    // Base Door Name (Window) Search
                    string[] files = Directory.GetFiles(Path.Combine(templateFamilyDir, defaultFamilyVersion));
                    if (files.Length > 0)
                    {
                        // Every file in the default release folder is considered, whatever its
                        // extension.
                        foreach (string rfaFile in files)
                        {
                            string famName = Path.GetFileNameWithoutExtension(rfaFile);
                            if (!string.IsNullOrEmpty(famName))
                            {
                                // Each occurrence of FamilyTypeName.SOLLANIX is removed from the
                                // name; a name that becomes empty is skipped.
                                famName = famName.Replace(FamilyTypeName.SOLLANIX, "");
                                if (!string.IsNullOrEmpty(famName))
                                {
                                    // Accurate Door (Window) Base name, more than just having a door (,) Word
                                    if (famName.IndexOf(FamilyTypeName.DOORCATEGORY) >= 0)
                                    {
                                        // The door marker is tested first, so a name containing
                                        // both markers goes only to the door list.
                                        doorNameList.Add(famName);
                                    }
                                    else if (famName.IndexOf(FamilyTypeName.WINCATEGORY) >= 0)
                                    {
                                        winNameList.Add(famName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when dstFileDir/fileName exists, copying it from srcFilePath first if
        /// needed and creating the folder. The source must exist even when the destination already
        /// does, or false is returned. An existing destination is never overwritten, and any I/O
        /// exception gives false.
        /// </summary>
        private static bool CheckFamilyFileExistCopyIfNot(string srcFilePath, string dstFileDir, string fileName)
        {
            if (!File.Exists(srcFilePath))
            {
                return false;
            }
            string dstFilePath = Path.Combine(dstFileDir, fileName);
            if (File.Exists(dstFilePath))
            {
                return true;
            }
            try
            {
                if (!Directory.Exists(dstFileDir))
                {
                    Directory.CreateDirectory(dstFileDir);
                }
                File.Copy(srcFilePath, dstFilePath, true);
                return File.Exists(dstFilePath);
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Load CommonFamily,note load rfa file
        /// </summary>
        /// <param name="document"></param>
        /// <param name="familyFile"></param>
        /// <param name="useTransaction">if needstart Transaction then true else false.
        /// False is necessary if a small transaction exists outside</param>
        /// <returns></returns>
        private static bool LoadCommonFamily(Document document, string familyFile, bool useTransaction = true)
        {
            // Returns true without loading when a family named after the file already exists, in
            // any category.
            if (FamilyTool.isCommonFamilyExists(document, Path.GetFileNameWithoutExtension(familyFile)))
            {
                return true;
            }
            bool isSuccess = false;

            if (!useTransaction)
            {
                //load familyFile
                try
                {
                    // Exceptions are swallowed, so a load that throws returns false just like one
                    // that reports failure.
                    isSuccess = document.LoadFamily(familyFile);
                }
                catch
                {
                }
            }
            else
            {
                using (Transaction trans = new Transaction(document))
                {
                    try
                    {
                        // Start sits inside the try, so a Start or LoadFamily that throws leaves
                        // the transaction uncommitted; disposing it rolls it back and false is
                        // returned.
                        trans.Start("LoadCommonFamily");
                        isSuccess = document.LoadFamily(familyFile);
                        trans.Commit();
                    }
                    catch
                    {
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Set the value of the identity parameter
        /// </summary>
        /// <param name="familyManager"></param>
        /// <param name="paramName"></param>
        /// <param name="paramValue"></param>
        private static void SetIdentityParamValue(FamilyManager familyManager, string paramName, string paramValue)
        {
            // If no parameter named paramName exists, a text parameter is added in the PG_DATA
            // group with isInstance false, so it is a type parameter. The value is then set for
            // the family manager's current type. This needs a family document and an open
            // transaction.
            FamilyParameter familyParameter = familyManager.get_Parameter(paramName) ??
                                              familyManager.AddParameter(paramName,
                                                  BuiltInParameterGroup.PG_DATA, ParameterType.Text, false);
            familyManager.Set(familyParameter, paramValue);
        }
    }
}

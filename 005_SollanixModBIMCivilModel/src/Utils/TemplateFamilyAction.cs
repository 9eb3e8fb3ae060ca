/*
 * Builds a foundation family from a template file and loads it into the active project.
 * LoadAlianTemplateFamily copies the version-specific template into the template directory and
 * opens the copy as a new family document. Inside one transaction it sets a section-shape
 * parameter and calls CanCommit. CanCommit extrudes the supplied profile loops, links the
 * extrusion's material to a family parameter and moves it by the negated insert point. For the
 * "筏板" type it also aligns the top and bottom faces to levels that GetLevel finds. The family is
 * then saved under a name not yet used in the project, loaded, and both temporary files are
 * deleted, while Init separately empties or creates a template folder and its templateFamilySrc
 * subfolder.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.IO;
using Document = Autodesk.Revit.DB.Document;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class TemplateFamilyAction
    {
        public TemplateFamilyAction()
        {
        }

        /// <summary>
        /// Returns the first planar face of the extrusion's solids whose normal matches the given
        /// direction within the MathTool.mmToRevit(.1) tolerance, or null when none matches.
        /// </summary>
        public static PlanarFace findFace(Extrusion pBox, XYZ normal)
        {
            Options options = new Options();
            // Without computed references the returned face's Reference would be null, and the
            // NewAlignment calls in CanCommit need it.
            options.ComputeReferences = true;
            GeometryElement geometryObjects = pBox.get_Geometry(options);
            foreach (GeometryObject geometryObject in geometryObjects)
            {
                // Geometry objects that are not solids are skipped, so only faces of solids are
                // tested.
                if (geometryObject is Solid)
                {
                    FaceArray faceArray = (geometryObject as Solid).Faces;
                    foreach (Face face in faceArray)
                    {
                        // Curved faces give null here and are passed over, because only planar
                        // faces have a single FaceNormal to compare.
                        PlanarFace planarFace = face as PlanarFace;
                        if (planarFace == null)
                        {
                            continue;
                        }
                        if (planarFace.FaceNormal.IsAlmostEqualTo(normal, MathTool.mmToRevit(.1)))
                        {
                            return planarFace;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For templatePath and then its templateFamilySrc subfolder, an existing folder has its
        /// top-level files deleted (subfolders are left in place) and a missing folder is created.
        /// IO errors in either step are swallowed, and the method returns true whatever happened.
        /// </summary>
        public static bool Init(string templatePath)
        {
            {
                string appenopenSnToGN = Path.Combine(templatePath, "templateFamilySrc");
                try
                {
                    if (Directory.Exists(templatePath))
                    {
                        string[] files = Directory.GetFiles(templatePath);
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(templatePath);
                    }
                }
                catch (Exception ex)
                {
                }

                // This is a separate try, so a failure while clearing templatePath still lets the
                // subfolder be prepared.
                try
                {
                    if (Directory.Exists(appenopenSnToGN))
                    {
                        string[] files = Directory.GetFiles(appenopenSnToGN);
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(appenopenSnToGN);
                    }
                }
                catch (Exception ex)
                {
                }
            }

            return true;
        }

        /// <summary>
        /// Pass-through to FamilyChecker; LoadAlianTemplateFamily calls it in a loop to find an
        /// unused family name.
        /// </summary>
        public static bool IsFamilyExists(Document document, string typename, string TemplateName)
        {
            return FamilyChecker.IsFamilyExists(document, typename, TemplateName);
        }

        /// <summary>
        /// Returns true only when the family was built, saved and loaded. outTemplateName receives
        /// the chosen name just before saving and stays empty on earlier failures. lengthparam is
        /// passed to CanCommit as topOffset, so its default of 0 replaces CanCommit's own default
        /// of 300.
        /// </summary>
        public static bool LoadAlianTemplateFamily(UIApplication uiapp, string typeName, string templateName, CurveArrArray curveArrArrayParam, XYZ insertpoint, out string outTemplateName, double lengthparam = 0)
        {
            bool runopenSnToGN = false;

            outTemplateName = string.Empty;
            string newhistoryName;
            Family newRevitFamily = null;

            Autodesk.Revit.ApplicationServices.Application application = uiapp.Application;
            Document nowDocument = uiapp.ActiveUIDocument.Document;
            // Only the three listed type names select a template file; for any other typeName this
            // stays empty and no .rfa file is named below.
            string templateName2 = string.Empty;
            if (typeName.Equals("筏板"))
            {
                templateName2 = "RfbParam.rfa";
            }
            else if (typeName.Equals("联合基础") || typeName.Equals("独立基础"))
            {
                templateName2 = "DjcdParam.rfa";
            }

            // The source template sits in a per-Revit-version subfolder and is copied one level
            // up, overwriting an earlier copy. File.Copy is outside the try blocks, so a copy
            // error goes to the caller instead of producing false.
            string openSnToGN = Path.Combine(FamilyVisitor.GetTemplateFamilyDirectory(), FamilyVisitor.CurrentRevitVersion, templateName2);
            string appenopenSnToGN = Path.Combine(FamilyVisitor.GetTemplateFamilyDirectory(), templateName2);
            File.Copy(openSnToGN, appenopenSnToGN, true);
            if (!File.Exists(appenopenSnToGN))
            {
                return false;
            }
            try
            {
                Document newFamilyDoc = application.NewFamilyDocument(appenopenSnToGN);
                if (newFamilyDoc == null)
                {
                    runopenSnToGN = false;
                    return runopenSnToGN;
                }
                FamilyItemFactory familyItemFactory = newFamilyDoc.FamilyCreate;
                Transaction loadTran = new Transaction(newFamilyDoc, "init Family template type");
                loadTran.GetFailureHandlingOptions();
                FailureHandlingOptions failOption = loadTran.GetFailureHandlingOptions();
                // Failures raised during this transaction go through MyFailuresPreprocessor, and
                // SetClearAfterRollback discards them if the transaction is rolled back.
                failOption.SetFailuresPreprocessor(new MyFailuresPreprocessor());

                failOption.SetClearAfterRollback(true);
                loadTran.SetFailureHandlingOptions(failOption);
                try
                {
                    loadTran.Start();
                    // Sets the first family parameter whose name contains "截面形状" to the integer 2
                    // and stops; if no name matches, nothing is set.
                    if (newFamilyDoc.IsFamilyDocument)
                    {
                        ParameterMapIterator familyParameters = newFamilyDoc.OwnerFamily.ParametersMap.ForwardIterator();
                        while (familyParameters.MoveNext())
                        {
                            Parameter FamilyParams = familyParameters.Current as Parameter;
                            if (FamilyParams.Definition.Name.Contains("截面形状"))
                            {
                                FamilyParams.Set(2);
                                break;
                            }
                        }
                    }

                    // CanCommit builds the geometry inside this same transaction. The transaction
                    // is committed either way, but a false result ends the method before anything
                    // is saved or loaded.
                    if (!CanCommit(application, newFamilyDoc, familyItemFactory, curveArrArrayParam, insertpoint, typeName, lengthparam))
                    {
                        loadTran.Commit();
                        runopenSnToGN = false;
                        return runopenSnToGN;
                    }
                    loadTran.Commit();
                    // Appends a counter until the name is free. For example, if "J1" exists, "J11"
                    // is tried next, then "J12", and so on.
                    int repeatIndex = 0;
                    newhistoryName = templateName;
                    while (IsFamilyExists(nowDocument, typeName, newhistoryName))
                    {
                        repeatIndex++;
                        newhistoryName = templateName + repeatIndex.ToString();
                    }
                    string tempFamilyPath = Path.Combine(FamilyVisitor.GetTemplateFamilyDirectory(), "templateFamilySrc");
                    if (!Directory.Exists(tempFamilyPath))
                    {
                        Directory.CreateDirectory(tempFamilyPath);
                    }
                    // The family file is named after the free name, so the loaded family takes
                    // that name in the project.
                    string appenopenSnToGNPath1 = Path.Combine(tempFamilyPath, newhistoryName + ".rfa");
                    outTemplateName = newhistoryName;
                    SaveAsOptions saveAsOptions = new SaveAsOptions();
                    saveAsOptions.OverwriteExistingFile = true;
                    // The family must be saved and closed before LoadFamily reads it from disk.
                    // OverwriteExistingFile lets a leftover file with the same name be replaced.
                    newFamilyDoc.SaveAs(appenopenSnToGNPath1, saveAsOptions);
                    newFamilyDoc.Close();
                    // load the family to the document
                    bool FamilyBool = nowDocument.LoadFamily(appenopenSnToGNPath1, new MyFamilyLoadOptions(), out newRevitFamily);
                    // Both the template copy and the saved family file are removed after loading;
                    // the family loaded into the project remains.
                    File.Delete(appenopenSnToGN);
                    File.Delete(appenopenSnToGNPath1);
                    runopenSnToGN = FamilyBool;
                }
                catch (Exception ex)
                {
                    // An exception after Start rolls back the family-document transaction and
                    // reports failure.
                    loadTran.RollBack();
                    runopenSnToGN = false;
                }
            }
            catch (Exception ex)
            {
                // Errors from NewFamilyDocument or from setting up the transaction end here.
                runopenSnToGN = false;
            }
            return runopenSnToGN;
        }
        /// <summary>
        /// Creates a plane from the normal and origin, then a sketch plane on it in the given
        /// document. It throws instead of returning null, and CanCommit catches that and returns
        /// false.
        /// </summary>
        internal static SketchPlane GetSketchPlane(Autodesk.Revit.ApplicationServices.Application application, Document document, XYZ normal, XYZ origin)
        {
            Autodesk.Revit.DB.Plane plane = application.Create.NewPlane(normal, origin);
            if (plane == null)
            {
                throw new Exception("After calling NewPlane(), the Plane object was not returned.");
            }
            SketchPlane sketchPlane = SketchPlane.Create(document, plane);
            if (sketchPlane == null)
            {
                throw new Exception("After calling Create SketchPlane的结果出现错误");
            }
            return sketchPlane;
        }
        #region base basic point

        /// <summary>
        /// creates the extrusion in the family document, binds its material and aligns it with the levels
        /// </summary>
        private static bool CanCommit(
            Autodesk.Revit.ApplicationServices.Application application,
            Document document,
            FamilyItemFactory familyItemFactory,
            CurveArrArray curveArrArray,
            XYZ posXyz,
            string typeName = "",
            double topOffset = 300
            )
        {
            bool isSuccedFunc;
            try
            {
                XYZ normalXYZ = XYZ.BasisZ;
                SketchPlane pBasePlane = GetSketchPlane(application, document, normalXYZ, XYZ.Zero);
                // Extrusion depth in millimetres: 4000 for "筏板" and for any unlisted type, and
                // minus topOffset for the two other foundation types. For example, a topOffset of
                // 300 gives -300, a negative end offset.
                double height = 4000;
                double topOffsetTemp = topOffset;
                //偏移量
                if (typeName.Equals("筏板"))
                {
                    height = 4000;
                }
                else if (typeName.Equals("联合基础"))
                {
                    height = -(topOffsetTemp);
                }
                else if (typeName.Equals("独立基础"))
                {
                    height = -(topOffsetTemp);
                }
                // Converts millimetres to Revit internal feet; for example, 4000 mm becomes about
                // 13.12 ft.
                double nowWidth = UnitUtils.ConvertToInternalUnits(height, DisplayUnitType.DUT_MILLIMETERS);

                // Solid extrusion of every profile loop on the horizontal sketch plane through the
                // origin.
                Extrusion pExt = familyItemFactory.NewExtrusion(true, curveArrArray, pBasePlane, (nowWidth));
                ParameterSet pParaSet = pExt.Parameters;
                Parameter pPara = null;
                // Takes the extrusion's first material parameter stored as an ElementId, so a
                // family parameter can drive it.
                foreach (Parameter para in pParaSet)
                {
                    if (para.StorageType == StorageType.ElementId && para.Definition.ParameterType == ParameterType.Material)
                    {
                        pPara = para;
                        break;
                    }
                }
                if (document.IsFamilyDocument)
                {
                    FamilyManager fmgr = document.FamilyManager;
                    FamilyParameterSetIterator parameters = fmgr.Parameters.ForwardIterator();
                    while (parameters.MoveNext())
                    {
                        FamilyParameter param = parameters.Current as FamilyParameter;
                        // When the family parameter with this fixed id is found and the
                        // extrusion's material parameter can be associated, it is set to the
                        // material "钢筋混凝土" and linked to the extrusion, and the loop stops. Errors
                        // in that step are ignored, so the extrusion is kept without the link.
                        if (param != null && param.Id.IntegerValue == -1005500)
                        {
                            if (pPara != null && fmgr.CanElementParameterBeAssociated(pPara))
                            {
                                Material material = Sollanix.ModBIM.CivilModel.StructureAPI.Modeling.BaseModeling.GetMaterial(document, "钢筋混凝土");
                                if (material != null)
                                {
                                    try
                                    {
                                        fmgr.Set(param, material.Id);
                                        fmgr.AssociateElementParameterToFamilyParameter(pPara, param);
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                Autodesk.Revit.DB.View view;
                Level level;
                Level level2;
                // GetLevel delivers the view and the two levels through its out parameters.
                GetLevel(document, out view, out level, out level2, typeName);
                // Moves the extrusion by the negated insert point. For example, an insert point of
                // (10, 5, 0) shifts the profile by (-10, -5, 0), which puts that point at the
                // family origin.
                XYZ positionXYZ = new XYZ(-(posXyz.X), -(posXyz.Y), -(posXyz.Z));
                ElementTransformUtils.MoveElement(document, pExt.Id, (positionXYZ));

                if (!typeName.Equals("筏板"))
                {
                    PlanarFace pSuface = findFace(pExt, new XYZ(0.0, 0.0, 1.0));

                    PlanarFace pBotface = findFace(pExt, new XYZ(0.0, 0.0, -1.0));
                }
                else
                {
                    //<<-- 筏板
                    PlanarFace pSuface = findFace(pExt, new XYZ(0.0, 0.0, 1.0));

                    // NewAlignment needs both faces and both levels; a null face or level throws,
                    // and the catch below turns that into false.
                    PlanarFace pBotface = findFace(pExt, new XYZ(0.0, 0.0, -1.0));

                    // align the extrusion's top face with the view's work plane
                    document.FamilyCreate.NewAlignment(view, level2.GetPlaneReference(), pSuface.Reference);
                    // align the extrusion's bottom face to the view's work plane
                    document.FamilyCreate.NewAlignment(view, level.GetPlaneReference(), pBotface.Reference);
                }

                isSuccedFunc = true;
            }
            catch (Exception ex)
            {
                isSuccedFunc = false;
            }
            return isSuccedFunc;
        }

        #endregion

        #region some basic actions

        /// <summary>
        /// finds the reference view and the levels used for alignment
        /// </summary>
        private static Level GetLevel(Document document, out Autodesk.Revit.DB.View view, out Level bottomLevel, out Level topLevel, string typeName = "")
        {
            // Each result is matched by exact name, and anything not found stays null.
            view = null;
            bottomLevel = null;
            topLevel = null;
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            ElementClassFilter filter = new ElementClassFilter(typeof(Autodesk.Revit.DB.View));
            ElementClassFilter elementClassFilter;
            // Stops on the view named "1-模型1-工程标高参照" if there is one; otherwise view holds the
            // last view enumerated, not null.
            foreach (Element current in filteredElementCollector.WherePasses(filter).ToElements())
            {
                view = current as Autodesk.Revit.DB.View;
                if (view.Name.Equals("1-模型1-工程标高参照"))
                {
                    break;
                }
            }
            FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document);
            elementClassFilter = new ElementClassFilter(typeof(Level));
            foreach (Element current in filteredElementCollector2.WherePasses(elementClassFilter).ToElements())
            {
                Level level = current as Level;
                // For "联合基础" only bottomLevel is sought, from "FRSD-基础底部". Other types take
                // topLevel from "FRSD-z-14000" and bottomLevel from "FRSD-基础顶部", stopping once
                // both are found.
                if (typeName.Equals("联合基础"))
                {
                    if (!level.Name.Equals("FRSD-基础底部"))
                    {
                        continue;
                    }
                    bottomLevel = level;
                    break;
                }
                else
                {
                    if (level.Name.Equals("FRSD-z-14000"))
                    {
                        topLevel = level;
                    }
                    else
                    {
                        if (level.Name.Equals("FRSD-基础顶部"))
                        {
                            bottomLevel = level;
                        }
                    }
                }
                
                if (bottomLevel != null && topLevel != null)
                {
                    break;
                }
            }
            // Results travel only through the out parameters; the return value is always null.
            return null;
        }

        #endregion
    }
}

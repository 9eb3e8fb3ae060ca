/*
 * Places pile cap family instances in the active Revit document from grouped pile cap data.
 * CreateCaps loads the template family and finds or creates a family type whose width and length
 * match the requested size within 1 mm. It then builds one PileCapData for each placement on the
 * current level. StartGengrate creates every instance in a single transaction, and SetParam moves,
 * rotates and fills in each one. The document field set by CreateCaps is the one SetWidthAndLength
 * opens its own transaction on, so CreateCaps must run first and no other transaction may be open
 * while sizes are set.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.Modeling;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx
{
    public class CreateFromPileCapsParam
    {
        private Autodesk.Revit.DB.Document document;
        public int CreateCaps(UIApplication uiapp, PileCapsParam postCaps, PileCapParamBaseClass instanceparam,string fraName)
        {
            // Stored in the field because SetWidthAndLength uses it instead of taking a document
            // argument.
            document = uiapp.ActiveUIDocument.Document;
            
            if (postCaps == null)
                return 0;

            bool bLoad = false;
            using (Transaction t = new Transaction(document, "LoadMetricPileCapFamily"))
            {
                try
                {
                    t.Start();
                    bLoad = FamilyTool.LoadTemplateFamily(uiapp.ActiveUIDocument.Document, Setting.XtFamilyFolder, fraName);
                    t.Commit();
                }
                catch
                {
                    // The transaction is committed even after an exception; in that case bLoad
                    // stays false and the method returns 0 below.
                    t.Commit();
                }
            }

            if (!bLoad)
            {
                return 0;
            }

            Document doc = uiapp.ActiveUIDocument.Document;
            List<PileCapData> postCapDatas = new List<PileCapData>();
            FamilySymbol familySymbol = null;
            bool bUseSameNameFamilySymbol = postCaps._bUseSameNameFamilySymbol;
            string SymbolName = postCaps._SymbolName;
            BaseModeling baseModeling = new BaseModeling();
            // An existing type with the same name is reused only when its W and L match the
            // request; otherwise CreateNewFamilySymbol2 is called and the new type is resized.
            if (bUseSameNameFamilySymbol)
            {
                familySymbol = BaseModeling.FindSameNameSymbol(doc, fraName, SymbolName, Setting.XtFamilyFolder);
                if (familySymbol != null)
                {
                    if(!IsValidate(familySymbol, instanceparam.Width, (instanceparam.Length)))
                    {
                        familySymbol = baseModeling.CreateNewFamilySymbol2(doc, fraName, SymbolName, Setting.XtFamilyFolder);
                        SetWidthAndLength(familySymbol, instanceparam.Width, instanceparam.Length);
                    }
                }
            }


            // Reached when same-name reuse is off or found nothing; the new type is resized only
            // when its current size differs from the request.
            if (familySymbol == null)
            {
                familySymbol = baseModeling.CreateNewFamilySymbol2(doc, fraName, SymbolName, Setting.XtFamilyFolder);
                if (familySymbol != null)
                {
                    if (!IsValidate(familySymbol,instanceparam.Width,(instanceparam.Length)))
                        SetWidthAndLength(familySymbol, instanceparam.Width, instanceparam.Length);
                }
            }

            if (familySymbol == null)
                return 0;

            //获取当前标高
            Level curLevel = LevelTool.GetCurrentLevel(doc);
            if (curLevel == null)
                return 0;

            foreach (var temp in postCaps._Params)
            {
                pointExport point = temp._pt;
                // Placement coordinates arrive in millimetres and are converted to Revit internal
                // units, while Z is taken from the current level elevation.
                XYZ point1 = new XYZ(MathTool.mmToRevit(point.X), MathTool.mmToRevit(point.Y), curLevel.Elevation); ;
                postCapDatas.Add(new PileCapData(point1, instanceparam, postCaps.Name, familySymbol, postCaps._Offset, postCaps._strConcreteLevel,temp._rotate,curLevel));
            }
            return StartGengrate(doc, postCapDatas);
        }

        public int StartGengrate(Document document,List<PileCapData> postCapDatas)
        {
            // Counts each loop pass whose creation call did not throw; SetParam swallows its own
            // failures, so those passes still count.
            int returnCount = 0;
            using (Transaction t = new Transaction(document, "StartGenerate"))
            {
                try
                {
                    FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
                    MyFailuresPreprocessor failPreproc = new MyFailuresPreprocessor();
                    failOpt.SetFailuresPreprocessor(failPreproc);
                    // The failure preprocessor is attached before Start so that it applies to this
                    // transaction, and failures are cleared if it rolls back.
                    failOpt.SetClearAfterRollback(true);
                    t.SetFailureHandlingOptions(failOpt);
                    t.Start();

                    for (int i = 0; i < postCapDatas.Count; i++)
                    {
                        try
                        {
                            PileCapData postCap = postCapDatas[i];
                            XYZ line = new XYZ(0, 0, 0);
                            // Each instance is first created at the origin as a structural column
                            // on the level; SetParam then moves it to its real position.
                            FamilyInstance instance = document.Create.NewFamilyInstance(line, postCap._symbol, postCap._CurLevel, StructuralType.Column);
                            if (instance != null)
                            {
                                SetParam(instance, postCap);
                            }
                            returnCount++;
                        }
                        catch
                        {
                        }

                    }
                    t.Commit();
                }
                catch
                {
                    t.Commit();
                }
            }
           
            return returnCount;
        }

        /// <summary>
        /// Reads the type's W and L in internal units, converts them to millimetres and accepts a
        /// difference under 1 mm; for example, 1200.4 against 1200 matches, but 1201 does not.
        /// </summary>
        private bool IsValidate(FamilySymbol familySymbol, double width, double length)
        {
            double getWidth = (double)RevitParameterOperator.GetElementParamterValue(familySymbol, Setting.W);
            double getLength = (double)RevitParameterOperator.GetElementParamterValue(familySymbol, Setting.L);


            bool sameWidth = Math.Abs(MathTool.RevitTomm(getWidth) - width) < 1;
            bool sameLength = Math.Abs(MathTool.RevitTomm(getLength) - length) < 1;
            return sameWidth && sameLength;
        }
        
        private void SetParam(FamilyInstance familyInstance, PileCapData capData)
        {
            try
            {
                // The instance elevation is reset to 0, and the instance is then moved to the
                // stored X and Y at the level elevation and rotated by the stored angle.
                RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.INSTANCE_ELEVATION_PARAM, 0);
                 XYZ setOriginLocation = capData._Loction;

                double assistLevelElevation = capData._CurLevel.Elevation;
                XYZ setLocation = new XYZ(setOriginLocation.X, setOriginLocation.Y, assistLevelElevation);
                BaseModeling.MoveRotateFamilyInstance(familyInstance, setLocation, capData._rotate);



                //设置底标高
                RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, capData._CurLevel);
                RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, capData._Offset);
                //设置参照面名称
                RevitParameterOperator.SetElementParameterValue(familyInstance, Setting.FaceName, capData._FaceName);

                RevitParameterOperator.SetElementParameterValue(familyInstance, Setting.ConcreteLevel, capData._strConcreteLevel);

                // Type-specific values are set last, from the parameter object chosen for this cap
                // type; an exception at any step is swallowed and leaves the earlier settings in
                // place.
                capData._Instanceparam.SetParamValue(familyInstance);
            }
            catch
            {

            }
   
        }

        private void SetWidthAndLength(FamilySymbol familySymbol, double width, double length)
        {
            // Opens its own transaction, so it must not be called while another transaction is
            // open on the document; on an exception both changes are rolled back together.
            using (Transaction t = new Transaction(document,"默认获取桩台族的宽度"))
            {
                try
                {
                    t.Start();
                    // Width and length are given in millimetres and converted to internal units
                    // before they are written.
                    RevitParameterOperator.SetElementParameterValue(familySymbol, Setting.W, MathTool.mmToRevit(width));

                RevitParameterOperator.SetElementParameterValue(familySymbol, Setting.L, MathTool.mmToRevit(length));
                    t.Commit();
                }
                catch (Exception)
                {
                    t.RollBack();
                }
            }
   
        }
 
    }
}

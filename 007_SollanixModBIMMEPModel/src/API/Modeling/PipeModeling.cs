/*
 * Builds Revit pipes from a pipe system description inside one transaction, then joins groups of
 * those pipes with fittings. StartGengrate stores the document and hands off to CreatPipeLine.
 * CreatPipeLine resolves the pipe type, the system type and the current level, then creates each
 * horizontal pipe and sets its diameter and offset. It records each pipe with its sign so that,
 * after regeneration, each integer list in _IntListArr can look its pipes up by sign and place one
 * fitting among them. The returned count adds created pipes and fittings, and progress is reported
 * once per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.MEPModel.Utils;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using System.Runtime.CompilerServices;
using System.Windows;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.API.Modeling
{
    public class PipeModeling: BaseModeling
    {
        /// <summary>
        /// 开始生成管道
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int StartGengrate(Document document, PipeSystem param, double nFittingDist, IProgress<int> iProgress)
        {
            // The inherited doc field must be set before CreatPipeLine runs, because the
            // regeneration step calls doc.Regenerate rather than using the document parameter.
            this.doc = document;
            return this.CreatPipeLine(document, param, nFittingDist, iProgress);
        }

                /// <summary>
        /// 生成管道（不带事务组）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int CreatPipeLine(Document document, PipeSystem pipeSystem, double nFittingDist, IProgress<int> iProgress)
        {
            PipeType mPipeType = GetPipeType(document, pipeSystem._PipeSymbolName);            //获取管道族类型
            PipingSystemType mPipeSystemType = GetPipeSystemType(document, pipeSystem._SystemTypeName);        //获取管系统类型

            Level mLevel = LevelTool.GetCurrentLevel(document);

            // If any of the three lookups yields null, nothing is created and 0 is returned.
            if (mPipeType != null && mPipeSystemType != null && mLevel != null)//判断是否获取成功
            {
                List<Tuple<Pipe, int>> mTuplePipeList = new List<Tuple<Pipe, int>>();
                int nTimes = 0;
                int mCount = pipeSystem._MyHorPipeInstanceParam.Length;

                Transaction trans = new Transaction(document, "管道生成");
                try
                {
                    // Routes the transaction's failures through WarningDiscard as its failures
                    // preprocessor.
                    FailureHandlingOptions newfailureOptions = trans.GetFailureHandlingOptions();
                    WarningDiscard pp_discard = new WarningDiscard();
                    newfailureOptions.SetFailuresPreprocessor(pp_discard);
                    trans.SetFailureHandlingOptions(newfailureOptions);

                    trans.Start();
                    for (int i = 0; i < mCount; i++)
                    {
                        Pipe aProject_Pipe = null;
                        // Input points are mapped through the shared InstanceBuilder._DwgTrans
                        // transform before Revit uses them.
                        XYZ cStartPoint = InstanceBuilder._DwgTrans.OfPoint(pipeSystem._MyHorPipeInstanceParam[i]._StartPoint);
                        XYZ cEndPoint = InstanceBuilder._DwgTrans.OfPoint(pipeSystem._MyHorPipeInstanceParam[i]._EndPoint);
                        // Any exception for one pipe skips only that pipe; it is then neither
                        // counted nor recorded for the fitting step.
                        try
                        {
                            //创建管
                            aProject_Pipe = Pipe.Create(document, mPipeSystemType.Id, mPipeType.Id,
                          mLevel.Id, cStartPoint, cEndPoint);

                            //直径
                            double diameter = pipeSystem._MyHorPipeInstanceParam[i]._Diameter;
                            // A diameter under 5 mm falls back to the system default _HorDia, so
                            // an input of 0 gives _HorDia; the millimetre value is converted to
                            // Revit units.
                            if (diameter < 5)
                            {
                                diameter = pipeSystem._HorDia;
                            }
                            aProject_Pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(
                                MathTool.mmToRevit(diameter));
                            //偏移
                            aProject_Pipe.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).Set(
                             MathTool.mmToRevit((double)pipeSystem._HorOffset));
                            if (aProject_Pipe != null)
                            {
                               
                                // The sign is the key the fitting groups use; if two pipes share a
                                // sign, Find in the fitting step returns the first one added.
                                mTuplePipeList.Add(new Tuple<Pipe, int>(aProject_Pipe, pipeSystem._MyHorPipeInstanceParam[i]._sign));
                                nTimes++;
                                iProgress.Report(1);
                                ThreadingProgressHelper.ProcessMessages();

                            }
                        }
                        catch (Exception)
                        { continue; }
                    }
                    // Regenerates the model before the fitting step so that it works with the
                    // newly created pipes.
                    doc.Regenerate();

                    for (int i = 0; i < pipeSystem._IntListArr.Count; i++)
                    {
                        List<int> list = pipeSystem._IntListArr[i];


                        List<MEPCurve> mPipeConnectList = new List<MEPCurve>();
                        foreach (var sign in list)
                        {
                            // A sign with no recorded pipe, for example because creation failed,
                            // is silently dropped from the group.
                            var tuple = mTuplePipeList.Find(item => item.Item2 == sign);//查找相交的信息
                            if (tuple != null)
                            {
                                mPipeConnectList.Add(tuple.Item1);
                            }
                        }

                        //创建管件（面对面、面对三）
                        if (mPipeConnectList.Count >= 2 && mPipeConnectList.Count <= 4)
                        {
                            // Only groups that resolve to two, three or four pipes get a fitting:
                            // a list {3, 7} with both pipes found yields one fitting, while one
                            // match or five matches yield none.
                            DuctModeling.CreateNewFitting_Directly(document, mPipeConnectList, nFittingDist);
                            nTimes++;
                            iProgress.Report(1);
                            ThreadingProgressHelper.ProcessMessages();

                        }

                    }
                    trans.Commit();
                }
                catch (Exception)
                {
                    // Committing in the catch as well keeps every pipe and fitting created before
                    // the exception instead of rolling them back.
                    trans.Commit();
                }
                finally
                {
                    if (trans != null) trans.Dispose();
                }
                // Counts created pipes plus fittings, so 10 pipes and 3 fittings return 13.
                return nTimes;

            }
            return 0;
        }
    }
}

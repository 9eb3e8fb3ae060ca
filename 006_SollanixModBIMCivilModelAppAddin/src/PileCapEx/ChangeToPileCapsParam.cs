/*
 * Turns pile cap geometry read from a CAD drawing into grouped pile cap parameter sets.
 * GetPileCapData checks and converts the file, then passes the line and text layer names to the
 * native exchange call. It copies each returned CapTransParam record out of unmanaged memory and
 * hands the names and records to GetCapParam. GetCapParam merges records that share both a name
 * and a width-by-height size, so each group becomes one PileCapsParam holding all of its
 * placements. The native string arrays and the exchange result are freed in a finally block once
 * copying has ended.
 */
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx
{
    public class ChangeToPileCapsParam
    {
        /// <summary>
        /// 分析从桩基图接口传过来的数据，并将其转化为承台数据。传过来的数据的大小不一，可能包括各种尺寸的承台数据，这里面还存在着重复的数据
        /// </summary>
        /// <param name="names">承台名字</param>
        /// <param name="paramList">从桩基图转换的承台数据</param>
        /// <param name="count">共有多少组可能存在重复承台的数据</param>
        /// <returns></returns>
        public static List<PileCapsParam> GetCapParam(List<string> names, List<CapTransParam> paramList, int count)
        {
            // Maps a key made of the name plus "WxH" to the indexes of every record with that key;
            // for example, name CT1 with width 1200 and height 800 gives the key CT11200x800.
            Dictionary<string, List<int>> test = new Dictionary<string, List<int>>();

            // Only the first count entries are read, so names and paramList must each hold at
            // least count items.
            for (int i = 0; i < count; i++)
            {
                List<int> temp = new List<int>();
                string parastr = paramList[i]._width.ToString() + "x" + paramList[i]._height.ToString();
                // When the key is absent, TryGetValue leaves temp null, and the next check then
                // starts a new list; an existing list is removed here and added back below with
                // the new index appended.
                test.TryGetValue(names[i] + parastr, out temp);
                if (temp == null)
                {
                    temp = new List<int>();
                }
                else
                {
                    test.Remove(names[i] + parastr);
                }

                temp.Add(i);
                test.Add(names[i] + parastr, temp);
            }
            List<PileCapsParam> returnList = new List<PileCapsParam>();
            foreach (var temp in test)
            {
                List<int> tempList = temp.Value;
                // All records in a group share one name, so the first index supplies it.
                string name = names[tempList[0]];
                List<CapTransParam> tempList2 = new List<CapTransParam>();
                foreach (int index in tempList)
                {
                    tempList2.Add(paramList[index]);
                }
                PileCapsParam pileCapsParam = new PileCapsParam(name, string.Empty, 0, tempList2, string.Empty);
                returnList.Add(pileCapsParam);
            }

            return returnList;
        }
        public static PileCapsParam[] GetPileCapData(string filePath, string[] lineLayers,string[] textLayers, int type, double curLevel = -1000000000)
        {
            ///如果文件不存在
            if (!System.IO.File.Exists(filePath))
            {
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            filePath = DllDataToCSharp.ConvertCadFile(filePath);
            // With no line layers there is nothing to read, so an empty array is returned before
            // any native memory is allocated.
            if (lineLayers.GetLength(0) == 0)
                return new PileCapsParam[0];

            JHStrAry4C lineLayers_ = DllDataToCSharp.NewJHStrAry4C(lineLayers);
            JHStrAry4C textLayers_ = DllDataToCSharp.NewJHStrAry4C(textLayers);
            CapTransExport result = new CapTransExport();
            double dwgScale = InstanceBuilder.GetDwgScale();
            if (!ExchangeInterface.GetCapTransData(filePath, lineLayers_, textLayers_, type, ref result, dwgScale))
            {
                return null;
            }

            List<string> names = DllDataToCSharp.JHStrAry4CToString(result.names);
            List<CapTransParam> param = new List<CapTransParam>();

            // One 1024-byte buffer is reused for every record, so the marshalled size of
            // CapTransParam has to fit in it; the buffer is zeroed after each copy.
            byte[] bytes = new byte[1024];
            List<PileCapsParam> pileCaps = new List<PileCapsParam>();
            // An exception while copying or grouping is swallowed and leaves pileCaps as the
            // initial empty list, so the caller gets an empty array instead of an error.
            try
            {
                for (int i = 0; i < result.normalcount; i++)
                {
                    CapTransParam capTransParams = new CapTransParam();
                    // Record i starts at the unmanaged pointer plus i times the struct size, so
                    // the records are read one after another from the block.
                    Marshal.Copy(result.parameters + i * Marshal.SizeOf(capTransParams),
                        bytes, 0, Marshal.SizeOf(capTransParams));
                    capTransParams = (CapTransParam)DllDataToCSharp.BytesToStruct(bytes, capTransParams.GetType());

                    Array.Clear(bytes, 0, bytes.Length);
                    param.Add(capTransParams);
                }
                pileCaps = GetCapParam(names, param, result.normalcount);

            }
            catch (Exception)
            {
            }
            finally
            {

                DllDataToCSharp.FreeJHStrAry4C(lineLayers_);
                DllDataToCSharp.FreeJHStrAry4C(textLayers_);

                ExchangeInterface.FreeCapTrans(ref result);
            }

            return pileCaps.ToArray();
        }

    }
}

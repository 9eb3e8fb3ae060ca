/*
 * Groups the settings for one pipe system: names, an integer horizontal diameter and offset, an
 * array of per-pipe parameters and a list of integer lists. The constructor stores each argument
 * as given. The array and the nested list are kept by reference, not copied, so later changes the
 * caller makes show up here.
 */
using System.Collections.Generic;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    public class PipeSystem
    {
        //主管系统名
        public string _Name;

        //系统类型的名字
        public string _SystemTypeName;

        //主管管子名
        public string _PipeSymbolName;

        //横向管道直径
        public int _HorDia;

        //横向管道偏移量
        public int _HorOffset;

        //横向管的参数
        public PipeInstanceParam[] _MyHorPipeInstanceParam;

        //点集合集合
        public List<List<int>> _IntListArr;

        public PipeSystem(string sysName,string typeName,string pipesymbolName,int horDia,int horOffset, PipeInstanceParam[] horpipeInstanceParam,List<List<int>> IntListArr)
        {
            _Name = sysName;
            _SystemTypeName = typeName;
            _PipeSymbolName = pipesymbolName;
            _HorDia = horDia;
            _HorOffset = horOffset;
            _MyHorPipeInstanceParam = horpipeInstanceParam;
            _IntListArr = IntListArr;
        }
    }
}

using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    public class SinglePipeData
    {
        public XYZ _startPt;
        public XYZ _endPt;
        //判断该点是不是有垂直管道 有 1 
        public int haveVerPipe = -1;

        /// <summary>
        /// After construction haveVerPipe holds the value passed in.
        /// </summary>
        public SinglePipeData(XYZ startPt, XYZ endPt, int haveVerPipe = -1)
        {
            _startPt = startPt;
            _endPt = endPt;
            this.haveVerPipe = haveVerPipe;
        }
    }
}

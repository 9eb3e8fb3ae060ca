namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    /// <summary>
    /// Floor outline given as a TMPoint array, with core width and top offset.
    /// </summary>
    public class FloorsParam
    {
        // Fields
        public double _Corewidth;
        public TMPoint[] _Loacation;
        public string _Name;
        public string _SymboName;
        public double _TopOffset;

        // Methods
        public FloorsParam(string name, string symboName, TMPoint[] location, double corewith, double topoffset)
        {
            this._Name = name;
            this._SymboName = symboName;
            this._Loacation = location;
            this._Corewidth = corewith;
            this._TopOffset = topoffset;
        }
        public string Name
        {
            get
            {
                return this._Name;
            }
        }
    }


}

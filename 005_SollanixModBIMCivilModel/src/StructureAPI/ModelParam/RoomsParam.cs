/*
 * Describes rooms that share one name and tag type, with an array of TMPoint locations. The array
 * is stored by reference, and Name returns _Name read-only.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class RoomsParam
    {
        // Fields
        public TMPoint[] _Location;
        public string _Name;
        public string _TagType;
        // Methods
        public RoomsParam(string name, string tagtype, TMPoint[] location)
        {
            this._Name = name;
            this._TagType = tagtype;
            this._Location = location;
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

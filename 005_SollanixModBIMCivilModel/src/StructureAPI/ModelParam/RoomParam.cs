/*
 * Describes one room by name, tag type and a TMPoint location; because TMPoint is a struct, the
 * location is copied in.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class RoomParam
    {
        // Fields
        public TMPoint _Location;
        public string _Name;
        public string _TagType;
        // Methods
        public RoomParam(string name, string tagtype, TMPoint location)
        {
            this._Name = name;
            this._TagType = tagtype;
            this._Location = location;
        }
    }


}

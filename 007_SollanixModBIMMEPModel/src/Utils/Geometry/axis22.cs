/*
 * An empty entity2 subclass with only a parameterless constructor and no state.
 */
using Sollanix.ModBIM.CivilModel.Utils.Geometry;

namespace Sollanix.ModBIM.MEPModel.Utils.Geometry
{
  public class axis22 : entity2
  {
    public axis22()
    {
    }
  }
}

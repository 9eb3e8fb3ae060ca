/*
 * An empty entity subclass that holds no state and adds no behaviour.
 */
using Sollanix.ModBIM.CivilModel.Utils.Geometry;

namespace Sollanix.ModBIM.MEPModel.Utils.Geometry
{
  public class axis : entity
  {
    public axis()
    {
    }
  }
}

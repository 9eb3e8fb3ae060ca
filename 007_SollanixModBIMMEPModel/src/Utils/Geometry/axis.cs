using Sollanix.QUAMEVIK.ToolKit.Citrina;
using Sollanix.ModBIM.MEPModel.Utils.Xyz;

namespace Sollanix.ModBIM.MEPModel.Utils.Geometry
{
  /// <summary>
  /// Placeholder shape with no members of its own.
  /// </summary>
  public class axis : entity
  {
    public axis()
    {
    }
  }
}

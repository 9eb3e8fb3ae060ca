using System.Windows.Forms;
using Gma.System.MouseKeyHook;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
  public class ListenerManager
  {
    #region field
    /// <summary>
    /// 静态属性 CurrentListener - 当前监听器<br/>
    /// 当前监听器<br/>
    /// </summary>
    public static BaseListener CurrentListener;
    #endregion

    /// <summary>
    /// 控制器<br/>
    /// 控制器<br/>
    /// </summary>
    public ListenerManager()
    {
    }



  }
}

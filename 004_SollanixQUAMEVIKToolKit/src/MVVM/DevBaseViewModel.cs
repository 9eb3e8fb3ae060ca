/*
 * A DevExpress view model base that routes Dispose to an overridable OnDispose hook and can
 * register itself with the UI message bus singleton.
 */
using DevExpress.Mvvm;
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.MVVM
{
  public class DevBaseViewModel : ViewModelBase, IDisposable
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      this.OnDispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnDispose()
    {
    }

    /// <summary>
    /// 在界面消息总线上登记本视图模型
    /// </summary>
    protected void MessageBusRegister()
    {
      Sollanix.QUAMEVIK.ToolKit.Message.UIMessageBus.GetInstance().Subcribe(this);
    }
  }
}

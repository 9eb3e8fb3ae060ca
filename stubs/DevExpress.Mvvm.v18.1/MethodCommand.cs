// Stand-in for DevExpress.Mvvm: the command ViewModelBase builds for a [Command] method. Execute calls the
// method on its view model, handing on the command parameter where the method takes one.
using System;
using System.Reflection;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    internal class MethodCommand : ICommand
    {
        private readonly object target;
        private readonly MethodInfo method;

        public MethodCommand(object target, MethodInfo method)
        {
            this.target = target;
            this.method = method;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? new object[0] : new[] { parameter });
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }
}

// Stand-in for DevExpress.Mvvm: the "<Method>Command" property ViewModelBase describes for each [Command]
// method, so a XAML binding such as {Binding SubmitCommand} finds the command.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    internal class CommandPropertyDescriptor : PropertyDescriptor
    {
        private readonly Type componentType;
        private readonly MethodInfo method;

        public CommandPropertyDescriptor(Type componentType, MethodInfo method)
            : base(method.Name + "Command", new Attribute[0])
        {
            this.componentType = componentType;
            this.method = method;
        }

        public override Type ComponentType => componentType;
        public override bool IsReadOnly => true;
        public override Type PropertyType => typeof(ICommand);
        public override bool CanResetValue(object component) => false;
        public override object GetValue(object component) => ((ViewModelBase)component).GetCommand(method);
        public override void ResetValue(object component) { }
        public override void SetValue(object component, object value) => throw new NotSupportedException();
        public override bool ShouldSerializeValue(object component) => false;
    }
}

// Stand-in for DevExpress.Mvvm: DevExpress.Mvvm.ViewModelBase. Besides the property store of BindableBase it
// describes a "<Method>Command" property for each method marked [Command] (through ICustomTypeDescriptor, as
// the real class does), so XAML bindings to such commands resolve. Derives from no WPF type.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using DevExpress.Mvvm.DataAnnotations;

namespace DevExpress.Mvvm
{
    public abstract class ViewModelBase : BindableBase, ICustomTypeDescriptor
    {
        private readonly Dictionary<MethodInfo, ICommand> commands = new Dictionary<MethodInfo, ICommand>();

        /// <summary>
        /// Commands built here always report CanExecute as true, as MethodCommand does;
        /// DevExpress's ViewModelBase can also take a Can&lt;Method&gt; method as the command's
        /// CanExecute.
        /// </summary>
        internal ICommand GetCommand(MethodInfo method)
        {
            if (!commands.TryGetValue(method, out ICommand command))
                commands[method] = command = new MethodCommand(this, method);
            return command;
        }

        private IEnumerable<PropertyDescriptor> CommandProperties()
        {
            Type type = GetType();
            return type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length <= 1
                            && m.IsDefined(typeof(CommandAttribute), true))
                .GroupBy(m => m.Name).Select(g => g.First())
                .Select(m => (PropertyDescriptor)new CommandPropertyDescriptor(type, m));
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection own = TypeDescriptor.GetProperties(this, attributes, true);
            return new PropertyDescriptorCollection(own.Cast<PropertyDescriptor>()
                .Concat(CommandProperties().Where(c => own.Find(c.Name, false) == null)).ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);
        string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;
    }
}

// Stand-in for DevExpress.Mvvm: DevExpress.Mvvm.DataAnnotations.CommandAttribute. Marks a view-model method
// for which ViewModelBase exposes a "<Method>Command" property.
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class CommandAttribute : Attribute
    {
    }
}

using System;
using System.Linq.Expressions;

namespace Sollanix.QUAMEVIK.ToolKit.MVVM
{
    public static class ExecuteFunction
    {
        /// <summary>
        /// The name of the property the expression reads, e.g. () => this.Width gives "Width".
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}

/*
 * Binds a control property to a property of an editable context, and also binds the control's
 * Enabled state to the context's CanEdit answer for that same property. That answer is re-read
 * whenever the context raises a "CanEdit" plus property-name change event.
 */
using System;
using System.Linq.Expressions;
using Eto.Forms;

namespace Rhino.UI
{
    internal static class EditableBindingExtension
    {
        public static DualBinding<TValue> BindConditionallyEnabled<TWidget, TContext, TValue>(this TWidget w, Expression<Func<TWidget, TValue>> controlProperty, TContext context, Expression<Func<TContext, TValue>> sourceProperty)
            where TWidget : Control
            where TContext : IConditionallyEditableProperty
        {
            var baseBinding = w.Bind(controlProperty, context, sourceProperty);
            var propertyName = PropertyName(sourceProperty);

            // The property name is captured once here, so both the CanEdit query and the event
            // name use the same member. For a source lambda `c => c.Width`, the binding listens
            // for "CanEditWidth".
            var canEditBinding = Binding.Delegate(
                (IConditionallyEditableProperty s) => s.CanEdit(propertyName),
                null,
                (m, h) => Binding.AddPropertyEvent(context, "CanEdit" + propertyName, h),
                (m, h) => Binding.RemovePropertyEvent(context, "CanEdit" + propertyName, h)
            );

            // This second binding only drives Enabled. The caller receives only the value binding,
            // not this one.
            w.Bind(me => me.Enabled, context, canEditBinding);

            return baseBinding;
        }


        /// <summary>
        /// Reads the member name from a lambda such as `c =&gt; c.Width` and returns "Width". Any
        /// other body shape, such as a method call, throws.
        /// </summary>
        static string PropertyName<TContext, TValue>(Expression<Func<TContext, TValue>> propertyExpression)
        {
            MemberExpression memberExpression = null;

            if (propertyExpression.Body.NodeType == ExpressionType.MemberAccess)
            {
                memberExpression = propertyExpression.Body as MemberExpression;
            }
            else if (propertyExpression.Body.NodeType == ExpressionType.Convert)
            {
                // handle boxing etc
                var ue = (UnaryExpression)propertyExpression.Body;
                memberExpression = ue.Operand as MemberExpression;
            }

            if (memberExpression == null)
            {
                throw new NotSupportedException("invalid property expression");
            }

            return memberExpression.Member.Name;
        }
    }
}

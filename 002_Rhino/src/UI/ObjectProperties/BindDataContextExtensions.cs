using System;
using System.Linq.Expressions;
using Eto.Forms;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Bindings for the property pages written as one expression: each call binds like Eto's
  /// BindDataContext or Bind and returns the control, so several bindings chain on one control.
  /// Calls that need the binding itself go to Eto's BindableExtensions.
  /// </summary>
  static class BindDataContextExtensions
  {
    public static TWidget BindDataContext<TWidget, TContext, TValue>(this TWidget control, Expression<Func<TWidget, TValue>> controlProperty, Expression<Func<TContext, TValue>> contextProperty)
      where TWidget : IBindable
    {
      BindableExtensions.BindDataContext(control, controlProperty, contextProperty);
      return control;
    }

    /// <summary>
    /// defaultContextValue is used while the data context gives no value.
    /// </summary>
    public static TWidget BindDataContext<TWidget, TContext, TValue>(this TWidget control, Expression<Func<TWidget, TValue>> controlProperty, Expression<Func<TContext, TValue>> contextProperty, TValue defaultContextValue)
      where TWidget : IBindable
    {
      BindableExtensions.BindDataContext(control, controlProperty, contextProperty, DualBindingMode.TwoWay, default(TValue), defaultContextValue);
      return control;
    }

    /// <summary>
    /// Binds to the data context's property of that name.
    /// </summary>
    public static TWidget BindDataContext<TWidget, TValue>(this TWidget control, Expression<Func<TWidget, TValue>> controlProperty, string contextPropertyName)
      where TWidget : IBindable
    {
      BindableExtensions.BindDataContext(control, controlProperty, Binding.Property<TValue>(contextPropertyName));
      return control;
    }

    /// <summary>
    /// Binds to a property of the given object.
    /// </summary>
    public static TWidget Bind<TWidget, TObject, TValue>(this TWidget control, Expression<Func<TWidget, TValue>> controlProperty, TObject source, Expression<Func<TObject, TValue>> sourceProperty, DualBindingMode mode)
      where TWidget : IBindable
    {
      BindableExtensions.Bind(control, controlProperty, source, sourceProperty, mode);
      return control;
    }
  }
}

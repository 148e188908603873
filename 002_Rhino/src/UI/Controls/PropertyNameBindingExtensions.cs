using System;
using System.Linq.Expressions;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Data-context bindings that name the control property as a string, as the dimension panels
  /// write them: BindDataContext("Emphasize", nameof(X.IsOverridden)) or
  /// BindDataContext("Emphasize", (X m) => m.IsOverridden). The panels bind one data context to
  /// several view model interfaces, so the value goes through by property name.
  /// </summary>
  static class PropertyNameBindingExtensions
  {
    public static DualBinding<object> BindDataContext(this IBindable control, string controlPropertyName, string contextPropertyName, DualBindingMode mode = DualBindingMode.TwoWay)
    {
      return BindableExtensions.BindDataContext<object>(control, controlPropertyName, contextPropertyName, mode);
    }

    public static DualBinding<object> BindDataContext<TContext, TValue>(this IBindable control, string controlPropertyName, Expression<Func<TContext, TValue>> contextProperty, DualBindingMode mode = DualBindingMode.TwoWay)
    {
      var member = (contextProperty.Body as MemberExpression)?.Member.Name;
      return BindableExtensions.BindDataContext<object>(control, controlPropertyName, member, mode);
    }
  }
}

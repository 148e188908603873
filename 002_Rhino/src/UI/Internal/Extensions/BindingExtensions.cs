/*
 * Adapts Eto bindings on the icon view model's Current node into typed bindings for a toolbar
 * item, a toolbar or an item's left or right macro, plus bindings that keep null from reaching the
 * source. Each adapter is a Convert pair. The getter substitutes a placeholder (a Guid.Empty item
 * or toolbar, or ToolbarMacro.Empty) when the node has another type. The setter hands the edited
 * object back as the node.
 */
using Eto.Forms;
using System;
using System.Linq.Expressions;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.Extensions
{
  internal static class BindingExtensions
  {
    public static IndirectBinding<IToolbarNode> Current => Binding.Property((IconViewModel vm) => vm.Current);

    /// <summary>
    /// The item can be null ToolbarItem
    /// </summary>
    public static IndirectBinding<ToolbarItem> AsItem(this IndirectBinding<IToolbarNode> binding) => binding.Convert(GetItem, SetItem);

    /// <summary>
    /// Any other node, including null, yields a fresh Guid.Empty item on each read, so bound
    /// controls always read a non-null item.
    /// </summary>
    private static ToolbarItem GetItem(IToolbarNode node) => node is ToolbarItem item ? item : new ToolbarItem(Guid.Empty);
    private static IToolbarNode SetItem(ToolbarItem item) => item;

    /// <summary>
    /// The toolbar can be a null NewToolbar
    /// </summary>
    public static IndirectBinding<NewToolBar> AsToolbar(this IndirectBinding<IToolbarNode> binding) => binding.Convert(GetToolbar, SetToolbar);
    private static NewToolBar GetToolbar(IToolbarNode node) => node is NewToolBar item ? item : new NewToolBar(Guid.Empty);
    private static IToolbarNode SetToolbar(NewToolBar item) => item;


    /// <summary>
    /// When left is true the binding uses the item's Left macro, otherwise its Right macro; both
    /// directions write back through SetMacro.
    /// </summary>
    public static IndirectBinding<ToolbarMacro> AsMacro(this IndirectBinding<IToolbarNode> binding, bool left) => left ? binding.Convert(GetLeftMacro, SetMacro) : binding.Convert(GetRightMacro, SetMacro);

    private static ToolbarMacro GetLeftMacro(IToolbarNode node) => node is ToolbarItem item ? item.Left : ToolbarMacro.Empty;
    private static ToolbarMacro GetRightMacro(IToolbarNode node) => node is ToolbarItem item ? item.Right : ToolbarMacro.Empty;
    /// <summary>
    /// A written macro is resolved to its parent item when it has one; otherwise a NonExistantNode
    /// is written in its place.
    /// </summary>
    private static IToolbarNode SetMacro(ToolbarMacro macro) => macro.TryGetParent(out ToolbarItem item) ? item : new NonExistantNode();


    public static IndirectBinding<T> AsNullable<T>(this IndirectBinding<T> binding) where T : class, new()
    {
      // Reads pass through unchanged; a null written by the control becomes new T(), so the source
      // never receives null.
      return binding.Convert(t => t, nt => nt ?? new T());
    }

    public static IndirectBinding<T> AsNullable<T>(this IndirectBinding<T> binding, Func<T> constructor) where T : class
    {
      // Same as the overload above, but the replacement for a written null comes from constructor,
      // so types without the new() constraint can be used.
      return binding.Convert(t => t, nt => nt ?? constructor.Invoke());
    }
  }
}

using Eto.Drawing;
using Eto.Forms;
using System.Diagnostics.CodeAnalysis;
using static Rhino.UI.Controls.RhinoLayout;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// A special-purpose <see cref="Eto.Forms.Panel"/> used to contain <see cref="TableLayout"/>s, other Panels or GroupBoxes, and
  /// other contents, as well as one or more <see cref="RhinoButtonRow"/>s near the bottom of a dialog for buttons.  
  /// </summary>
  /// <remarks>
  /// It's not necessary to use a RhinoDialogPanel everywhere in a dialog, but slightly less layout calculation is necessary if you use one
  /// at the element's designed root, giving it the full width of the dialog and letting it make all of its child controls smaller than itself.
  /// It's also possible to mix and match different directions of TableLayout or StackLayout in different places throughout the dialog,
  /// but in that case all of the children of a given StackLayout will take up the same amount of space in the orthogonal dimension;
  /// similarly, if all the children of a TableLayout (by row or column, depending on orientation) specify <see cref="StackLayout.Resizable">Resizable</see> = false, 
  /// all of the children of the TableLayout (each row or column, depending on orientation) will take up the same amount of space in the orthogonal dimension.
  /// This means that an outer StackLayout or TableLayout will define all of the inner widths (if vertical) or heights (if horizontal).
  /// </remarks>
  public class RhinoDialogPanel : Panel
  {
    /// <summary>
    /// Returns a new <see cref="RhinoDialogPanel"/> with padding build to accommodate most dialogs;
    /// spacing of zero is <see cref="PaddingType.Dialog">standard to dialogs</see>.
    /// </summary>
    public RhinoDialogPanel()
    {
      // Only padding is set; spacing comes from the layouts placed inside the panel.
      Padding = RhinoLayout.Padding(PaddingType.Dialog);
    }
  }

  /// <summary>
  /// A <see cref="Eto.Forms.Scrollable"/> that is designed to be used in a layout <see cref="RhinoDialogTableLayout">like
  /// any other <see cref="RhinoDialogPanel"/></see> and contain a <see cref="RhinoDialogTableLayout"/> with (possibly) a
  /// <see cref="RhinoGroupBox"/> as its <see cref="Eto.Forms.Scrollable.Content"/>.
  /// </summary>
  /// <remarks>
  /// Be sure to set <see cref="Eto.Forms.Control.Visible"/> = false in the scrollable when
  /// it's going to be rearranged, to avoid a lot of greasy visual artifacts.
  /// </remarks>
  public class RhinoScrollableDialogPanel : Scrollable
  {
    /// <summary>
    /// Returns a new <see cref="RhinoScrollableDialogPanel"/> embeddable in a layout like
    /// any other <see cref="RhinoDialogPanel"/>.
    /// </summary>
    public RhinoScrollableDialogPanel(PaddingType paddingType = PaddingType.Dialog)
    {
      Padding = RhinoLayout.Padding(paddingType);
      // This overload always draws a line border; use the bool overload to omit it.
      Border = BorderType.Line;
    }

    /// <summary>
    /// Returns a new <see cref="RhinoScrollableDialogPanel"/> embeddable in a layout like
    /// any other <see cref="RhinoDialogPanel"/>.
    /// </summary>
    public RhinoScrollableDialogPanel(bool border)
    {
      Padding = RhinoLayout.Padding(PaddingType.Dialog);
      Border = border ? BorderType.Line : BorderType.None;
    }
  }

  /// <summary>
  /// A <see cref="Eto.Forms.Scrollable"/> that is designed to be used in a layout <see cref="RhinoTableLayout">like
  /// any other <see cref="RhinoPanel"/></see>.
  /// </summary>
  /// <remarks>
  /// Be sure to set <see cref="Eto.Forms.Control.Visible"/> = false in the scrollable when
  /// it's going to be rearranged, to avoid a lot of greasy visual artifacts.
  /// </remarks>
  public class RhinoPanelScrollable : Scrollable
  {
    /// <summary>
    /// Returns a new <see cref="RhinoPanelScrollable"/> embeddable in a layout like
    /// any other <see cref="RhinoPanelTableLayout"/> or <see cref="RhinoDialogTableLayout"/>.
    /// </summary>
    public RhinoPanelScrollable()
    {
      // No padding or border so it nests inside an already padded layout without doubling the
      // margins.
      Padding = Eto.Drawing.Padding.Empty;
      Border = BorderType.None;
    }
  }

  /// <summary>
  /// A <see cref="TableLayout"/> with padding and spacing specified by <see cref="PaddingType"/> and <see cref="SpacingType"/>.
  /// </summary>
  public class RhinoTableLayout : TableLayout
  {
    /// <summary>
    /// Sets up a new Rhino table layout with the specified <see cref="Eto.Drawing.Padding"/>
    /// and <see cref="Eto.Drawing.Size"/> (for spacing).</summary>
    public RhinoTableLayout(PaddingType padding, SpacingType spacing)
    {
      // Either argument outside its enum throws ArgumentException from RhinoLayout.
      Padding = RhinoLayout.Padding(padding);
      Spacing = RhinoLayout.Spacing(spacing);
    }
  }

  /// <summary>
  /// A <see cref="TableLayout"/> with padding for containing in a dialog.
  /// </summary>
  /// <remarks>
  /// It's often better to use a RhinoDialogPanel instead of a RhinoDialogTableLayout directly, since (depending on what part of the dialog you're laying out), you may
  /// two have panels laid out (and thus be double-padding).  Let the RhinoDialogPanel manage the padding from the dialog and use RhinoTableLayout/RhinoDialogTableLayout
  /// (or RhinoStackLayout) as needed within the RhinoDialogPanel to arrange the elements of the panel.
  /// </remarks>
  public class RhinoDialogTableLayout : RhinoTableLayout
  {
    /// <summary>
    /// A TableLayout sized and spaced for containing in a Dialog, optionally embedded in a RhinoDialogPanel.
    /// </summary>
    /// <param name="embeddedInRhinoDialogPanel">if true, indicates that the TableLayout is intended to be the content of a <see cref="RhinoDialogPanel"/>,
    /// from which it will get its desired padding <see cref="PaddingType.Dialog">specified by Rhino</see>.  If false, the TableLayout will configure itself
    /// to the default dialog padding.</param>
    /// <remarks>If the Dialog will have more than one <see cref="TableLayout"/> to arrange controls in the dialog, design its root control to be a
    /// <see cref="RhinoDialogPanel"/> which will add the appropriate padding and provide the <see cref="IStackLayoutContainer.Items">Items</see> in which to embed
    /// the layout (or layouts) that provide its content; then use <see cref="RhinoPanelTableLayout"/> or <see cref="RhinoTableLayout"/>
    /// for the nested layouts so they don't add unnecessary additional padding.</remarks>
    /// <seealso cref="RhinoDialogPanel"/>
    public RhinoDialogTableLayout(bool embeddedInRhinoDialogPanel) : base(embeddedInRhinoDialogPanel ? PaddingType.None : PaddingType.Dialog, SpacingType.Dialog)
    {
    }
  }

  /// <summary>
  /// A <see cref="TableLayout"/> for containing child layouts within a Rhino Panel.
  /// </summary>
  public class RhinoPanelTableLayout : RhinoTableLayout
  {
    /// <summary>
    /// A TableLayout for containing in a panel, providing <see cref="PaddingType.RhinoPanel">a standard amount
    /// of padding</see> from the panel.
    /// </summary>
    public RhinoPanelTableLayout() : base(PaddingType.RhinoPanel, SpacingType.Panel)
    {
    }
  }

  /// <summary>
  /// A <see cref="TableLayout"/> for containing child layouts within a Rhino Options page.
  /// </summary>
  public class RhinoPropertiesPageTableLayout : RhinoTableLayout
  {
    /// <summary>
    /// A TableLayout for containing in a panel, providing <see cref="PaddingType.RhinoPanel">a standard amount
    /// of padding</see> from the panel.
    /// </summary>
    public RhinoPropertiesPageTableLayout() : base(PaddingType.RhinoPropertiesPage, SpacingType.PropertiesPage)
    {
    }
  }

  /// <summary>
  /// An empty <see cref="Panel"/> whose padding is indented from the standard padding for dialogs.
  /// </summary>
  /// <remarks>
  /// Embed a group of controls in a RhinoIndentedPanel to indented relative to its surrounding context.
  ///
  /// Note that it's not generally advisable to use a RhinoIndentedPanel between the <see cref="RhinoDialogPanel"/> root
  /// panel and a <see cref="TableLayout"/> that provides a nested layout within the root--the RhinoDialogPanel doesn't
  /// provide any inset from its parent, so a non-indented layout is called for.
  /// </remarks>
  /// <seealso cref="RhinoDialogPanel"/>
  public class RhinoIndentedPanel : Panel
  {
    /// <summary>
    /// Indented panel for dialog with spacing based on <see cref="SpacingType.Dialog"/> and dialog
    /// <see cref="PaddingType"/>.
    /// </summary>
    public RhinoIndentedPanel()
    {
      // Insets only the left edge by 8, with no top, right or bottom padding.
      Padding = RhinoLayout.Padding(PaddingType.Indented);
    }
  }

  /// <summary>
  /// An empty <see cref="TableLayout"/> whose padding is indented from the standard padding for dialogs.
  /// </summary>
  public class RhinoIndentedTableLayout : TableLayout
  {
    /// <summary>
    /// Indented panel for dialog with spacing based on <see cref="SpacingType.Dialog"/> and dialog
    /// <see cref="PaddingType"/>.
    /// </summary>
    public RhinoIndentedTableLayout(SpacingType spacingType)
    {
      Padding = RhinoLayout.Padding(PaddingType.Indented);
      Spacing = RhinoLayout.Spacing(spacingType);
    }
  }
}

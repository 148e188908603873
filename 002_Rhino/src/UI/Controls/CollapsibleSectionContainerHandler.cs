using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects.Custom;

using System.Collections.Generic;

namespace Rhino.UI.Controls
{
  // Disable nullable warnings for etoforms
#nullable disable

  /// <summary>
  /// Defines a collapsible section control handler.
  /// </summary>
  [SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
  public class CollapsibleSectionContainerHandler : ThemedContainerHandler<StackLayout, EtoCollapsibleSectionHolder.SectionContainer, Expander.ICallback>, EtoCollapsibleSectionHolder.SectionContainer.IHandler
  {
    private ExpanderHeader ExpanderHandler { get; }
    private Panel ContentPanel => ExpanderHandler.ContentPanel;

    /// <summary>
    /// Gets a value indicating whether this instance is collapsible.
    /// </summary>
    /// <value><c>true</c> if collapsible; otherwise, <c>false</c>.</value>
    public bool Collapsible => Widget?.Interface?.Collapsible ?? false;

    /// <summary>
    /// Gets the caption.
    /// </summary>
    /// <value>The caption.</value>
    public string Caption => Widget?.Interface?.Caption.Local ?? string.Empty;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="Expander"/> is expanded.
    /// </summary>
    /// <value><c>true</c> if expanded; otherwise, <c>false</c>.</value>
    public bool Expanded
    {
      get { return ExpanderHandler.Expanded; }
      set { ExpanderHandler.Expanded = value; }
    }

    /// <summary>
    /// Gets or sets the header.
    /// </summary>
    /// <value>The header.</value>
    public Control Header
    {
      get { return ExpanderHandler.Header.Content; }
      set { ExpanderHandler.SetHeaderContent(value); }
    }

    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    /// <value>The content.</value>
    [Browsable(false)]
    public Control Content
    {
      get => ContentPanel.Content;
      set => ContentPanel.Content = value;
    }

    /// <summary>
    /// The divider
    /// </summary>
    public Divider Divider => ExpanderHandler.Divider;

    /// <summary>
    /// Get or set the padding around the items in the layout
    /// </summary>
    /// <value>The padding.</value>
    [DefaultValue(typeof(Padding), "0,0,0,0")]
    public Padding Padding
    {
      get => ContentPanel.Padding;
      set => ContentPanel.Padding = value;
    }

    /// <inheritdoc/>
    public Size MinimumSize
    {
      get => Control.MinimumSize;
      set => Control.MinimumSize = value;
    }

    /// <inheritdoc/>
    public ContextMenu ContextMenu
    {
      get { return Control.ContextMenu; }
      set { Control.ContextMenu = value; }
    }

    /// <inheritdoc/>
    public override void AttachEvent(string id)
    {
      // Expander.ExpandedChangedEvent is deliberately swallowed; the constructor already forwards
      // ExpanderHeader.ExpandedChanged to the callback, so base wiring would be redundant.
      switch(id)
      {
        // Need to wire up events ourselves for Expander
        case Expander.ExpandedChangedEvent:
          break;

        default:
          base.AttachEvent(id);
          break;
      }
    }

    /// <summary>
    /// Kept only so existing callers compile; it does nothing, so buttons passed here never appear.
    /// </summary>
    [Obsolete("AddButtons is deprecated, please use AddHeaderButtons instead.")]
    public void AddButtons(IHeaderButtonHandler hbh) { }

    /// <summary>
    /// Replaces the whole header layout, so calling it twice leaves only the last set of buttons.
    /// </summary>
    public void AddHeaderButtons(List<ButtonDrawable> buttonDrawables)
    {
      ExpanderHandler.AddButton(buttonDrawables);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CollapsibleSectionContainerHandler"/> class.
    /// </summary>
    public CollapsibleSectionContainerHandler()
    {
      // Control must be the header before any property setter below runs, since they all route
      // through ExpanderHandler.
      ExpanderHandler = new ExpanderHeader();
      ExpanderHandler.ExpandedChanged += (sender, args) =>
      {
        Callback.OnExpandedChanged(Widget, EventArgs.Empty);
      };

      Control = ExpanderHandler;

      // Gives the header an initial Label so later caption changes reuse it instead of allocating
      // a new one.
      Header = "";

#pragma warning disable CS0618
      // Collapsible, caption and expanded state come from the widget's interface, which is only
      // reliable once content has loaded.
      ContentPanel.LoadComplete += (sender, args) =>
      {
        // Set before Expanded: a non-collapsible section forces Expanded to true here, and the
        // saved state below may then override it.
        ExpanderHandler.Collapsible = Collapsible;

        Header = Caption;
        if (Widget?.Interface is ICollapsibleSection section)
          Expanded = HolderUtil.IsExpanded(section);
      };
#pragma warning restore CS0618
    }
  }
}

using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  // Disable nullable warnings for etoforms
#nullable disable

  /// <summary>
  /// Defines a section with a header.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
  public class EtoExpanderHandler :
    ThemedContainerHandler<StackLayout, Expander, Expander.ICallback>,
    Expander.IHandler
  {
    ExpanderHeader ExpanderHeader { get; }
    Panel ContentPanel => ExpanderHeader.ContentPanel;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="Expander"/> is expanded.
    /// </summary>
    /// <value><c>true</c> if expanded; otherwise, <c>false</c>.</value>
    public bool Expanded
    {
      get { return ExpanderHeader.Expanded; }
      set { ExpanderHeader.Expanded = value; }
    }

    /// <summary>
    /// Gets or sets the header.
    /// </summary>
    /// <value>The header.</value>
    public Control Header
    {
      get { return ExpanderHeader.Header.Content; }
      set { ExpanderHeader.SetHeaderContent(value); }
    }

    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    /// <value>The content.</value>
    [Browsable(false)]
    public Control Content
    {
      get { return ContentPanel.Content; }
      set { ContentPanel.Content = value; }
    }

    /// <summary>
    /// The divider
    /// </summary>
    public Divider Divider => ExpanderHeader.Divider;

    /// <summary>
    /// Get or set the padding around the items in the layout
    /// </summary>
    /// <value>The padding.</value>
    [DefaultValue(typeof(Padding), "0,0,0,0")]
    public Padding Padding
    {
      get { return ContentPanel.Padding; }
      set { ContentPanel.Padding = value; }
    }

    /// <inheritdoc/>
    public Size MinimumSize
    {
      get { return Control.MinimumSize; }
      set { Control.MinimumSize = value; }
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
    /// Initializes a new instance of the <see cref="EtoExpanderHandler"/> class.
    /// </summary>
    public EtoExpanderHandler()
    {
      ExpanderHeader = new ExpanderHeader();
      ExpanderHeader.ExpandedChanged += (sender, args) =>
      {
        Callback.OnExpandedChanged(Widget, EventArgs.Empty);
      };

      Control = ExpanderHeader;

    }
  }
}

using System;
using System.Collections.Generic;
using Rhino.Display;
using Rhino.Render;

namespace Rhino.UI.Controls.ThumbnailUI
{
  /// <summary>
  /// One entry of a content thumbnail list: the render content it shows, its name and preview
  /// image, the in-use marker with its colours, selection, free-text tags, and its place in the
  /// content tree (Parent, Children). The view model fills it; ThumbnailView, the new-content
  /// drop-down and the bread crumb read it.
  /// </summary>
  class InternalThumbData
  {
    public Guid Id { get; set; }
    public string Name { get; set; }
    public RenderContent Content { get; set; }
    public System.Drawing.Bitmap Image { get; set; }
    public PreviewAppearance PreviewAppearance { get; set; }
    public bool Selected { get; set; }
    /// <summary>
    /// True when a content below this one in the tree is selected.
    /// </summary>
    public bool ChildSelected { get; set; }
    public bool InUse { get; set; }
    /// <summary>
    /// Colours of the in-use marker's parts.
    /// </summary>
    public List<Color4f> InUseColor { get; set; } = new List<Color4f>();
    public List<string> Tags { get; set; }
    public InternalThumbData Parent { get; set; }
    /// <summary>
    /// Null until the first child is added.
    /// </summary>
    public List<InternalThumbData> Children { get; set; }
  }
}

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
  class InternalThumbData : System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Raised when Selected changes, with the property name "Selected".
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Thumb width in pixels for a preview size: small 32, large 64, any other size 48; the shape
    /// does not change it.
    /// </summary>
    public static int GetPreviewWidth(Rhino.Render.DataSources.Sizes size, Rhino.Render.DataSources.Shapes shape)
    {
      switch (size)
      {
        case Rhino.Render.DataSources.Sizes.None: return 0;
        case Rhino.Render.DataSources.Sizes.Small: return 32;
        case Rhino.Render.DataSources.Sizes.Large: return 64;
        default: return 48;
      }
    }

    /// <summary>
    /// Thumbs are square: the height is the width.
    /// </summary>
    public static int GetPreviewHeigth(Rhino.Render.DataSources.Sizes size, Rhino.Render.DataSources.Shapes shape)
    {
      return GetPreviewWidth(size, shape);
    }

    public Guid Id { get; set; }
    public string Name { get; set; }
    public RenderContent Content { get; set; }
    public System.Drawing.Bitmap Image { get; set; }
    public PreviewAppearance PreviewAppearance { get; set; }
    private bool m_selected;
    public bool Selected
    {
      get { return m_selected; }
      set
      {
        if (m_selected != value)
        {
          m_selected = value;
          PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Selected)));
        }
      }
    }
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

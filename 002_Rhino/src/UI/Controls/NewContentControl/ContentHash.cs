using System;
using System.Drawing;
using Rhino.Render;

namespace Rhino.UI.Controls.NewContentControl
{
  /// <summary>
  /// The last preview made for a content: the content's render hash when it was made, the preview
  /// job's signature and the image, so a preview is made again only when the content changed.
  /// </summary>
  class ContentHash
  {
    public Guid Id { get; set; }
    public uint Hash { get; set; }
    public PreviewJobSignature PJS { get; set; }
    public Bitmap Bitmap { get; set; }
  }
}

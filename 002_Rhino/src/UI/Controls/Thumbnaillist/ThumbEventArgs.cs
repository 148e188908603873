/*
 * Event data holding one ThumbEvent value in a public field. The default constructor leaves it at
 * the enum's default until the sender sets it.
 */
using System;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects.Tables;
using Rhino.Render.ChangeQueue;
using Rhino.UI.Controls.ThumbnailUI;

namespace Rhino.UI.Controls.Thumbnaillist
{
  class ThumbEventArgs : EventArgs
  {
    public ThumbEvent EventValue;
    public ThumbEventArgs()
      : base()
    {
    }
  }
}

using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls.NewContentControl
{
   /// <summary>
   /// Event data for hovering over a tree node: the node and the pointer location.
   /// </summary>
   internal class MouseHoverEventArgs : EventArgs
   {
      /// <summary>
      /// Gets the location of the mouse pointer.
      /// </summary>
      public PointF Point
      {
         get;
         private set;
      }


      /// <summary>
      /// Gets the CustomTreeGridItem under the mouse pointer.
      /// </summary>
      public CustomTreeGridItem TreeItem
      {
         get;
         private set;
      }

      public MouseHoverEventArgs(CustomTreeGridItem tree_item, PointF point) : base()
      {
         TreeItem = tree_item;
         Point = point;
      }
   }
}

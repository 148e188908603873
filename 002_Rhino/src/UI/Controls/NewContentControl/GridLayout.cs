/*
 * A TableLayout that carries the view's thumbnail collection, item-control list, thumbnail size
 * and display mode, all handed in by the constructor; the view adds the item rows to it and then
 * places the whole layout as one row of its own outer table.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Rhino.UI.Controls.ThumbnailUI;
using Eto.Drawing;
using Eto.Forms;
using Label = Eto.Forms.Label;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Size = Eto.Drawing.Size;
using Rhino.UI.Controls.Thumbnaillist;

namespace Rhino.UI.Controls.NewContentControl
{
   class GridLayout : TableLayout
   {

      private IRhRdkThumbnailList_Modes m_mode;
      private Eto.Drawing.Size m_thumbnail_size;
      private ObservableCollection<InternalThumbData> m_collection;
      private ArrayList m_collection_items;


      /**
       * sets the ControlMode.
       */
      public IRhRdkThumbnailList_Modes Mode
      {
         set
         {
            // Assigning the current mode again leaves the field untouched; a new mode is only
            // stored, with no relayout here.
            if (value != m_mode)
            {
               m_mode = value;
            }
         }
         get
         {
            return m_mode;
         }
      }

      public GridLayout(ObservableCollection<InternalThumbData> collection, IRhRdkThumbnailList_Modes m, Eto.Drawing.Size size, ArrayList list)
      {
         m_collection_items = list;
         m_collection = collection;
         m_thumbnail_size = size;
         m_mode = m;
      }

   }
}

/*
 * A tree grid node that carries a key string, a display name and an image alongside the standard
 * tree behaviour; the view fills these from each child content's id, name and a 16 by 16 icon.
 */
using Eto.Forms;
using Image = Eto.Drawing.Image;

namespace Rhino.UI.Controls.NewContentControl
{
   class CustomTreeGridItem : TreeGridItem
   {
      private string m_key;
      private string m_name;
      private Image m_image;

      public string Key
      {
         set
         {
            m_key = value;
         }
         get
         {
            return m_key;
         }
      }

      public string Name
      {
         get
         {
            return m_name;
         }
         set
         {
            m_name = value;
         }
      }

      public Image Image
      {
         get
         {
            return m_image;
         }
         set
         {
            m_image = value;
         }
      }
      
   }
}

/*
 * Builds one button in the object properties navigation panel that stands for a page instance. A
 * click sends the page id to the panel, or an empty Guid if no page is set. The button shows
 * either a resized icon or text, sized from a native image size that is cached after the first
 * nonzero read. It can switch between a highlight color and the background color it had when it
 * was constructed.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Color = Eto.Drawing.Color;

namespace Rhino.UI.ObjectProperties
{
  internal class NavigationButton : Button
  {
    readonly Color m_original_color;
    PageInstance m_page_instance;
    static System.Drawing.Size g_image_size = System.Drawing.Size.Empty;

    public NavigationButton(PropertiesEditorPanel navigationPanel, PageInstance instance)
    {
      Click += (sender,e) => navigationPanel.OnClick(m_page_instance?.PageId ?? Guid.Empty);

      ImagePosition = ButtonImagePosition.Overlay;
      FromPageInstance(instance);
      // Captured after FromPageInstance so that the restored color is the one the button had once
      // fully set up.
      m_original_color = BackgroundColor;
    }

    public void SetBackgroundColor(bool isCurrentPage)
    {
      BackgroundColor = isCurrentPage ? HotButtonColor : m_original_color;
    }

    Color HotButtonColor
    {
      get
      {
        // macOS uses the system highlight color, other platforms use the mouse-over paint color
        // from the appearance settings.
        return Rhino.Runtime.HostUtils.RunningOnOSX ? SystemColors.Highlight : ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.MouseOverControlEnd).ToEto();
      }
    }

    public void FromPageInstance(PageInstance instance)
    {
      m_page_instance = instance;
      Text = instance.Text;
      ToolTip = instance.Text;

      if(instance.EtoIcon == null)
      {
        // A width of -1 lets the width follow the text, while the height matches icon buttons plus
        // a 4-pixel margin.
        Size = new Size(-1, ButtonImageSize.Height + 4);
        return;
      }

      Image = instance.EtoIcon;
      if (instance.EtoIcon != null)
        Image = instance.EtoIcon.WithSize(new Size(ButtonImageSize.Width, ButtonImageSize.Height));
      // Icon buttons clear their text, so the page name remains visible only in the tooltip.
      Text = string.Empty;
      Size = new Size(ButtonImageSize.Width + 4, ButtonImageSize.Height + 4);
    }

    public static System.Drawing.Size ButtonImageSize
    {
      get
      {
        // If the native call returns zero sizes, the value stays empty and is queried again on the
        // next read.
        if(g_image_size.IsEmpty)
        {
          int width = 0, height = 0;
          UnsafeNativeMethods.IRhinoPropertiesPanelPage_ImageSize(ref width, ref height, false);
          g_image_size.Width = width;
          g_image_size.Height = height;
        }
        return g_image_size;
      }
    }

    public PageInstance PageInstance { get { return m_page_instance; } }
  }
}

/*
 * Menu entry for one child content in the arrow menu. It shows the child's name and a 16x16 icon,
 * and on execution makes that child the breadcrumb's selection through the view model.
 */
using Rhino.Render;
using System;
using System.Drawing;
using System.Linq;

namespace Rhino.UI.Controls.BreadCrumb
{
  class BreadCrumbArrowContextMenuCommand : Eto.Forms.Command
  {
    BreadCrumb m_breadcrumb;
    RenderContent m_content;
    public BreadCrumbArrowContextMenuCommand(RenderContent content, BreadCrumb breadcrumb)
    {
      m_breadcrumb = breadcrumb;
      m_content = content;
      MenuText = content.Name;
      Bitmap icon;
      content.Icon(new Size(16,16), out icon);
      Image = icon.ToEto().WithSize(16,16);
    }

    protected override void OnExecuted(EventArgs e)
    {
      base.OnExecuted(e);

      RenderContentCollection collection = new RenderContentCollection();
      collection.Append(m_content);
      m_breadcrumb.SelectContents(collection);
    }
  }
}

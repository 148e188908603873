/*
 * Context menu entry for one breadcrumb menu task. It holds only the task id, kind and on-item
 * flag, plus its text, enabled state and icons. When chosen, it asks the breadcrumb for a fresh
 * task origin factory and rebuilds the task collection. It then runs the task whose id matches and
 * disposes the factory.
 */
using Rhino.Render;
using Rhino.UI.Controls.ThumbnailUI;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace Rhino.UI.Controls.BreadCrumb
{
  class BreadCrumbContextMenuCommand : Eto.Forms.Command
  {
    Guid m_task_uuid;
    RenderContentKind m_kind;
    bool m_bOnItem;
    BreadCrumb m_breadcrumb;

    System.Drawing.Bitmap m_ImgOut;
    System.Drawing.Bitmap m_ImgIn;

    public BreadCrumbContextMenuCommand(Guid task_uuid, bool bOnItem, string menu_string, RenderContentKind kind, Bitmap img_out, Bitmap img_in, bool bEnabled, BreadCrumb breadcrumb)
    {
      m_task_uuid = task_uuid;
      m_kind = kind;
      m_bOnItem = bOnItem;
      m_breadcrumb = breadcrumb;
      MenuText = menu_string;
      Enabled = bEnabled;

      if (img_in != null)
      {
        m_ImgIn = img_in;
      }
      if (img_out != null)
      {
        m_ImgOut = img_out;
        Image = m_ImgOut.ToEto();
      }

      if(m_ImgOut != null)
      {
        Image = m_ImgOut.ToEto();
      }
    }
    protected override void OnExecuted(EventArgs e)
    {
      base.OnExecuted(e);

      MenuTaskOriginFactory factory = m_breadcrumb.GetTaskOriginFactory(m_bOnItem);
      MenuTaskCollection task_collection = new MenuTaskCollection();
      MenuTaskOrigin origin = factory.Origin();
      task_collection.Build(origin, m_bOnItem);
      for (int i = 0; i < task_collection.Count(); i++)
      {
        var task = task_collection.Task(i);
        // Ids are compared through their string forms. Only the first matching task runs, and
        // nothing runs if no task matches.
        if(task.Id().ToString().CompareTo(m_task_uuid.ToString()) == 0)
        {
          task.UserExecute(origin);
          break;
        }
      }
      factory.Dispose();
    }
  }
}

/*
 * An Eto menu command that is either a separator or a menu entry tied to one task id. When the
 * entry runs, it rebuilds the thumbnail list's menu tasks from an item, list or add-button origin
 * and executes the task whose id matches the stored one. For the show-units task, the image chosen
 * at construction reflects the list's current ShowUnits state.
 */
using System;
using System.Drawing;
using Rhino.Render;

namespace Rhino.UI.Controls.Thumbnaillist
{
  class ContextMenuCommand : Eto.Forms.Command
  {
    private Guid m_task_uuid;
    private RenderContentKind m_kind;
    private bool m_bOnItem;
    private ThumbnailList m_thumb_list;
    private bool m_bAddButton;
    
    private System.Drawing.Bitmap m_ImgOut;
    private System.Drawing.Bitmap m_ImgIn;

    private bool m_bIsSeparator;

    public static Guid uuidTaskMoreTypes = new Guid("8ec008b4-ab84-4bc8-8445-c5f510b08521");
    public static Guid uuidTaskPreviewShowUnits = new Guid("7008D4B3-A575-4631-BB18-6699F80077F2");

    public bool IsSeparator
    {
      get
      {
        return m_bIsSeparator;
      }
    }

    /// <summary>
    /// The parameterless form creates a separator entry; its other fields keep their defaults.
    /// </summary>
    public ContextMenuCommand()
    {
      m_bIsSeparator = true;
    }

    public ContextMenuCommand(Guid task_uuid, bool bOnItem, string menu_string,
      RenderContentKind kind, System.Drawing.Bitmap img_out, System.Drawing.Bitmap img_in, bool bEnabled, ThumbnailList thumbList, bool bAddButton)
    {
      m_task_uuid = task_uuid;
      m_kind = kind;
      m_bOnItem = bOnItem;
      m_thumb_list = thumbList;

      MenuText = menu_string;
      Enabled = bEnabled;

      m_bIsSeparator = false;

      m_bAddButton = bAddButton;

      // The in image is kept only for the show-units task, which uses it when units are shown.
      if (img_in != null)
      {
        m_ImgIn = img_in;
      }

      if (img_out != null)
      {
        m_ImgOut = img_out;
        Image = m_ImgOut.ToEto();
      }

      // For example, when ShowUnits is true and img_in is given, the entry shows the in image. If
      // img_in is null, the out image assigned above remains.
      if (task_uuid.ToString().CompareTo(uuidTaskPreviewShowUnits.ToString()) == 0)
      {
        if (thumbList.ShowUnits)
        {
          if (img_in != null)
          {
            Image = m_ImgIn.ToEto();
          }
        }
        else
        {
          if (m_ImgOut != null)
          {
            Image = m_ImgOut.ToEto();
          }
        }
      }
      else
      {
        if (m_ImgOut != null)
        {
          Image = m_ImgOut.ToEto();
        }
      }
    }

    protected override void OnExecuted(EventArgs e)
    {
      base.OnExecuted(e);

      // The factory is created on each execution and disposed only after the matching task has
      // run, so the origin stays usable during the task.
      var factory = m_thumb_list.GetTaskOriginFactory(m_bOnItem);

      var tasks = new MenuTaskCollection();

      MenuTaskOrigin origin;
      // Add-button commands build their origin from the view model's content kind instead of the
      // factory's default origin.
      if (m_bAddButton)
      {
        origin = factory.NewButtonTaskOrigin(m_thumb_list.ViewModel.Kind);
      }
      else
      {
        origin = factory.Origin();
      }

      tasks.Build(origin, m_bOnItem);

      // The loop scans in order and stops at the first task whose id matches. If no id matches,
      // nothing runs.
      for (int t = 0; t < tasks.Count(); t++)
      {
        var task = tasks.Task(t);

        if (task.Id().ToString().CompareTo(m_task_uuid.ToString()) == 0)
        {
          task.UserExecute(origin);
          break;
        }
      }

      factory.Dispose();
    }
  }
}

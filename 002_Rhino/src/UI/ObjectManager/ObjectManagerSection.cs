using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectManager
{
  abstract class ObjectManagerSection : EtoCollapsibleSection3
  {
    protected override void Dispose(bool disposing)
    {
      // The node access reference is released before base disposal.
      NodeAccess = null;
      base.Dispose(disposing);
    }
    /// <summary>
    /// Bit values match the flags passed to UpdateView; layout updates have no handler here.
    /// </summary>
    private enum UpdateViewFlags
    {
      updv_DisplayData = 1,
      updv_EnableDisable = 2,
      updv_UpdateLayout = 4,
    }
    public IObjectManagerNodeAccess NodeAccess { get; set; }

    /// <summary>
    /// This function populates the section with data from the selected nodes
    /// </summary>
    public virtual void DisplayData()
    {
    }

    /// <summary>
    /// This function enables and disables the various controls based on the
    /// selected nodes and the type of data in those nodes
    /// </summary>
    public virtual void EnableDisableControls()
    {
    }

    /// <summary>
    /// Data is refreshed before controls are enabled or disabled, so enabling sees the new data;
    /// other bits are ignored.
    /// </summary>
    public override void UpdateView(uint flags)
    {
      var view_flags = (UpdateViewFlags)flags;
      if (view_flags.HasFlag(UpdateViewFlags.updv_DisplayData))
        DisplayData();
      if (view_flags.HasFlag(UpdateViewFlags.updv_EnableDisable))
        EnableDisableControls();
    }
  }
}

/*
 * Provides the one header button for a texture-mapping position row. Index 0 gets a 20×20 pick
 * icon, chosen for dark or light mode, and the tooltip "Select point". Clicking it runs a point
 * pick inside the page's ModifyPage callback and hands the picked point to the view model's
 * SetXyzPos. OnButtonClicked and ButtonDetails return false for any other index.
 */
using System.Drawing;

using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using Rhino.Input.Custom;
using Rhino.Input;
using Rhino.Runtime;

namespace Rhino.UI.ObjectProperties
{
  internal class PoistionHeaderButtonHandler : IHeaderButtonHandler
  {
    private TextureMappingViewModel m_vm;
    private TextureMappingPropertiesPage m_page;
    public PoistionHeaderButtonHandler(TextureMappingViewModel viewmodel, TextureMappingPropertiesPage page)
    {
      m_vm = viewmodel;
      m_page = page;
    }

    public void DeleteThis()
    {

    }

    public bool OnButtonClicked(int index)
    {
      if (index == 0)
      {
        m_page.ModifyPage((args) =>
        {
          var get_point1 = new GetPoint();
          get_point1.SetCommandPrompt(Localization.LocalizeString("Position", 733));
          get_point1.ClearCommandOptions();
          // Only a picked point updates the view model; a cancel or any other result leaves the
          // position unchanged.
          if (get_point1.Get() == GetResult.Point)
          {
            Point3d point3d = get_point1.Point();
            m_vm.SetXyzPos(point3d);
          }
        }
        );
        {
          return true;
        }
      }
      return false;
    }

    public bool ButtonDetails(int index, ref Bitmap iconOut, ref string sToolTipOut)
    {
      if (index == 0)
      {
        sToolTipOut = Localization.LocalizeString("Select point", 2490);
        var svg_str = ImageResources.SvgFromResourceId(HostUtils.RunningInDarkMode ? "Rhino.UI.Resources.svg.pick_darkmode.svg" : "Rhino.UI.Resources.svg.pick.svg", typeof(ImageResources).Assembly);

        if (string.IsNullOrEmpty(svg_str))
        {
          return false;
        }

        iconOut = ImageResources.CreateSysDrawingBitmap(svg_str, 20, 20, false);

        if (iconOut == null)
        {
          return false;
        }

        return true;
      }
      return false;
    }
    /// <summary>
    /// Neither the index nor the header rectangle is used, so every call returns the same 20×20
    /// rectangle at the origin.
    /// </summary>
    public Rectangle ButtonRect(int index, Rectangle rectHeader)
    {
      return new Rectangle(0, 0, 20, 20);
    }
  }
}

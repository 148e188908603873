/*
 * Holds one layout page's row data for a page list: names, page number, view id and runtime serial
 * number, with 16x16 page and checkmark icons loaded once at construction;
 * OrderedLayoutPageSelection pairs a page view serial number with a group id.
 */
using System;
using Rhino.Resources;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Forms.ViewModels
{
  internal class PageViewItem : ViewModel
  {
    public PageViewItem()
    {
      PageIconImage = Assets.Rhino.Eto.Icons.TryGet(
        ResourceIds.ViewLayoutPng,
        UI.Internal.TabPanels.ExtensionMethods.ToEto(new System.Drawing.Size(16, 16)));

      m_check_image = Assets.Rhino.Eto.Icons.TryGet(
        ResourceIds.CheckmarkPng,
        UI.Internal.TabPanels.ExtensionMethods.ToEto(new System.Drawing.Size(16, 16)));
    }

    public string PageViewName { get; set; }
    public string PageName { get; set; }
    public int PageNumber { get; set; }
    public Eto.Drawing.Image PageIconImage { get; set; }
    public Guid ViewGuid { get; set; }

    private bool m_checked;
    public bool Checked
    {
      get => m_checked;
      set
      {
        SetProperty(value, ref m_checked, nameof(Checked));
        // CheckIcon is computed from m_checked, so its change notice is raised after every set,
        // even when SetProperty found the value unchanged.
        RaisePropertyChanged(nameof(CheckIcon));
      }
    }

    private readonly Eto.Drawing.Image m_check_image;
    public Eto.Drawing.Image CheckIcon => (m_checked) ? m_check_image : null;

    public uint RuntimeSerialNumber { get; set; }
  }

  internal class OrderedLayoutPageSelection
  {
    public uint PageViewSerialNumber { get; set; }
    public Guid PageViewGroupId { get; set; }
  }
}

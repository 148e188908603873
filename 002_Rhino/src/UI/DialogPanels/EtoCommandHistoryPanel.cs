/*
 * Exposes a per-document command history panel under a fixed GUID; Register passes its type,
 * localized title and icon to the panel core as a per-document panel.
 */
using System;

namespace Rhino.UI.DialogPanels
{
  [System.Runtime.InteropServices.Guid("0dfcac10-303b-48a3-b541-88316b2a719c")]
  public class EtoCommandHistoryPanel : CommandHistoryPanel
  {
    /// <summary>
    /// Reads the GUID attribute above, so the panel id cannot drift from the attribute value.
    /// </summary>
    public static Guid PanelId => typeof(EtoCommandHistoryPanel).GUID;

    public EtoCommandHistoryPanel(uint documentSerialNumber)
      : base(documentSerialNumber)
    { }

    public EtoCommandHistoryPanel(RhinoDoc doc)
      : base(doc)
    { }

    public static void Register()
    {
      Core.Register(typeof(EtoCommandHistoryPanel), Localization.LocalizeString("Eto Command History", 3163), Rhino.Resources.ResourceIds.Svg_CommandHistorySvg, PanelType.PerDoc);
    }

  }
}

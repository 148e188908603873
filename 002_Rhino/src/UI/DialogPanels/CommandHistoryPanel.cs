/*
 * A per-document panel that hosts a CommandHistoryControl bound to one document's runtime serial
 * number. It is registered only when the Eto command UI is in use, which is always the case on
 * macOS. PanelShown rebinds the control to whichever document the panel is being shown for.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.Runtime;
using SearchBox = Eto.Forms.SearchBox;
using Command = Rhino.Commands.Command;
using Vector3d = Rhino.Geometry.Vector3d;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Displays the history of command output.
  /// </summary>
  [System.Runtime.InteropServices.GuidAttribute("1D3D1785-2332-428B-A838-B2FE39EC50F4")]
  public partial class CommandHistoryPanel : Panel, IPanel, IHelp
  {
    public string HelpUrl => "commands/commandhistory.htm";
    private readonly CommandHistoryControl _commandHistory;
    /// <summary>
    /// True on macOS or when the Eto command UI is selected; Register skips registration otherwise.
    /// </summary>
    internal static bool UseEto => HostUtils.RunningOnOSX || CommandPanels.UseEtoCommandUI;

    public static Guid PanelId => typeof(CommandHistoryPanel).GUID;

    internal static void Register()
    {
      if (UseEto)
        Core.Register(typeof(CommandHistoryPanel), Localization.LocalizeString("Command History", 3164), ResourceIds.Svg_CommandHistorySvg, PanelType.PerDoc);
    }

    public CommandHistoryPanel(uint documentSerialNumber)
    {
      _commandHistory = new CommandHistoryControl();
      _commandHistory.SetDocument(documentSerialNumber);
      Content = _commandHistory;
    }

    /// <summary>
    /// A null document maps to serial number 0.
    /// </summary>
    public CommandHistoryPanel(RhinoDoc doc) : this(doc?.RuntimeSerialNumber ?? 0)
    {
    }

    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
    }
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
    }

    /// <summary>
    /// Rebinding here lets the same panel instance follow a different document.
    /// </summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      _commandHistory.SetDocument(documentSerialNumber);
    }
  }
}

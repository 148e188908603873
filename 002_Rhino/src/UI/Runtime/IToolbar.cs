using System;
using Eto.Forms;

namespace Rhino.UI.Runtime;

public interface IToolbar
{
  Guid Id { get; }

  /// <summary>
  /// Serial number of the rhino file where this Buildin Toolbar is written.
  /// </summary>
  Guid FileId { get; }

  /// <summary>
  /// Disposes all Eto controls on this toolbar.
  /// </summary>
  void DisposeControls();

  /// <summary>
  /// Returns the Eto.Forms.Control that is the toolbar.
  /// </summary>
  Control GetControl(uint documentSerialNumber, bool popperUp);

  /// <summary>
  /// The parameter name is spelled "resaon" as written; named arguments have to use that spelling.
  /// </summary>
  void PanelVisibilityChanged(bool shown, uint documentSerialNumber, ShowPanelReason resaon);
  /// <summary>
  /// onCloseDocument tells apart a panel closing because its document is closing.
  /// </summary>
  void PanelClosing(uint documentSerialNumber, bool onCloseDocument);
}

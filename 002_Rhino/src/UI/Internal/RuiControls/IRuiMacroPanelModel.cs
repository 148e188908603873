using Rhino.UI.Internal.RuiIo;
using Rhino.Commands.Internal;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels;
using System.Security.Cryptography;
using Rhino.Runtime;
using System.ComponentModel;

namespace Rhino.UI.Internal.RuiControls
{
  /// <summary>
  /// Base interface for any of the macro editing panels.
  /// </summary>
  /// <seealso cref="System.ComponentModel.INotifyPropertyChanged"/>
  interface IRuiMacroPanelModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Gets or sets the macro's tool tip content.
    /// </summary>
    string ToolTip { get; set; }

    /// <summary>
    /// Gets or sets the macro's script expression.
    /// </summary>
    string Script { get; set; }
  }
}

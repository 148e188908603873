using System;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Commands;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Base for tab content. The constructor calls the abstract InitLayout and InitBindings, so
  /// overrides run before a derived constructor body and must not rely on fields that body sets.
  /// </summary>
  internal abstract class SvgTabPanel : Panel
  {
    /// <summary>
    /// Initialize the layout for this panel.
    /// </summary>
    protected abstract void InitLayout(SvgView view, SvgViewOptions options);

    /// <summary>
    /// Initializes any bindings for the panel.
    /// </summary>
    protected abstract void InitBindings(SvgView view, SvgViewOptions options);

    /// <summary>
    /// Gets the <see cref="SvgViewModel"/>.
    /// </summary>
    protected SvgViewModel Model => (SvgViewModel)DataContext;

    internal SvgTabPanel(SvgView view, SvgViewOptions options)
    {
      Padding = 8;
      // Set before InitLayout and InitBindings so Model is available inside them.
      DataContext = view.Model;

      InitLayout(view, options);
      InitBindings(view, options);
    }

    /// <summary>
    /// Tab content has been opened.
    /// </summary>
    public void Opened()
    {
      TabOpened?.Invoke(this, EventArgs.Empty);
    }

    protected event EventHandler TabOpened;
  }
}

/*
 * Wraps a dock bar's control in a layout that changes with where the bar is docked. When floating,
 * a caption sits above the content. When docked left or right, a gripper sits above it. When
 * docked top or bottom, a gripper sits to its left in a single row. SetContent rebuilds the layout
 * whenever the dock location changes, and OnLoad rebuilds it if the location changed while the
 * control was not loaded. Derived classes supply the control and choose, through
 * HooklocationChanged, whether the location-change handler stays for the control's whole lifetime
 * or only while it is loaded.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.TabPanels;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal abstract class DockBarControl : BasePanel
  {
    /// <summary>
    /// Location used by the last SetContent; OnLoad compares it with the current placement to skip
    /// needless rebuilds.
    /// </summary>
    private ControlBarDockLocation? _lastDockLocation;
    protected TabPanelGripperControl _gripper;

    /// <summary>
    /// True means the handler is attached only between OnLoadComplete and OnUnLoad; false means it
    /// is attached in the constructor until Dispose.
    /// </summary>
    protected abstract bool HooklocationChanged { get; }

    public DockBarControl(TabPanelDockBar dockBar, TabPanelDockBarState state)
      : base(false)
    {
      this.DockBarState = state;
      this.DockBar = dockBar;
      // Control is read here from the base constructor, before a derived constructor body runs, so
      // it must already be non-null or SetContent throws.
      this.SetContent();
      this.Padding = new Padding(0);
      if (this.HooklocationChanged)
        return;
      this.DockBar.DockLocationChanged += new EventHandler(OnDockLocationChanged);
    }

    protected TabPanelDockBarState DockBarState { get; }

    private TabPanelDockBarPlacement DockBarPlacement => this.DockBarState.Placement;

    private uint MacWindowRuntimeSerialNumber
    {
      get => this.DockBarState.MacWindowRuntimeSerialNumber;
    }

    protected override void Dispose(bool disposing)
    {
      // Detaches in every case; removing a handler that is not attached leaves the event
      // unchanged.
      this.DockBar.DockLocationChanged -= new EventHandler(OnDockLocationChanged);
      base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      ControlBarDockLocation? lastDockLocation = this._lastDockLocation;
      ControlBarDockLocation dockLocation = this.DockBarPlacement.DockLocation;
      // Rebuilds unless a layout was already built for the same location; a null last location
      // always forces a rebuild.
      if (lastDockLocation.GetValueOrDefault() == dockLocation && lastDockLocation.HasValue)
        return;
      this.SetContent();
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      if (this.HooklocationChanged)
        this.DockBar.DockLocationChanged += new EventHandler(OnDockLocationChanged);
      base.OnLoadComplete(e);
    }

    protected override void OnUnLoad(EventArgs e)
    {
      if (this.HooklocationChanged)
        this.DockBar.DockLocationChanged -= new EventHandler(OnDockLocationChanged);
      base.OnUnLoad(e);
    }

    protected virtual void OnDockLocationChanged(object sender, EventArgs e)
    {
      this.SetContent();
      // Rebuilds first, then forwards the original sender to this control's own subscribers.
      EventHandler dockLocationChanged = this.DockLocationChanged;
      if (dockLocationChanged == null)
        return;
      dockLocationChanged(sender, e);
    }

    protected event EventHandler DockLocationChanged;

    public abstract Control Control { get; }

    internal void SetContent()
    {
      if (this.IsDisposed)
        return;
      if (this.Control == null)
        throw new ArgumentNullException(nameof (Control));
      // Cleared so that a floating layout, which has no gripper, leaves Gripper null.
      this._gripper = (TabPanelGripperControl) null;
      // Two nested panels hold the control; the outer one gets separator padding on the side
      // facing the gripper.
      BasePanel basePanel = new BasePanel(true)
      {
        Content = (Control) new BasePanel(false){ Padding = new Padding(0), Content = this.Control }
      };
      // Recorded before the switch, so the default case also counts as built for that location.
      this._lastDockLocation = new ControlBarDockLocation?(this.DockBarPlacement.DockLocation);
      switch (this.DockBarPlacement.DockLocation)
      {
        case ControlBarDockLocation.Floating:
          this.Content = (Control) new TableLayout()
          {
            Padding = this.TablePadding,
            Spacing = this.TableSpacing,
            Rows = {
              new TableRow(new TableCell[1]{ new TableCell((Control) new FloatingDockBarCaption(this.DockBar, this.DockBarState), true) })
              {
                ScaleHeight = false
              },
              new TableRow(new TableCell[1]{ new TableCell((Control) basePanel, true) })
              {
                ScaleHeight = true
              }
            }
          };
          break;
        case ControlBarDockLocation.Left:
        case ControlBarDockLocation.Right:
          // A separator gap above the content, below the gripper row.
          basePanel.Padding = new Padding(0, TabPanelCollectionControl.SeparatorPadding, 0, 0);
          this.Content = (Control) new TableLayout()
          {
            Padding = this.TablePadding,
            Spacing = this.TableSpacing,
            Rows = {
              new TableRow(new TableCell[1]{ new TableCell((Control) (this._gripper = this.CreateGripper()), true) })
              {
                ScaleHeight = false
              },
              new TableRow(new TableCell[1]{ new TableCell((Control) basePanel, true) })
              {
                ScaleHeight = true
              }
            }
          };
          break;
        case ControlBarDockLocation.Top:
        case ControlBarDockLocation.Bottom:
          // A separator gap to the left of the content, next to the gripper cell.
          basePanel.Padding = new Padding(TabPanelCollectionControl.SeparatorPadding, 0, 0, 0);
          this.Content = (Control) new TableLayout()
          {
            Padding = this.TablePadding,
            Spacing = this.TableSpacing,
            Rows = {
              new TableRow(new TableCell[2]{ new TableCell((Control) (this._gripper = this.CreateGripper()), false), new TableCell((Control) basePanel, true) })
              {
                ScaleHeight = true
              }
            }
          };
          break;
        // Any other location leaves the control with no content.
        default:
          basePanel = (BasePanel) null;
          this.Content = (Control) null;
          break;
      }
    }

    private Padding TablePadding => new Padding(0);

    private Size TableSpacing => new Size(0, 0);

    public TabPanelGripperControl Gripper => this._gripper;

    private TabPanelGripperControl CreateGripper()
    {
      ControlBarDockLocation dockLocation = this.DockBarPlacement.DockLocation;
      // A side-docked bar gets a horizontal gripper across its top; a top- or bottom-docked bar
      // gets a vertical one at its left.
      Orientation orientation = dockLocation == ControlBarDockLocation.Left || dockLocation == ControlBarDockLocation.Right ? Orientation.Horizontal : Orientation.Vertical;
      TabPanelGripperControl instance = new TabPanelGripperControl(this.DockBar, this.MacWindowRuntimeSerialNumber, orientation);
      switch (dockLocation)
      {
        case ControlBarDockLocation.Left:
        case ControlBarDockLocation.Right:
          // Bars with a collection that are not .NET dock bars use their unmanaged setting; others
          // show the label unless their panel style disables it for this orientation.
          instance.ShowText = this.DockBar.Collection != null && !this.DockBar.IsDotNetDockBar ? this.DockBar.UnmanagedShowNameWhenDockedVert : !this.DockBar.PanelStyle.HasFlag((Enum) PanelStyles.DisableLabelWhenDockedVertical);
          break;
        case ControlBarDockLocation.Top:
        case ControlBarDockLocation.Bottom:
          instance.ShowText = this.DockBar.Collection != null && !this.DockBar.IsDotNetDockBar ? this.DockBar.UnmanagedDrawGripperWhenDockedHorz : !this.DockBar.PanelStyle.HasFlag((Enum) PanelStyles.DisableLabelWhenDockedHorizontal);
          break;
        case ControlBarDockLocation.Floating:
          instance.ShowText = true;
          break;
        default:
          instance.ShowText = false;
          break;
      }
      // Text is copied only when shown, so a hidden label keeps whatever text the gripper had
      // before.
      if (instance.ShowText)
        instance.Text = this.DockBar.Text;
      return instance;
    }

    protected TabPanelDockBar DockBar { get; }
  }
}

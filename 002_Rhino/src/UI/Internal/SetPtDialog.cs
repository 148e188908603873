/*
 * Builds the Set Points panel, shown semi-modally from a native hook. Three check boxes choose
 * which of X, Y and Z to set, and a radio list chooses world or construction-plane alignment.
 * Every control is two-way bound to a private view model that keeps no state of its own. The view
 * model reads and writes the values in the hook's NamedParametersEventArgs under each property's
 * name, so the caller reads the user's choices back from the same arguments along with the dialog
 * result. Right-clicking an axis box toggles between setting only that axis and setting all three.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Commands;
using Rhino.Runtime;
using Rhino.ApplicationSettings;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  class SetPtDialog : Panel
  {
    /// <summary>
    /// Per-axis memory for the right-click toggle. At most one flag is true, since each handler
    /// clears the other two.
    /// </summary>
    private bool bSmoothX_clicked = false;
    private bool bSmoothY_clicked = false;
    private bool bSmoothZ_clicked = false;

    /// <summary>
    /// Entry point for the native hook. The document comes from the docSerialNumber argument,
    /// falling back to the active document when none matches. The dialog result is written back as
    /// an int under success.
    /// </summary>
    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      var dialog = new CommandDialog
      {
        ShowHelpButton = false,
        Title = Localization.LocalizeString("Set Points", 759),
        Content = new SetPtDialog(args)
      };

      dialog.SetPositionType(typeof(SetPtDialog));

      uint docSerial;
      args.TryGetUnsignedInt("docSerialNumber", out docSerial);
      args.Set("success", (int)dialog.ShowSemiModal(RhinoDoc.FromRuntimeSerialNumber(docSerial) ?? RhinoDoc.ActiveDoc, RhinoEtoApp.MainWindow));
    }

    private TableLayout createCheckBoxes()
    {
      CheckBox checkBoxX = new CheckBox()
      {
        Text = Localization.LocalizeString("Set &X", 803)
      };
      checkBoxX.CheckedBinding.BindDataContext<SetPtViewModel>(m => m.X, DualBindingMode.TwoWay);
      checkBoxX.MouseDown += this.SetX_MouseDown;

      CheckBox checkBoxY = new CheckBox()
      {
        Text = Localization.LocalizeString("Set &Y", 804)
      };
      checkBoxY.CheckedBinding.BindDataContext<SetPtViewModel>(m => m.Y, DualBindingMode.TwoWay);
      checkBoxY.MouseDown += this.SetY_MouseDown;

      CheckBox checkBoxZ = new CheckBox()
      {
        Text = Localization.LocalizeString("Set &Z", 805)
      };
      checkBoxZ.CheckedBinding.BindDataContext<SetPtViewModel>(m => m.Z, DualBindingMode.TwoWay);
      checkBoxZ.MouseDown += this.SetZ_MouseDown;

      TableLayout r = new TableLayout()
      {
        Rows =
        {
          new TableRow(checkBoxX),
          new TableRow(checkBoxY),
          new TableRow(checkBoxZ)
        },
        Spacing = new Size(0, 3),
        Padding = new Padding(0, 6)
      };
      return r;
    }
    
    /// <summary>
    /// Acts on right-click only. X is always set; the first right-click clears Y and Z, and a
    /// second consecutive right-click on X sets them again. The view model raises change events, so
    /// the bound boxes update.
    /// </summary>
    private void SetX_MouseDown(object sender, MouseEventArgs e)
    {
      if (MouseButtons.Alternate == e.Buttons)
      {
        this.ViewModel.X = true;
        bSmoothY_clicked = bSmoothZ_clicked = false;
        if (false == bSmoothX_clicked)
        {
          bSmoothX_clicked = true;
          this.ViewModel.Y = this.ViewModel.Z = false;
        }
        else
        {
          bSmoothX_clicked = false;
          this.ViewModel.Y = this.ViewModel.Z = true;
        }
      }
    }

    /// <summary>
    /// Mirrors SetX_MouseDown with Y as the kept axis.
    /// </summary>
    private void SetY_MouseDown(object sender, MouseEventArgs e)
    {
      if (MouseButtons.Alternate == e.Buttons)
      {
        this.ViewModel.Y = true;
        bSmoothX_clicked = bSmoothZ_clicked = false;
        if (false == bSmoothY_clicked)
        {
          bSmoothY_clicked = true;
          this.ViewModel.X = this.ViewModel.Z = false;
        }
        else
        {
          bSmoothY_clicked = false;
          this.ViewModel.X = this.ViewModel.Z = true;
        }
      }
    }

    /// <summary>
    /// Mirrors SetX_MouseDown with Z as the kept axis.
    /// </summary>
    private void SetZ_MouseDown(object sender, MouseEventArgs e)
    {
      if (MouseButtons.Alternate == e.Buttons)
      {
        this.ViewModel.Z = true;
        bSmoothX_clicked = bSmoothY_clicked = false;
        if (false == bSmoothZ_clicked)
        {
          bSmoothZ_clicked = true;
          this.ViewModel.X = this.ViewModel.Y = false;
        }
        else
        {
          bSmoothZ_clicked = false;
          this.ViewModel.X = this.ViewModel.Y = true;
        }
      }
    }

    private TableLayout createRadioList()
    {
      RadioButtonList radioList1 = new RadioButtonList();
      radioList1.Items.Add(Localization.LocalizeString("Align to &World", 806));
      radioList1.Items.Add(Localization.LocalizeString("Align to &CPlane", 807));
      radioList1.Orientation = Orientation.Vertical;
      radioList1.Spacing = new Size(0, 3);
      // SelectedIndex is stored as CoordinateSystem: 0 for the World item and 1 for the CPlane
      // item, following the order they were added.
      radioList1.SelectedIndexBinding.BindDataContext<SetPtViewModel>(m => m.CoordinateSystem, DualBindingMode.TwoWay);

      TableLayout r = new TableLayout()
      {
        Rows =
        {
          new TableRow(radioList1)
        },
        Padding = new Padding(0, 6)
      };
      return r;
    }

    private SetPtDialog(NamedParametersEventArgs args)
    {
      // The bindings created below resolve against this DataContext, and the mouse handlers reach
      // the same instance through ViewModel.
      this.DataContext = ViewModel = new SetPtViewModel(args);
      this.Content = new TableLayout()
      {
        Rows =
        {
          this.createCheckBoxes(),
          this.createRadioList()
        }
      };
    }

    private SetPtViewModel ViewModel
    {
      get;
    }
    
    private class SetPtViewModel : ViewModel
    {
      public SetPtViewModel(NamedParametersEventArgs args)
      {
        Args = args;
      }

      public RhinoDoc Document
      {
        get
        {
          uint documentRuntimeSerialNumber;
          Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out documentRuntimeSerialNumber);
          return RhinoDoc.FromRuntimeSerialNumber(documentRuntimeSerialNumber);
        }
      }

      public NamedParametersEventArgs Args
      {
        get;
      }

      /// <summary>
      /// The key is the calling property's name. A value is written, and PropertyChanged raised,
      /// only when the key already exists in Args and its value differs, so a missing key is never
      /// added. Returns whether a change was made.
      /// </summary>
      bool SetBoolProperty(bool value, [CallerMemberName]string propertyName = null)
      {
        var result = false;

        bool valToCompare;
        if (Args.TryGetBool(propertyName, out valToCompare) && valToCompare != value)
        {
          result = true;
          Args.Set(propertyName, value);
          RaisePropertyChanged(propertyName);
        }

        return result;
      }

      bool GetBoolProperty([CallerMemberName]string propertyName = null)
      {
        bool value;
        Args.TryGetBool(propertyName, out value);
        return value;
      }

      /// <summary>
      /// Follows the same rule as SetBoolProperty, for integer values.
      /// </summary>
      bool SetIntProperty(int value, [CallerMemberName]string propertyName = null)
      {
        var result = false;

        int valToCompare;
        if (Args.TryGetInt(propertyName, out valToCompare) && valToCompare != value)
        {
          result = true;
          Args.Set(propertyName, value);
          RaisePropertyChanged(propertyName);
        }

        return result;
      }

      int GetIntProperty([CallerMemberName]string propertyName = null)
      {
        int value;
        Args.TryGetInt(propertyName, out value);
        return value;
      }

      /// <summary>
      /// Each property reads and writes the Args entry named after it, such as X.
      /// </summary>
      public bool X
      {
        get { return GetBoolProperty(); }
        set { SetBoolProperty(value); }
      }
      public bool Y
      {
        get { return GetBoolProperty(); }
        set { SetBoolProperty(value); }
      }
      public bool Z
      {
        get { return GetBoolProperty(); }
        set { SetBoolProperty(value); }
      }
      public int CoordinateSystem
      {
        get { return GetIntProperty(); }
        set
        {
          SetIntProperty(value);
        }
      }
    }
  }
}

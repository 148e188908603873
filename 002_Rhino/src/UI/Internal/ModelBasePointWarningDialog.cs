/*
 * Shows an informational dialog warning that the model base point is not at the world origin,
 * driven entirely by a NamedParametersEventArgs bag. HookProc skips the dialog when the bag's
 * DontShowDialog value is true. Otherwise it shows a Close/Help dialog whose content is this panel
 * and writes the modal result back as an integer under "success". The panel's checkbox is bound to
 * a view model that reads and writes DontShowDialog in the same bag, so the caller finds the
 * user's choice in the args after the dialog closes.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  class ModelBasePointWarningDialog : Panel
  {
    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      bool dontShowDialog = false;
      args.TryGetBool("DontShowDialog", out dontShowDialog);

      if (!dontShowDialog)
      {
        var dialog = new CommandDialog()
        {
          Content = new ModelBasePointWarningDialog(args),
          Title = Localization.LocalizeString("ModelBasepoint information", 1510),
          ShowHelpButton = true,
          Buttons = CommandDialog.ShowButtons.CloseHelp,
        };
        dialog.SetPositionType(typeof(ModelBasePointWarningDialog));
        dialog.HelpButtonClick += (sender1, args1) =>
        {
          Rhino.RhinoHelp.Show("commands/modelbasepoint.htm");
        };
        // The modal Result is stored as an int under "success" for the code that raised the hook
        // to read.
        args.Set("success", (int)dialog.ShowModal(Rhino.UI.RhinoEtoApp.MainWindow));
      }
    }

    ModelBasePointWarningDialog(NamedParametersEventArgs args) : base()
    {
      // The same view model is the DataContext, which the checkbox binding below resolves against.
      DataContext = ViewModel = new ModelBasePointWarningViewModel(args);

      var title_label = new Label()
      {
        Text = Localization.LocalizeString("The current model basepoint is not at the world origin. This model may be displaced if imported or inserted into another file.", 1511),
      };

      var label2 = new Label()
      {
        Text = Localization.LocalizeString("Use the ModelBasepoint command to set the base point.", 1512),
      };
      var dont_show_checkbox = new CheckBox()
      {
        Text = Localization.LocalizeString("Do not show this dialog again.", 1513),
      };
      dont_show_checkbox.CheckedBinding.BindDataContext((ModelBasePointWarningViewModel m) => m.DontShowDialog);

      Content = new TableLayout()
      {
        Rows =
        {
          title_label,
          label2,
          new Label(){Text=""},
          dont_show_checkbox,

        },
        Spacing = new Size(0, 5),
      };
    }

    ModelBasePointWarningViewModel ViewModel { get; }

    class ModelBasePointWarningViewModel : ViewModel
    {
      public ModelBasePointWarningViewModel(NamedParametersEventArgs args)
      {
        Args = args;
      }

      public RhinoDoc Document
      {
        get
        {
          uint docRuntimeSerialNumber = 0;
          Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out docRuntimeSerialNumber);
          return RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber);
        }
      }

      public Rhino.Runtime.NamedParametersEventArgs Args { get; }

      // Helper function that returns true if the value has changed
      bool SetBoolProperty(bool value, [System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = null)
      {
        bool valueChanged = false;
        bool currentValue;
        // The bag is changed only when the key already exists and holds a different value. A
        // missing key or an equal value leaves Args untouched and raises no PropertyChanged.
        if (Args.TryGetBool(propertyName, out currentValue) && currentValue != value)
        {
          valueChanged = true;
          Args.Set(propertyName, value);
          RaisePropertyChanged(propertyName);
        }
        return valueChanged;
      }

      bool GetBoolProperty([System.Runtime.CompilerServices.CallerMemberNameAttribute] string propertyName = null)
      {
        bool value;
        Args.TryGetBool(propertyName, out value);
        return value;
      }

      /// <summary>
      /// CallerMemberName supplies "DontShowDialog" as the key, so this property reads and writes
      /// the same named parameter that HookProc checks.
      /// </summary>
      public bool DontShowDialog { get { return GetBoolProperty(); } set { SetBoolProperty(value); } }
    }
  }
}

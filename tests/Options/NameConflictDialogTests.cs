using System;
using System.Linq;
using Eto.Forms;
using Rhino.Commands;
using Xunit;
using Conflict = UnsafeNativeMethods.ComponentNameConflictUI;
using Method = UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod;
using Text = UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString;

namespace Rhino.Tests.Options
{
  public class NameConflictDialogTests
  {
    // The user keeps both components under a new name. A name the native side refuses keeps
    // the dialog open; the accepted name, the resolution and "apply to all" go back to the object.
    [Fact]
    public void UseBoth_WritesNameResolutionAndApplyToAll()
    {
      EtoApp.Ensure();
      var conflict = new Conflict { DefaultResolutionMethod = Method.UseModel };
      conflict.Strings[Text.NewName] = "Layer 01";
      conflict.TakenNames.Add("Layer 01");
      int applies = 0;
      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<Dialog>().Last(w => w.Visible);
        var radios = dialog.Children.OfType<RadioButton>().ToArray();
        radios[0].Checked = false;                                 // the headless platform does not
        radios[2].Checked = true;                                  // uncheck a group's others: "use both"
        dialog.Children.OfType<CheckBox>().Single().Checked = true; // "use for all"
        dialog.DefaultButton.PerformClick();                        // "Layer 01" is taken: stays open
        applies += dialog.Visible ? 1 : 0;
        dialog.Children.OfType<TextBox>().Single().Text = "Layer 02";
        dialog.DefaultButton.PerformClick();
      });

      var result = Rhino.UI.Forms.Internal.DisplayComponentNameConflictUiDialog.Show(conflict.Pointer);

      Assert.Equal(1, applies);
      Assert.Equal(Result.Success, result);
      Assert.Equal(Method.RenameIncomingComponentAndUse, conflict.ResolutionMethod);
      Assert.Equal("Layer 02", conflict.Strings[Text.UpdatedName]);
      Assert.True(conflict.Bools[UnsafeNativeMethods.CRhinoComponentNameConflictUIGetBool.Apply_to_All]);
    }
  }
}

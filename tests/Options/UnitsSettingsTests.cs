using System.Linq;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Internal.OptionsPages;
using Xunit;

namespace Rhino.Tests.Options
{
  public class UnitsSettingsTests
  {
    static RhinoDoc NewDoc()
    {
      EtoApp.Ensure();
      return RhinoDoc.Create(null);
    }

    // The Model tab of the Units page the document-properties hook adds.
    static UnitsSettingsViewModel ModelUnits(OptionsPageHost page) =>
      ((UnitsSettingsTabPage)((TabControl)((Panel)page.PageControl).Content).Pages[0]).ViewModel;

    // mm -> m on Document Properties > Units with "scale" chosen in the prompt: on Apply the
    // document takes the new units, the scale 0.001 and the tolerance typed on the page.
    [Fact]
    public void Apply_ChangesUnitsAndToleranceAndScalesGeometry()
    {
      var doc = NewDoc();
      doc.Objects.AddRhinoObject(new RhinoObject { ObjectType = ObjectType.Curve });
      var page = OptionsHook.Page(doc, 1, "Units");
      var vm = ModelUnits(page);

      vm.Units = UnitSystem.Meters;
      vm.AbsoluteTolerance = 0.0001;
      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<Dialog>().Last(w => w.Visible);
        var radios = dialog.Children.OfType<RadioButton>().ToArray();
        radios[0].Checked = false;   // the headless platform does not uncheck a group's others
        radios[1].Checked = true;    // "scale the geometry"
        dialog.DefaultButton.PerformClick();
      });
      Assert.True(page.OnApply());

      Assert.Equal(UnitSystem.Meters, doc.ModelUnitSystem);
      Assert.Equal(0.001, doc.LastModelUnitScale, 12);
      Assert.Equal(0.0001, doc.ModelAbsoluteTolerance, 12);
    }

    // Custom units of 1 m typed as 2 m and then 4 m: the scale prompt offers 0.25, the ratio from
    // the units the document has to the ones typed last.
    [Fact]
    public void CustomUnitsEditedTwice_PromptScalesFromTheDocumentsUnits()
    {
      var doc = NewDoc();
      doc.SetCustomUnitSystem(true, "Widgets", 1.0, false);
      doc.Objects.AddRhinoObject(new RhinoObject { ObjectType = ObjectType.Curve });
      var page = OptionsHook.Page(doc, 1, "Units");
      var vm = ModelUnits(page);
      string offered = null;

      vm.MetersPerCustomUnit = 2;
      vm.MetersPerCustomUnit = 4;
      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<Dialog>().Last(w => w.Visible);
        offered = string.Join("\n", dialog.Children.OfType<Label>().Select(l => l.Text));
        dialog.DefaultButton.PerformClick();
      });
      page.OnApply();

      Assert.Contains($"becomes a {0.25} Widgets box", offered);
    }

    // A zero tolerance reaching the page's view model (the command-line form accepts 0) is
    // ignored: Apply keeps the document's tolerance.
    [Fact]
    public void ZeroTolerance_IsIgnored()
    {
      var doc = NewDoc();
      var page = OptionsHook.Page(doc, 1, "Units");
      var vm = ModelUnits(page);

      vm.AbsoluteTolerance = 0.0;
      page.OnApply();

      Assert.Equal(0.001, vm.AbsoluteTolerance);
      Assert.Equal(0.001, doc.ModelAbsoluteTolerance);
    }
  }
}

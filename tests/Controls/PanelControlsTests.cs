using System.Linq;
using System.Reflection;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.ViewModels;
using Xunit;

namespace Rhino.Tests.Controls
{
  /// <summary>
  /// The annotation panels and controls as the host reaches them: the colour picker from its named
  /// callback, the dimension panel with the view model its properties page gives it, the fields
  /// dialog from the annotation panels' fields button (TextFieldPanel.CreateDialog).
  /// </summary>
  public class PanelControlsTests
  {
    /// <summary>Plays the user on the dialog the next modal loop shows.</summary>
    static void WhenShown<T>(System.Action<T> user) where T : Window
      => Application.Instance.AsyncInvoke(() => user(Application.Instance.Windows.OfType<T>().Last()));

    // The host's "RhColorDialog" callback shows the picker with the colour it passes and
    // gets back the colour the user picked; an Eto colour dialog the library opens answers through
    // the host's colour dialog and raises ColorChanged.
    [Fact]
    public void ColorDialogCallback_ReturnsThePickedColour()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      Rhino.UI.Runtime.Initialization.Initialize();
      var args = new NamedParametersEventArgs();
      args.Set("color", System.Drawing.Color.Red);

      WhenShown<RhinoColorDialog>(dialog =>
      {
        dialog.Color = Eto.Drawing.Colors.Lime;
        dialog.DefaultButton.PerformClick();
      });
      Assert.True(HostUtils.ExecuteNamedCallback("RhColorDialog", args));

      Assert.True(args.TryGetBool("result", out bool ok) && ok);
      Assert.True(args.TryGetColor("color", out System.Drawing.Color picked));
      Assert.Equal(System.Drawing.Color.Lime.ToArgb(), picked.ToArgb());

      Dialogs.ColorDialogAnswer = System.Drawing.Color.Blue;
      var etoDialog = new ColorDialog { Color = Eto.Drawing.Colors.Red };
      var changed = 0;
      etoDialog.ColorChanged += (s, e) => changed++;
      var result = etoDialog.ShowDialog((Control)null);
      Dialogs.ColorDialogAnswer = null;
      Assert.Equal(DialogResult.Ok, result);
      Assert.Equal(Eto.Drawing.Colors.Blue, etoDialog.Color);
      Assert.True(changed > 0);
    }

    // Picking "Layer name" and layer A in the Text Field dialog builds the layer field
    // expression with A's id.
    [Fact]
    public void TextFieldDialog_BuildsTheLayerNameField()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      var a = doc.Layers[doc.Layers.Add(new Rhino.DocObjects.Layer { Name = "A" })];
      var vm = new TextFieldViewModel(doc, true);
      var dialog = TextFieldPanel.CreateDialog(vm);

      WhenShown<CommandDialog>(d =>
      {
        d.Children.OfType<ListBox>().Single().SelectedKey = "LayerName";
        d.Children.OfType<DropDown>().Single().SelectedIndex = vm.LayerNames.IndexOf("A");
        d.DefaultButton.PerformClick();
      });
      Assert.Equal(Rhino.Commands.Result.Success, dialog.ShowModal());

      Assert.Equal("%<LayerName(\"" + a.Id + "\")>%", vm.CalculateFinalFormatString());
    }

    /// <summary>Types a value into one of a panel's number boxes and leaves it, as the user does.</summary>
    static void Enter(object panel, System.Type panelType, string field, double value)
    {
      var box = (NumericUpDownWithUnitParsing)panelType.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
      box.Value = value;
      typeof(NumericUpDownWithUnitParsing).GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { System.EventArgs.Empty });
    }

    // Arrow size and text height typed into the dimension panel land on the selected
    // dimension as overrides of its style; text typed in its editor comes back on the next pass.
    [Fact]
    public void DimensionPanel_WritesArrowSizeTextHeightAndText()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      var style = doc.DimStyles[0];
      var dim = new LinearDimension { DimensionStyleId = style.Id, ParentDimensionStyle = style, Font = style.Font, FirstCharFont = style.Font };
      var obj = new LinearDimensionObject { ObjectType = ObjectType.Annotation, Geometry = dim };
      doc.Objects.AddRhinoObject(obj);
      var panel = new LinearDimensionV9Panel(true);
      panel.SetDataContext(new LinearDimensionV9ViewModel(1, doc, new AnnotationObjectBase[] { obj }, Cep.Properties));

      Enter(panel, typeof(DimensionV9Panel), "m_size_up_down", 0.4);
      Enter(panel, typeof(AnnotationV9Panel), "m_height_updown", 2.5);

      var after = (LinearDimension)doc.Objects.FindId(obj.Id).Geometry;
      Assert.Equal(0.4, after.ArrowSize, 6);
      Assert.Equal(2.5, after.TextHeight, 6);
      Assert.True(after.IsPropertyOverridden(DimensionStyle.Field.TextHeight));

      var editor = (Eto.ExtendedRichTextArea.ExtendedRichTextArea)typeof(AnnotationV9Panel).GetField("m_textarea", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
      editor.InsertText("Hello");
      panel.SetDataContext(new LinearDimensionV9ViewModel(1, doc, new AnnotationObjectBase[] { obj }, Cep.Properties));
      Assert.Equal("Hello", editor.Document.Text);
    }

    // A drop on the thumbnail view while it lists nothing finds no thumb and no place to insert.
    [Fact]
    public void ThumbView_DropOnEmptyList_FindsNoTarget()
    {
      EtoApp.Ensure();
      var view = new ThumbView();
      view.Children.OfType<Scrollable>().Single().Size = new Eto.Drawing.Size(200, 200);
      var form = new Form { Content = view };
      form.Show();
      try
      {
        view.Items = new System.Collections.ArrayList();
        var info = view.GetDragInfo(new DragEventArgs(view, new DataObject(), DragEffects.Move, new Eto.Drawing.PointF(10, 10), Keys.None, MouseButtons.Primary));
        Assert.Null(info.m_thumb);
        Assert.Equal(-1, info.m_insert_before_index);
      }
      finally { form.Close(); }
    }

    // The graphics transform's Xy is the weight of y in x' and Yx that of x in y', as in its layout.
    [Fact]
    public void Transform2d_XyAndYxAreTheSkewTerms()
    {
      var m = new Transform2d();
      m.Skew(45, 0);
      Assert.Equal(1f, m.Xy, 4);
      m.Yx = 2;
      Assert.Equal(new Eto.Drawing.PointF(1, 2), m.TransformPoint(new Eto.Drawing.PointF(1, 0)));
    }

  }
}

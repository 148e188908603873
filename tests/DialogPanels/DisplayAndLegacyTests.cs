using System;
using System.Linq;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using Rhino.UI.Controls;
using Xunit;

namespace Rhino.Tests.DialogPanels
{
  /// <summary>
  /// Eto drawing into the host's display pipeline through the library's CreateEtoGraphics entry
  /// (nothing in the tree draws through it; its pipeline-drawn control, which nothing creates, uses
  /// the same handler), and the legacy annotation panel family as the registered Center-mark
  /// properties page builds it.
  /// </summary>
  public class DisplayAndLegacyTests
  {
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    static DisplayPipeline NewPipeline() => new DisplayPipeline { FrameSize = new System.Drawing.Size(200, 100) };

    // On the registered Center-mark page (the legacy dimension panel), a centermark size
    // typed into the panel lands on the centermark. UpdatePage builds the page's view model only
    // on Windows and Mac; here the test hands the page's own model to its panel as UpdatePage
    // does there.
    [Fact]
    public void CentermarkPage_LegacyPanelWritesTheCentermarkSize()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      var style = doc.DimStyles[0];
      var mark = new CentermarkObject { ObjectType = ObjectType.Annotation, Geometry = new Centermark { DimensionStyleId = style.Id, ParentDimensionStyle = style, Font = style.Font, FirstCharFont = style.Font } };
      doc.Objects.AddRhinoObject(mark);
      var collection = new IntPtr(0x44360000);
      typeof(AnnotationPanel).Assembly.GetType("Rhino.UI.Runtime.RhinoUiSystemPages", true).GetMethod("AddSystemPropertiesPanelPages", Any).Invoke(null, new object[] { collection, 0, doc.RuntimeSerialNumber });
      var page = RhinoPageHooks.PagesInCollection(collection).Cast<ObjectPropertiesPage>().Single(p => p.EnglishPageTitle == "Center-mark");
      var panel = (AnnotationPanel)page.PageControl;
      panel.SetDataContext((Rhino.UI.ViewModels.AnnotationViewModel)page.GetType().GetMethod("NewAnnotationViewModel", Any).Invoke(page, new object[] { 1u, doc, new[] { mark } }));

      var size = (NumericUpDownWithUnitParsing)typeof(DimensionPanel).GetField("m_cm_size_up_down", Any).GetValue(panel);
      size.Text = "0.75";

      Assert.Equal(0.75, ((Dimension)doc.Objects.FindId(mark.Id).Geometry).CentermarkSize, 6);
    }

    // A line, a rectangle and a text drawn with Eto reach the pipeline's 2-D calls at the
    // coordinates given, with the pen's colour and the text's string.
    [Fact]
    public void EtoGraphics_DrawsLineRectangleAndTextIntoThePipeline()
    {
      EtoApp.Ensure();
      var pipeline = NewPipeline();

      using (var g = pipeline.CreateEtoGraphics())
      {
        g.DrawLine(Colors.Red, 0, 0, 10, 0);
        g.DrawRectangle(Colors.Blue, 20, 30, 40, 10);
        g.DrawText(SystemFonts.Default(), Colors.Black, 5, 50, "Hi");
      }

      var line = pipeline.Calls.Single(c => c.Method == "Draw2dLine").Args;
      Assert.Equal((new Point2f(0, 0), new Point2f(10, 0)), ((Point2f)line[0], (Point2f)line[1]));
      Assert.Equal(System.Drawing.Color.Red.ToArgb(), ((DisplayPen)line[2]).Color.ToArgb());
      var rect = pipeline.Calls.Single(c => c.Method == "Draw2dPolyline").Args;
      Assert.Equal(new[] { new Point2f(20, 30), new Point2f(60, 30), new Point2f(60, 40), new Point2f(20, 40) }, (Point2f[])rect[0]);
      Assert.True((bool)rect[2]);
      var text = pipeline.Calls.Single(c => c.Method == "Draw2dText").Args;
      Assert.Equal("Hi", text[0]);
      Assert.Equal(5, ((Point2d)text[2]).X, 3);
    }

    // An image keeps one display bitmap across frames (the bitmap cache), drawn at its place.
    [Fact]
    public void EtoGraphics_ReusesTheDisplayBitmapOfAnImage()
    {
      EtoApp.Ensure();
      var image = new Bitmap(8, 8, PixelFormat.Format32bppRgba);
      var pipeline = NewPipeline();

      for (int frame = 0; frame < 2; frame++)
        using (var g = pipeline.CreateEtoGraphics())
          g.DrawImage(image, 3, 4);

      var draws = pipeline.Calls.Where(c => c.Method == "DrawBitmap").Select(c => c.Args).ToList();
      Assert.Equal(2, draws.Count);
      Assert.Same(draws[0][0], draws[1][0]);
      Assert.Equal((3, 4), ((int)draws[0][1], (int)draws[0][2]));
    }
  }
}

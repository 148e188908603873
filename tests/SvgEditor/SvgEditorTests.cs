using System.Linq;
using System.Xml.Linq;
using Rhino.UI.Internal.TabPanels.SvgEditor;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using Xunit;

namespace Rhino.Tests.SvgEditor
{
  public class SvgEditorTests
  {
    const string Icon =
      "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\">" +
      "<circle cx=\"12\" cy=\"12\" r=\"5\" fill=\"#ff0000\" />" +
      "<line x1=\"0\" y1=\"0\" x2=\"24\" y2=\"24\" stroke=\"#000000\" />" +
      "</svg>";

    internal static SvgViewModel OpenIcon(string svg, SvgViewOptions options)
    {
      var model = new SvgViewModel(options);
      Assert.Equal(SvgLoadResult.Success, model.TryLoadData(null, new SvgStringData(svg), options.GetCanvasSize(), options, out var doc));
      model.MergeDocuments(doc);
      return model;
    }

    static float RectangleLeft(SvgViewModel model) =>
      model.CurrentDocument.Select(o => o is InteractiveSvgRectangleElement).Cast<InteractiveSvgRectangleElement>().Single().GetBoundingBox().X;

    static string[] ShapeNames(string svg) =>
      XElement.Parse(svg).Elements().Select(e => e.Name.LocalName).ToArray();

    // An icon opens in the editor; a rectangle is drawn, moved with the editor's nudge
    // command, undone and redone; the icon is saved as svg and reads back with the same shapes.
    [Fact]
    public void EditIcon_DrawMoveUndoRedoSave()
    {
      EtoApp.Ensure();
      var options = new SvgViewOptions(SvgSwitcher.Regular);
      var model = OpenIcon(Icon, options);
      var commands = new SvgCommands(null, model);

      model.OnDocumentUpdate(Modification.Add, new InteractiveSvgRectangleElement(new SRectangle(4, 4, 2, 2)));
      commands.SelectAll.Execute();
      commands.NudgeRight.Execute();
      var moved = RectangleLeft(model);
      Assert.True(moved > 2);

      commands.Undo.Execute();
      Assert.Equal(2, RectangleLeft(model));
      commands.Redo.Execute();
      Assert.Equal(moved, RectangleLeft(model));

      Assert.True(model.TryGetSvg(out var saved));
      Assert.Equal(new[] { "circle", "line", "rect" }, ShapeNames(saved));
      Assert.True(model.TryGetSvg(out var again) && again == saved);
      Assert.True(SvgViewModel.TryLoadDataAsEditable(saved, options.GetCanvasSize(), options, out var reread) == SvgLoadResult.Success);
      var shapes = reread.GetAllElements().Where(e => e is not ISvgDocument).Select(e => e.GetType().Name);
      Assert.Equal(new[] { "InteractiveSvgCircleElement", "InteractiveSvgLineElement", "InteractiveSvgRectangleElement" }, shapes.OrderBy(n => n));
    }

    // An element no reader knows makes the editable load refuse the document; the editor then
    // keeps the whole svg as one embedded fragment, written back with the unknown element.
    [Fact]
    public void UnknownElement_IsKeptAsEmbeddedSvg()
    {
      EtoApp.Ensure();
      var options = new SvgViewOptions(SvgSwitcher.Regular);
      var svg = "<svg width=\"24\" height=\"24\" viewBox=\"0 0 24 24\"><blink data-x=\"1\" /><circle cx=\"1\" cy=\"1\" r=\"1\" /></svg>";
      Assert.Equal(SvgLoadResult.Failure, SvgViewModel.TryLoadDataAsEditable(svg, 24, options, out _));

      var model = OpenIcon(svg, options);
      var element = model.CurrentDocument.Select(o => o is not ISvgDocument).Single();
      Assert.IsType<EmbeddedSvgElement>(element);
      Assert.True(model.TryGetSvg(out var saved));
      Assert.Contains("<blink data-x=\"1\"", saved);
    }

    // A viewBox that is not four numbers fails the whole parse; no partly read document is kept.
    [Fact]
    public void MalformedViewBox_FailsTheParse()
    {
      var svg = "<svg viewBox=\"0 0 twenty 24\"><circle cx=\"1\" cy=\"1\" r=\"1\" /></svg>";
      Assert.False(SvgSerializer.Deserialize(svg, new SvgSerializerOptions(), out var doc));
      Assert.Empty(doc.GetAllElements());
    }

    // Path data may put a space after the comma between x and y; the numbers stay whole.
    [Fact]
    public void PathWithSpaceAfterComma_KeepsItsCoordinates()
    {
      var svg = "<svg viewBox=\"0 0 48 48\"><path d=\"M10, 20 L30, 40\" /></svg>";
      Assert.True(SvgSerializer.Deserialize(svg, new SvgSerializerOptions(), out var doc));
      var path = doc.GetAllElements().OfType<SPath>().Single();
      Assert.Equal(new[] { "M 10.00,20.00", "L 30.00,40.00" }, path.Commands.Select(c => c.ToSvgString()));
    }

    // scale(2) scales both axes by 2, as scale(2 2) does.
    [Fact]
    public void SingleValueScale_ScalesBothAxes()
    {
      var svg = "<svg viewBox=\"0 0 48 48\"><path d=\"M1 2 L3 4\" transform=\"scale(2)\" /></svg>";
      Assert.True(SvgSerializer.Deserialize(svg, new SvgSerializerOptions(Features: SvgEditorFeatures.Transforms), out var doc));
      var path = doc.GetAllElements().OfType<SPath>().Single();
      Assert.Equal("scale(2 2)", path.Transforms.Single().ToSvgString());
    }

    // Q's control and end points may be separated by a comma, as M, L and C allow.
    [Fact]
    public void QuadraticWithCommas_KeepsItsPoints()
    {
      var svg = "<svg viewBox=\"0 0 48 48\"><path d=\"M0 0 Q10,20,30,40\" /></svg>";
      Assert.True(SvgSerializer.Deserialize(svg, new SvgSerializerOptions(), out var doc));
      var path = doc.GetAllElements().OfType<SPath>().Single();
      Assert.Equal(new[] { "M 0.00,0.00", "Q 10.00,20.00 30.00,40.00" }, path.Commands.Select(c => c.ToSvgString()));
    }

    // An arc is part of the path: the half circle from (0,10) to (20,10) rises to y 0, and the
    // line after it starts at the arc's end.
    [Fact]
    public void PathWithArc_BoundsHoldTheArc()
    {
      EtoApp.Ensure();
      var svg = "<svg viewBox=\"0 0 48 48\"><path d=\"M0 10 A10 10 0 0 1 20 10 L20 30\" /></svg>";
      Assert.True(SvgSerializer.Deserialize(svg, new SvgSerializerOptions(), out var doc));
      var bounds = new InteractiveSvgPathElement(doc.GetAllElements().OfType<SPath>().Single()).GetBoundingBox();
      Assert.Equal(new[] { 0f, 0f, 20f, 30f }, new[] { bounds.Left, bounds.Top, bounds.Right, bounds.Bottom }.Select(v => (float)System.Math.Round(v, 3)));
    }

    // An image in an icon smaller than the canvas is scaled with the other shapes when it opens.
    [Fact]
    public void OpenSmallIcon_ScalesTheImage()
    {
      EtoApp.Ensure();
      var svg = "<svg width=\"12\" height=\"12\" viewBox=\"0 0 12 12\"><image id=\"pic\" x=\"1\" y=\"1\" width=\"4\" height=\"4\" /></svg>";
      var model = OpenIcon(svg, new SvgViewOptions(SvgSwitcher.Regular));
      Assert.True(model.TryGetSvg(out var saved));
      var image = XElement.Parse(saved).Elements().Single();
      Assert.Equal(new[] { "pic", "4", "4", "16", "16" }, new[] { "id", "x", "y", "width", "height" }.Select(a => image.Attribute(a)?.Value));
    }

    // The test icon with two rectangles added and grouped, the second one on top.
    static SvgViewModel OpenGroupOfTwo(out InteractiveSvgRectangleElement a, out InteractiveSvgRectangleElement b)
    {
      EtoApp.Ensure();
      var model = OpenIcon(Icon, new SvgViewOptions(SvgSwitcher.Regular));
      a = new InteractiveSvgRectangleElement(new SRectangle(2, 2, 1, 1));
      b = new InteractiveSvgRectangleElement(new SRectangle(2, 2, 5, 5));
      model.OnDocumentUpdate(Modification.Add, a);
      model.OnDocumentUpdate(Modification.Add, b);
      model.HandleSelection(new InteractiveSvgObject[] { a, b }, Eto.Forms.Keys.None);
      model.GroupSelected();
      return model;
    }

    // Bring Forward on the last shape of a group takes it out of the group, just in front of it.
    [Fact]
    public void BringForward_LastOfGroup_LeavesTheGroupInFront()
    {
      var model = OpenGroupOfTwo(out var a, out var b);
      model.HandleSelection(model.CurrentDocument.Select(o => o.UniqueId == b.UniqueId), Eto.Forms.Keys.None);

      model.MoveForward();
      Assert.True(model.TryGetSvg(out var saved));
      Assert.Equal(new[] { "circle", "line", "g", "rect" }, ShapeNames(saved));
      Assert.Equal("5", XElement.Parse(saved).Elements().Last().Attribute("x").Value);
      Assert.Single(XElement.Parse(saved).Elements().Single(e => e.Name.LocalName == "g").Elements());
    }

    // Join chains two paths where the first ends and the second starts: one path, one move, two lines.
    [Fact]
    public void JoinTwoPaths_MakesOnePath()
    {
      EtoApp.Ensure();
      var model = OpenIcon(Icon, new SvgViewOptions(SvgSwitcher.Regular));
      var first = new InteractiveSvgPathElement(new SPath(new SPath.MoveTo(SPath.Positioning.Absolute, new(0, 0)), new SPath.LineTo(SPath.Positioning.Absolute, new(10, 0))));
      var second = new InteractiveSvgPathElement(new SPath(new SPath.MoveTo(SPath.Positioning.Absolute, new(10, 0)), new SPath.LineTo(SPath.Positioning.Absolute, new(10, 10))));
      model.OnDocumentUpdate(Modification.Add, first);
      model.OnDocumentUpdate(Modification.Add, second);
      model.HandleSelection(new InteractiveSvgObject[] { first, second }, Eto.Forms.Keys.None);

      model.JoinSelectedCurves();
      Assert.True(model.TryGetSvg(out var saved));
      var path = XElement.Parse(saved).Elements().Single(e => e.Name.LocalName == "path");
      Assert.Equal("M 0.00,0.00 L 10.00,0.00 L 10.00,10.00", path.Attribute("d").Value);
    }

    // A path of relative steps opens scaled by two and is nudged one unit right: only its start
    // moves, and the steps keep their lengths.
    [Fact]
    public void NudgeRelativePath_KeepsItsSteps()
    {
      EtoApp.Ensure();
      var svg = "<svg width=\"24\" height=\"24\" viewBox=\"0 0 24 24\"><path d=\"M2 2 l4 0 l0 4\" data-control-points=\"2,2 6,2 6,6\" /></svg>";
      var model = OpenIcon(svg, new SvgViewOptions(SvgSwitcher.Regular));
      var commands = new SvgCommands(null, model);
      commands.SelectAll.Execute();
      commands.NudgeRight.Execute();

      Assert.True(model.TryGetSvg(out var saved));
      var d = XElement.Parse(saved).Elements().Single().Attribute("d").Value;
      Assert.Equal("M 5.00,4.00 l 8.00,0.00 l 0.00,8.00", d);
    }

    // Ungrouping puts the shapes back in the document's own order, where Bring Forward moves them.
    [Fact]
    public void Ungroup_ThenBringForward_MovesTheShape()
    {
      var model = OpenGroupOfTwo(out var a, out var b);
      model.HandleSelection(model.CurrentDocument.Select(o => o is InteractiveSvgGroupElement), Eto.Forms.Keys.None);
      model.UnGroupSelected();
      model.HandleSelection(model.CurrentDocument.Select(o => o.UniqueId == a.UniqueId), Eto.Forms.Keys.None);

      model.MoveForward();
      Assert.True(model.TryGetSvg(out var saved));
      Assert.Equal(new[] { "circle", "line", "rect", "rect" }, ShapeNames(saved));
      Assert.Equal("1", XElement.Parse(saved).Elements().Last().Attribute("x").Value);
    }
  }
}

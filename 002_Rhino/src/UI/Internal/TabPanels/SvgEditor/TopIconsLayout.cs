/*
 * Builds the SVG editor's top bar as one horizontal row of three groups. New, import and save
 * buttons sit on the left, one toggle per drawing tool in the middle, and line-join, line-cap and
 * stroke-width controls on the right. The toggles and the width box bind to properties of the
 * SvgViewModel they get as data context, while their click handlers write through view.Model. The
 * model is therefore both read through bindings and changed directly. Cap and join clicks also
 * restyle the model and redraw the view, while tool clicks only switch the active tool and raise
 * its change notice.
 */
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class TopIconsLayout
  {
    /// <summary>
    /// Shared 24 by 24 size for every image button; the stroke-width box is two of these wide.
    /// </summary>
    static Eto.Drawing.Size ButtonSize = new Eto.Drawing.Size(24, 24);

    internal static Eto.Forms.Control Create(SvgView view)
    {
      Eto.Forms.DynamicLayout parent = new Eto.Forms.DynamicLayout()
      {
        Height = 50,
        Width = -1,
        BackgroundColor = Eto.Drawing.Colors.Transparent,
      };

      //new and import
      var stackLayout = new Eto.Forms.StackLayout
      {
        BackgroundColor = Eto.Drawing.Colors.Transparent,
        Orientation = Eto.Forms.Orientation.Horizontal,
        Padding = Eto.Drawing.Padding.Empty,
        Spacing = 2,
        Items =
                {
                    CreateButton("Rhino.UI.Resources.svg.File.svg", "Start a new file, everything will be discarded.", view.NewFile),
                    CreateButton("Rhino.UI.Resources.svg.File_Open.svg", "Import an SVG or Image File.", view.ImportFile),
                    CreateButton("Rhino.UI.Resources.svg.File_Export.svg", "Save the current SVG, Images will be ignored.", view.SaveFile),
                }
      };

      //tools
      Eto.Forms.StackLayout centeredLayout = new Eto.Forms.StackLayout
      {
        Orientation = Eto.Forms.Orientation.Horizontal,
        Padding = Eto.Drawing.Padding.Empty,
        Spacing = 8,
      };

      // One toggle is added for each AvailableTool value, all into the middle group.
      foreach (AvailableTool tool in Enum.GetValues(typeof(AvailableTool)).Cast<AvailableTool>())
      {
        var button = CreateToolButton(tool, view, centeredLayout);
        centeredLayout.Items.Add(button);
      }

      //line caps and joins
      Eto.Forms.StackLayout stackLayout2 = new Eto.Forms.StackLayout
      {
        Orientation = Eto.Forms.Orientation.Horizontal,
        VerticalContentAlignment = Eto.Forms.VerticalAlignment.Center,
        HorizontalContentAlignment = Eto.Forms.HorizontalAlignment.Center,
        Padding = Eto.Drawing.Padding.Empty,
        Spacing = 8,
      };

      // All join buttons come before all cap buttons, and the width box then ends the group.
      foreach (StrokeLineJoin item in Enum.GetValues(typeof(StrokeLineJoin)).Cast<StrokeLineJoin>())
      {
        var button = CreateLineJoinButton(item, view);
        stackLayout2.Items.Add(button);
      }

      foreach (StrokeLineCap item in Enum.GetValues(typeof(StrokeLineCap)).Cast<StrokeLineCap>())
      {
        var button = CreateLineCapButton(item, view);
        stackLayout2.Items.Add(button);
      }

      stackLayout2.Items.Add(CreateStrokeWidth(view));

      parent.BeginHorizontal();
      // Only the middle group is given horizontal scaling, so it takes the spare width and the
      // tool buttons sit centered between the side groups.
      parent.AddCentered(stackLayout, new Eto.Drawing.Padding(5), new Eto.Drawing.Size(0, 0), false, true, false, true);
      parent.AddCentered(centeredLayout, new Eto.Drawing.Padding(5), new Eto.Drawing.Size(0, 0), true, true, true, true);
      parent.AddCentered(stackLayout2, new Eto.Drawing.Padding(5), new Eto.Drawing.Size(0, 0), false, true, true, false);
      parent.EndHorizontal();

      return parent;
    }

    static Eto.Forms.StackLayoutItem CreateStrokeWidth(SvgView view)
    {
      var textBox = new Eto.Forms.TextBox
      {
        TextAlignment = Eto.Forms.TextAlignment.Center,
        BackgroundColor = Eto.Drawing.Colors.Transparent,
        Width = ButtonSize.Width * 2
      };

      textBox.BindDataContext(c => c.TextColor, Eto.Forms.Binding.Property<SvgViewModel, SvgStyles.CurrentMode>(vm => vm.Mode)
        .Convert(c =>
        {
          return SvgStyles.WorkspaceForeground;
        }));

      // Shows the distinct selected widths above 0.01 joined by commas, so widths 1, 1, 2 and 0
      // display as "1, 2".
      textBox.BindDataContext(c => c.Text, Eto.Forms.Binding.Property<SvgViewModel, System.Collections.ObjectModel.ObservableCollection<double>>(vm => vm.SelectedStrokes)
        .Convert(c => string.Join(", ", c.ToHashSet().Where(a => a > 0.01)),
        val =>
        {
          // Typed text is applied only if it parses and is above 0.01; anything else returns the
          // current selection's widths and the model width is left untouched.
          if (double.TryParse(val, out double result) && result > 0.01)
          {
            view.Model.UpateStrokeWidth(result);
            return new System.Collections.ObjectModel.ObservableCollection<double>() { result };
          }
          else
            return view.Model.SelectedStrokes;
        }));

      // Editable only when the selected widths above 0.01 reduce to a single distinct value.
      // Widths 1 and 1 enable the box, 1 and 2 disable it, and an empty selection disables it too.
      textBox.BindDataContext(c => c.Enabled, Eto.Forms.Binding.Property<SvgViewModel, System.Collections.ObjectModel.ObservableCollection<double>>(vm => vm.SelectedStrokes)
        .Convert(c => new System.Nullable<bool>(c.Where(a => a > 0.01).ToHashSet().Count == 1)));

      return textBox;
    }

    static ImageToggleButton CreateToolButton(AvailableTool tool, SvgView view, Eto.Forms.StackLayout toolGrid)
    {
      SvgCommands.SvgCommand command;
      // Maps each tool to its registered SVG command, whose button representation supplies the
      // toggle's image at ButtonSize.
      switch (tool)
      {
        case AvailableTool.Select:
          command = SvgCommands.RegisteredCommands.Select;
          break;
        case AvailableTool.Curve:
          command = SvgCommands.RegisteredCommands.Curve;
          break;
        case AvailableTool.Line:
          command = SvgCommands.RegisteredCommands.Line;
          break;
        case AvailableTool.Circle:
          command = SvgCommands.RegisteredCommands.Circle;
          break;
        case AvailableTool.Rectangle:
          command = SvgCommands.RegisteredCommands.Rectangle;
          break;
        case AvailableTool.Ellipse:
          command = SvgCommands.RegisteredCommands.Ellipse;
          break;
        case AvailableTool.Polyline:
          command = SvgCommands.RegisteredCommands.Polyline;
          break;
        default:
          command = null;
          break;
      }
      var button = command.GetButtonRepresentation(ButtonSize);
      button.Cursor = Eto.Forms.Cursors.Pointer;
      button.Tag = tool;

      // Checked exactly when the model's ActiveTool equals this tool, so choosing one tool
      // unchecks the others through the binding.
      button.BindDataContext(c => c.Checked, Eto.Forms.Binding.Property<SvgViewModel, AvailableTool>(vm => vm.ActiveTool)
        .Convert(c => new System.Nullable<bool>(c == tool)));

      button.Click += (s, e) =>
      {
        // The change notice is raised explicitly after the assignment, so the Checked bindings of
        // all tool buttons re-evaluate.
        view.Model.ActiveTool = tool;
        view.Model.RaisePropertyChanged(nameof(view.Model.ActiveTool));
      };

      return button;
    }

    static ImageToggleButton CreateLineCapButton(StrokeLineCap lineCap, SvgView view)
    {
      string resourcePath = string.Empty;
      ImageToggleButton button = new ImageToggleButton()
      {
        Tag = lineCap,
        ToolTip = $"{lineCap}",
      };
      // Checked whenever SelectedCaps contains this cap, so a selection with mixed caps can show
      // several buttons checked at once.
      button.BindDataContext(c => c.Checked, Eto.Forms.Binding.Property<SvgViewModel, System.Collections.ObjectModel.ObservableCollection<StrokeLineCap>>(vm => vm.SelectedCaps)
                .Convert(c => new System.Nullable<bool>(c.Contains(lineCap))));
      button.Click += (o, e) =>
      {
        // The cap is read back from the button's Tag. After it is updated, the model re-applies
        // styles and the view is invalidated to redraw.
        if (o is ImageToggleButton toggleButton && toggleButton.Tag is StrokeLineCap lineCap)
        {
          view.Model.UpateLineCap(lineCap);
          view.Model.UpdateStyles();
          view.Invalidate(true);
        }
      };
      // Chooses the icon per cap; a value not listed keeps the empty path.
      switch (lineCap)
      {
        case StrokeLineCap.Square:
          resourcePath = "SvgEditor.Resources.SquareEnd.svg";
          break;
        case StrokeLineCap.Butt:
          resourcePath = "SvgEditor.Resources.ButtEnd.svg";
          break;
        case StrokeLineCap.Round:
          resourcePath = "SvgEditor.Resources.RoundEnd.svg";
          break;
      }
      button.Image = Assets.Rhino.Eto.Icons.TryGet(resourcePath, new Eto.Drawing.Size(24, 24));
      return button;
    }

    static ImageToggleButton CreateLineJoinButton(StrokeLineJoin lineJoin, SvgView view)
    {
      string resourcePath = string.Empty;
      ImageToggleButton button = new ImageToggleButton()
      {
        Tag = lineJoin,
        ToolTip = $"{lineJoin}",
      };
      // Follows the cap buttons' pattern: checked when SelectedJoins contains this join, and a
      // click updates the join, restyles and redraws.
      button.BindDataContext(c => c.Checked, Eto.Forms.Binding.Property<SvgViewModel, System.Collections.ObjectModel.ObservableCollection<StrokeLineJoin>>(vm => vm.SelectedJoins)
      .Convert(c => new System.Nullable<bool>(c.Contains(lineJoin))));
      button.Click += (o, e) =>
      {
        if (o is ImageToggleButton toggleButton && toggleButton.Tag is StrokeLineJoin lineJoin)
        {
          view.Model.UpateLineJoin(lineJoin);
          view.Model.UpdateStyles();
          view.Invalidate(true);
        }
      };
      // Chooses the icon per join; unlisted values keep the empty path.
      switch (lineJoin)
      {
        case StrokeLineJoin.Miter:
          resourcePath = "SvgEditor.Resources.MiterEdge.svg";
          break;
        case StrokeLineJoin.Bevel:
          resourcePath = "SvgEditor.Resources.BevelEdge.svg";
          break;
        case StrokeLineJoin.Round:
          resourcePath = "SvgEditor.Resources.RoundedEdge.svg";
          break;
      }
      button.Image = Assets.Rhino.Eto.Icons.TryGet(resourcePath, ButtonSize);
      return button;
    }

    /// <summary>
    /// Plain action button used for the file commands; each click invokes the given view method.
    /// </summary>
    static ImageButton CreateButton(string resource, string tooltip, Action clickAction)
    {
      var button = new ImageButton
      {
        Size = ButtonSize,
        Image = Assets.Rhino.Eto.Icons.TryGet(resource, ButtonSize),
        ToolTip = tooltip,
      };
      button.Click += (s, e) => clickAction();
      return button;
    }
  }
}

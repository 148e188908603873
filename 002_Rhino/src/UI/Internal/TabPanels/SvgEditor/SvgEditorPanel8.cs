/*
 * Builds a modal SVG editing dialog with a toolbar on top, a drawing surface with a side panel in
 * the middle, and a status bar at the bottom. All of these share one SSE_SvgViewModel8, which is
 * set as the panel's DataContext. Show wraps the panel in a Dialog<bool> and, after OK, replaces
 * the caller's string with the SVG composed by the view model. Toolbar buttons run view-model
 * commands or set RunningCommand. Tool-button check states and status-bar panes follow view-model
 * properties through one-way bindings. The side panel shows the view model's active tool panel and
 * holds the OK and Cancel buttons that end the dialog.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;

// ReSharper disable once CheckNamespace
namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  sealed class SvgEditorPanel8: TabPanelModalDialogPanel
  {
    /// <summary>
    /// Returns true only when the user pressed OK, and only then may svg be reassigned; on false
    /// the caller's string is untouched.
    /// </summary>
    public static bool Show(Control owner, ref string svg)
    {
      var panel = new SvgEditorPanel8(svg);

      var dialog = new Dialog<bool>
      {
        Title = Localization.LocalizeString("Edit Image", panel, 1856),
        Resizable = true,
        MinimumSize = new Size(600, 400),
        Content = panel
      };

      // The dialog is disposed as soon as ShowModal returns, which is after the user closes it.
      // Only OK closes it with true; Cancel or closing the window leaves svg as it was. An empty
      // drawing composes to null, which also leaves svg as it was.
      using (dialog)
      {
        if (!dialog.ShowModal(owner))
          return false;
        svg = panel.ViewModel.ComposeSvgString() ?? svg;
      }

      return true;
    }

    public SvgEditorPanel8(string svg)
    {
      // The view model is built from the incoming string and becomes the DataContext once the
      // whole layout exists.
      var vm = new SSE_SvgViewModel8(svg);

      var workingPane = new TableLayout
      {
        Rows =
        {
          new TableRow
          {
            // The drawing surface's cell scales to take the spare width, so the right panel keeps
            // its fixed 200-pixel width when the dialog is resized.
            Cells =
            {
              new TableCell(new SSE_SvgDrawable8(),true),
              CreateRightPanel()
            },
            ScaleHeight = true
          }
        }
      };

      Content = new TableLayout
      {
        Rows =
        {
          CreateToolbarHelper(vm, ParentWindow),
          new TableRow
          {
            Cells ={new TableCell(workingPane)},
            ScaleHeight = true
          },
          CreateStatusBar()
        }
      };

      // DataContext is assigned after all child controls are built, so the one-way bindings
      // created in the helpers and the DataContext lookups in the status panes resolve against
      // this view model through inheritance.
      DataContext = vm;
    }

    /// <summary>
    /// Yields null if DataContext holds something other than the editor view model, which Show's
    /// null-coalescing step would not guard against.
    /// </summary>
    SSE_SvgViewModel8 ViewModel => DataContext as SSE_SvgViewModel8;

    void MapPlatformCommands(Control control)
    {
    }

    #region Toolbar

    static Size ButtonSize { get; } = new Size(24, 24);
    /// <summary>
    /// Builds a fixed 24x24 button whose click simply runs the supplied action, so each toolbar
    /// entry decides its own behaviour in the lambda.
    /// </summary>
    static ImageButton CreateToolbarButtonHelper(string resource, string tooltip, Action clickAction)
    {
      var btn = new ImageButton
      {
        Size = ButtonSize,
        Image = Resources.Assets.Rhino.Eto.Icons.TryGet(resource, ButtonSize),
        ToolTip = tooltip
      };
      btn.Click += (s, e) => { clickAction.Invoke(); };
      return btn;
    }

    /// <summary>
    /// Lays buttons out left to right by hand instead of using a table, so a null entry can stand
    /// for an empty gap of one button width.
    /// </summary>
    class ToolbarPixelLayout: PixelLayout
    {
      List<ImageButton> _leftStack = new List<ImageButton>();

      /// <summary>
      /// A null button is still recorded in the stack as a spacer but is never added as a child
      /// control.
      /// </summary>
      public void AddButton(ImageButton button)
      {
        _leftStack.Add(button);
        if (button != null)
          Add(button, 0, 0);
      }

      /// <summary>
      /// Positions are recomputed on every resize. With 24-pixel buttons, the three file buttons
      /// land at x 0, 24 and 48, the two spacers push the next button to 120, and the six tools sit
      /// at 120 through 240.
      /// </summary>
      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);

        int left = 0;
        foreach (var ctrl in _leftStack)
        {
          if (ctrl == null)
          {
            left += ButtonSize.Width;
            continue;
          }

          Move(ctrl, left, 0);
          left += ctrl.Width;
        }
      }
    }

    /// <summary>
    /// The window argument is captured by the import and export lambdas and handed to the commands
    /// when a button is clicked.
    /// </summary>
    static TableRow CreateToolbarHelper(SSE_SvgViewModel8 vm, Window window)
    {
      var pix = new ToolbarPixelLayout { Height = ButtonSize.Height };

      var btn = CreateToolbarButtonHelper("Rhino.UI.Resources.svg.File.svg", "New", () => vm.NewCommand().Execute());
      pix.AddButton(btn);

      btn = CreateToolbarButtonHelper("Rhino.UI.Resources.svg.File_Open.svg", "Import...", () => vm.ImportCommand(window).Execute());
      pix.AddButton(btn);

      btn = CreateToolbarButtonHelper("Rhino.UI.Resources.svg.File_Export.svg", "Export...", () => vm.ExportCommand(window).Execute());
      pix.AddButton(btn);

      // Two null entries leave a two-button gap between the file buttons and the drawing tools.
      pix.AddButton(null);

      pix.AddButton(null);

      pix.AddButton(CreateButton(SSE_SvgViewModel8.SvgEditorCommands.Line, vm));
      pix.AddButton(CreateButton(SSE_SvgViewModel8.SvgEditorCommands.Polyline, vm));
      pix.AddButton(CreateButton(SSE_SvgViewModel8.SvgEditorCommands.Curve, vm));
      pix.AddButton(CreateButton(SSE_SvgViewModel8.SvgEditorCommands.Point, vm));
      pix.AddButton(CreateButton(SSE_SvgViewModel8.SvgEditorCommands.Rectangle, vm));
      pix.AddButton(CreateButton(SSE_SvgViewModel8.SvgEditorCommands.Ellipse, vm));

      return new TableRow(new TableCell(pix));
    }
    #endregion

    #region Status Bar
    enum StatusBarPaneType
    {
      None,
      XPane,
      YPane,
      Background, //Light/Dark Background
      Gripper
    }

    /// <summary>
    /// One status-bar cell that draws its own separators and content by type; only the Background
    /// type reacts to the mouse.
    /// </summary>
    class StatusBarPane: Drawable
    {
      bool _mouseEnter;
      StatusBarPaneType _paneType = StatusBarPaneType.None;

      /// <summary>
      /// Starts at -1 so the first bound value from the view model differs from it and triggers a
      /// repaint.
      /// </summary>
      int _serialNumber = -1;

      public StatusBarPane(StatusBarPaneType paneType, int width = 0)
      {
        _paneType = paneType;
        Height = 20;
        if (width > 0)
          Width = width;
      }

      /// <summary>
      /// Bound one-way to the view model's StatusBarSerialNumber; a new value only invalidates the
      /// pane, and the coordinates are re-read from the view model in OnPaint. An equal value does
      /// nothing.
      /// </summary>
      public int RuntimeSerialNumber
      {
        get => _serialNumber;
        set
        {
          if (value == _serialNumber)
            return;

          _serialNumber = value;
          Invalidate();
        }
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);

        // Clicking the Background pane opens a two-item menu. Each item flips DarkMode on the view
        // model and repaints this pane so its label updates.
        if (_paneType == StatusBarPaneType.Background)
        {
          var context = new ContextMenu();

          var item = new ButtonMenuItem { Text = "Light Mode" };
          item.Click += (s, a) =>
          {
            var vm = DataContext as SSE_SvgViewModel8;
            if (vm != null)
            {
              vm.DarkMode = false;
              Invalidate();
            }
          };

          context.Items.Add(item);

          item = new ButtonMenuItem { Text = "Dark Mode" };
          item.Click += (s, a) =>
          {
            var vm = DataContext as SSE_SvgViewModel8;
            if (vm != null)
            {
              vm.DarkMode = true;
              Invalidate();
            }
          };

          context.Items.Add(item);

          context.Show(this);
        }
      }

      protected override void OnMouseEnter(MouseEventArgs e)
      {
        base.OnMouseEnter(e);
        // The hover flag only changes the Background pane's text colour, so other pane types skip
        // the repaint.
        _mouseEnter = true;
        if (_paneType == StatusBarPaneType.Background)
          Invalidate();
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        _mouseEnter = false;
        if (_paneType == StatusBarPaneType.Background)
          Invalidate();
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        var vm = DataContext as SSE_SvgViewModel8;
        // Without a view model the X and Y panes show 0.00.
        var v = PointF.Empty;
        if (vm != null)
          v = vm.MouseWorldPoint;

        base.OnPaint(e);

        var r = e.ClipRectangle;
        e.Graphics.DrawLine(Colors.Black, r.TopLeft, r.TopRight);
        // Every pane draws a top border, but only panes not at the left edge draw a left border,
        // so the first pane has no divider before it.
        if (Location.X > 0)
          e.Graphics.DrawLine(Colors.Black, r.TopLeft, r.BottomLeft);

        switch (_paneType)
        {
        case StatusBarPaneType.XPane:
          var textX = $"x {v.X:F2}";
          e.Graphics.DrawText(SystemFonts.Default(), Colors.Black, new PointF(10, 0), textX);
          break;
        case StatusBarPaneType.YPane:
          var textY = $"y {v.Y:F2}";
          e.Graphics.DrawText(SystemFonts.Default(), Colors.Black, new PointF(10, 0), textY);
          break;
        case StatusBarPaneType.Background:
          var color = _mouseEnter ? Colors.Black : new Color(0.3f, 0.3f, 0.3f);
          var textBackg = vm.DarkMode ? "Dark Mode" : "Light Mode";
          e.Graphics.DrawText(SystemFonts.Default(), color, new PointF(10, 0), textBackg);

          // The small V-shaped drop arrow sits one pane-height in from the right edge. Its height
          // is 0.3 of a text line, and it sits 40% of the way down the free space. For example,
          // with a clip height of 20 and a text height of 15, the arrow is 4.5 high, starts at y
          // 6.2, and reaches its lowest point 3.375 lower at half its width.
          var right = e.Graphics.ClipBounds.Right;
          var drawX = right - e.Graphics.ClipBounds.Height;
          var textsz = e.Graphics.MeasureString(SystemFonts.Default(), "I");
          var arrowheight = textsz.Height * .3f;
          var drawY = (e.Graphics.ClipBounds.Height - arrowheight) * .4f;

          e.Graphics.DrawLine(color, drawX, drawY, drawX + arrowheight * .5f, drawY + arrowheight * .75f);
          e.Graphics.DrawLine(color, drawX + arrowheight * .5f, drawY + arrowheight * .75f, drawX + arrowheight, drawY);
          break;
        case StatusBarPaneType.Gripper:
          break;
        }
      }
    }
    /// <summary>
    /// X and Y panes are 60 wide and the Background pane is 120. The Gripper cell scales to fill
    /// whatever width is left.
    /// </summary>
    static TableRow CreateStatusBar()
    {
      var p = new StatusBarPane(StatusBarPaneType.XPane, 60);
      p.BindDataContext(c => c.RuntimeSerialNumber, (SSE_SvgViewModel8 m) => m.StatusBarSerialNumber, DualBindingMode.OneWay);

      var p2 = new StatusBarPane(StatusBarPaneType.YPane, 60);
      p2.BindDataContext(c => c.RuntimeSerialNumber, (SSE_SvgViewModel8 m) => m.StatusBarSerialNumber, DualBindingMode.OneWay);

      var layout = new TableLayout
      {
        Rows =
        {
          new TableRow(p, p2, new StatusBarPane(StatusBarPaneType.Background, 120),
            new TableCell(new StatusBarPane(StatusBarPaneType.Gripper), true))
        }
      };

      return new TableRow(layout);
    }
    #endregion

    #region Right Panel UI
    TableLayout CreateRightPanel()
    {
      var panContent = new Drawable { Padding = new Padding(4) };
      // The side panel's content is whatever control the view model exposes as ActiveToolPanel and
      // is swapped when that property changes.
      panContent.BindDataContext(c => c.Content, (SSE_SvgViewModel8 vm) => vm.ActiveToolPanel, DualBindingMode.OneWay);
      panContent.Paint += (s, e) =>
      {
        var r = e.ClipRectangle;
        e.Graphics.DrawLine(Colors.Black, r.Left, r.Top, r.Right, r.Top);
      };

      var topTool = new TableLayout
      {
        Rows ={new TableRow(panContent)}
      };

      var middle = new TableLayout
      {
        Width = 200,
        Rows = { new TableRow(new TableCell(topTool, true)) }
      };

      var btnOK = new Button { Text = "OK" };
      // OK closes the hosting dialog with true, which is what Show checks. This cast assumes the
      // panel sits inside a Dialog<bool>, as Show arranges.
      btnOK.Click += (s, e) => { ((Dialog<bool>)ParentWindow).Close(true); };
      var btnCancel = new Button { Text = "Cancel" };
      // Cancel closes without setting a result, so ShowModal returns the dialog's default result
      // of false.
      btnCancel.Click += (s, e) => { ParentWindow.Close(); };

      var okCancelTable = new TableLayout
      {
        Padding = 6,
        Spacing = new Size(6, 0),
        Rows ={new TableRow(null,btnCancel,btnOK)}
      };

      return new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(middle,false)){ScaleHeight = true},
          new TableRow(new TableCell(okCancelTable,false))
        }
      };
    }
    #endregion

    #region Tool Buttons
    /// <summary>
    /// Maps a tool to its icon and tooltip, binds the button's checked state to the matching
    /// view-model flag, and on click makes that tool the running command. A tool with no case here
    /// gets an empty resource name and tooltip and no checked binding.
    /// </summary>
    public static ImageToggleButton CreateButton(SSE_SvgViewModel8.SvgEditorCommands tool, SSE_SvgViewModel8 vm)
    {
      var toolImageStr = string.Empty;
      var toolTooltip = string.Empty;

      switch (tool)
      {
      case SSE_SvgViewModel8.SvgEditorCommands.Select:
        toolImageStr = "Rhino.UI.Resources.svg.Cancel.svg";
        toolTooltip = "Select";
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.LayerStack:
        toolImageStr = "Rhino.UI.Resources.SVG_Editor_Layer_Stack.svg";
        toolTooltip = "Layer Stack";
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Line:
        toolImageStr = "Rhino.UI.Resources.svg.Line.svg";
        toolTooltip = "Line";
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Polyline:
        toolImageStr = "Rhino.UI.Resources.svg.Polyline.svg";
        toolTooltip = "Polyline";
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Curve:
        toolImageStr = "Rhino.UI.Resources.svg.Curve.svg";
        toolTooltip = "Curve";
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Point:
        toolImageStr = "Rhino.UI.Resources.svg.Point.svg";
        toolTooltip = "Point";
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Rectangle:
        toolImageStr = "Rhino.UI.Resources.svg.Rectangle.svg";
        toolTooltip = "Rectangle";
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Ellipse:
        toolImageStr = "Rhino.UI.Resources.svg.Ellipse.svg";
        toolTooltip = "Ellipse";
        break;

      case SSE_SvgViewModel8.SvgEditorCommands.Text:
        toolImageStr = "Rhino.UI.Resources.svg.Text.svg";
        toolTooltip = "Text";
        break;
      }

      var button = new ImageToggleButton
      {
        Size = ButtonSize,
        Image = Resources.Assets.Rhino.Eto.Icons.TryGet(toolImageStr, ButtonSize, false),
        ToolTip = toolTooltip
      };
      // The binding is one-way, so the checked state always reflects the view model. Clicking a
      // button only sets RunningCommand, and the view model's flags decide which button shows as
      // checked.
      switch (tool)
      {
      case SSE_SvgViewModel8.SvgEditorCommands.Select:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.SelectToolEnabled, DualBindingMode.OneWay);
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.LayerStack:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.LayerStackToolEnabled,
          DualBindingMode.OneWay);
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Line:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.LineToolEnabled, DualBindingMode.OneWay);
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Polyline:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.PolylineToolEnabled, DualBindingMode.OneWay);
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Curve:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.CurveToolEnabled, DualBindingMode.OneWay);
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Point:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.PointToolEnabled, DualBindingMode.OneWay);
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Rectangle:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.RectangleToolEnabled, DualBindingMode.OneWay);
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Ellipse:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.EllipseToolEnabled, DualBindingMode.OneWay);
        break;
      case SSE_SvgViewModel8.SvgEditorCommands.Text:
        button.BindDataContext(c => c.Checked, (SSE_SvgViewModel8 m) => m.TextToolEnabled, DualBindingMode.OneWay);
        break;
      }
      button.Click += (s, e) =>
      {
        vm.RunningCommand = tool;
      };
      return button;
    }
    #endregion
  }
}

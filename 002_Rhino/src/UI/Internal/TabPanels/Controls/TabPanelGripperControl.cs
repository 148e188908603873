/*
 * Draws the grip strip of a tab panel dock bar and turns mouse actions on it into dock-site
 * gripper tracking and floating. AdjustSize sets the strip's thickness from the lock setting, the
 * caption and the font, and shows or hides a sibling gear button to match. OnPaint fills a path
 * from BuildPath, then draws either the caption, rotated for vertical strips, or a line of dots
 * stopped short of the gear. The dock bar's placement and dock site are looked up on demand from
 * the stored runtime serial number.
 */
using System;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal sealed class TabPanelGripperControl : BaseDrawable
  {
    private string _text;
    private readonly TabPanelDockBar _dockbar;
    private readonly uint _macRuntimeSerialNumber;
    private bool _showText = true;
    /// <summary>
    /// AdjustSize runs before the handler is attached so the first thickness is set without
    /// invalidating; the handler unsubscribes itself from the static event when it fires after
    /// disposal.
    /// </summary>
    public TabPanelGripperControl(TabPanelDockBar dockBar, uint macRuntimeSerialNumber, Eto.Forms.Orientation orientation)
      : base(true)
    {
      _dockbar = dockBar;
      _macRuntimeSerialNumber = macRuntimeSerialNumber;
      this.Orientation = orientation;
      AdjustSize(false);
      TabPanelSettings.OnLockDockedWindowsChanged += TabPanelSettings_OnLockDockedWindowsChanged;
    }

    private void TabPanelSettings_OnLockDockedWindowsChanged()
    {
      if (IsDisposed)
      {
        TabPanelSettings.OnLockDockedWindowsChanged -= TabPanelSettings_OnLockDockedWindowsChanged;
        return;
      }

      AdjustSize(true);
    }

    /// <summary>
    /// True when the MouseOverGrippers option is off or unset.
    /// </summary>
    public static bool GripperAlways => !Rhino.PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("TabPanels").GetBool("MouseOverGrippers", false);
    /// <summary>
    /// Looked up on each use from the dock bar's state for the stored serial number; null when the
    /// bar or its state is missing.
    /// </summary>
    private TabPanelDockBarPlacement DockBarPlacement => _dockbar?.StateFromSerialNumber(_macRuntimeSerialNumber)?.Placement;
    private TabPanelDockSite DockSite => DockSites?.FromControlBarDockLocation(DockBarPlacement.DockLocation);

    private TabPanelDockSites DockSites => TabPanelDockSites.FromRuntimeSerialNumber(_macRuntimeSerialNumber);
    /// <summary>
    /// Minimum strip thickness: 13 on macOS, 10 elsewhere.
    /// </summary>
    public static int FixedHeight => Rhino.Runtime.HostUtils.RunningOnOSX ? 13 : 10;

    public Eto.Forms.Orientation Orientation { get; }

    /// <summary>
    /// A null caption reads as empty; only an ordinal change resizes and repaints.
    /// </summary>
    public string Text
    {
      get => _text ?? "";
      set
      {
        if (!Text.Equals(value, StringComparison.Ordinal))
        {
          _text = value;
          AdjustSize(true);
        }
      }
    }
    public bool ShowText
    {
      get => _showText;
      set
      {
        if (_showText != value)
        {
          _showText = value;
          AdjustSize(true);
        }
      }
    }
    /// <summary>
    /// Thickness is FixedHeight, or 2 with docked windows locked, but shown non-empty text
    /// overrides both with the sample text height plus 4, never under FixedHeight. Example: a
    /// 16-unit text height gives 20; no text with locked windows gives 2. Horizontal strips set
    /// Height, vertical ones Width.
    /// </summary>
    private void AdjustSize(bool invalidate)
    {
      try
      {
        if (IsDisposed)
          return;


        bool noTabs = TabPanelSettings.LockDockedWindows;
        int extent = FixedHeight;

        if (noTabs)
          extent = 2;

        if (ShowText)
        {
          if (!string.IsNullOrEmpty(_text))
            extent = (int)Math.Max(FixedHeight, this.DrawFont.TextHeight("WpqtT") + 4);
        }

        if (Orientation == Eto.Forms.Orientation.Horizontal)
        {
          if (Height != extent) Height = extent;
        }
        else
        {
          if (Width != extent) Width = extent;
        }


        // A 2-unit strip hides the gear button in the parent table; otherwise the button takes the
        // gear icon size and is shown.
        if (HasGear)
        {
          if (this.Parent is Eto.Forms.TableLayout p)
          {
            var b = p.FindChild<TabPanelGearButton>();
            if (b != null)
            {
              if (extent == 2)
              {
                b.Height = 2;
                b.Visible = false;
              }
              else
              {
                b.Height = TabPanelSettings.GearIconSize;
                b.Visible = true;
              }

            }
          }
        }
        // Repainting is skipped while unloaded or hidden, and the constructor call passes false.
        if (invalidate && Loaded && Visible)
          Invalidate();

      }
      catch (ObjectDisposedException)
      {
      }
      catch (Exception ex)
      {
        // Other failures are logged rather than thrown out of a property setter or settings event.
        TabPanelUtilities.DumpException(ex);
      }

    }


    #region Cursor code 
    /// <summary>
    /// Avoids reassigning an unchanged cursor.
    /// </summary>
    private void Setcursor(Eto.Forms.Cursor cursor)
    {
      if (cursor != Cursor)
        Cursor = cursor;
    }
    #endregion

    #region Drawing code
    private Eto.Drawing.Font DrawFont => Rhino.Resources.EtoFonts.NormalFont;

    protected override void OnPaint(Eto.Forms.PaintEventArgs e)
    {
      base.OnPaint(e);

      try
      {
        var w = this.Width;
        var h = this.Height;

        if (w < 1 || h < 1)
          return;

        bool noTabs = TabPanelSettings.LockDockedWindows;


        using (var p = BuildPath(w, h, this.Orientation, this.HasGear))
        {
          using (var txtbrush = new Eto.Drawing.SolidBrush(TabPanelColors.TextColor(false)))
          {
            e.Graphics.FillPath(FillColor, p);
            float textMargin = (Rhino.Runtime.HostUtils.RunningOnOSX ? 4 : 2);

            // The gripper area runs from the path's top down to the control's bottom edge.
            var gripperRect = Eto.Drawing.Rectangle.FromSides(0, h - (int)p.Bounds.Height, w - 1, h - 1);
            int iconSize = TabPanelSettings.TabIconSize;
            if (Orientation == Eto.Forms.Orientation.Vertical)
            {
              // The caption is drawn after translating down by the length and rotating -90
              // degrees, so it reads bottom to top; at a length of 28 or less dots are drawn
              // instead.
              float length = h - 2;

              if (ShowText && !string.IsNullOrEmpty(Text) && length > 28)
              {
                length--;
                e.Graphics.SaveTransform();
                e.Graphics.TranslateTransform(0, length);
                e.Graphics.RotateTransform(-90);
                e.Graphics.DrawText(DrawFont, txtbrush, Eto.Drawing.RectangleF.FromSides(0, 0, length - textMargin, length - textMargin), Text, Eto.Drawing.FormattedTextWrapMode.None, Eto.Drawing.FormattedTextAlignment.Left, Eto.Drawing.FormattedTextTrimming.CharacterEllipsis);
                e.Graphics.RestoreTransform();
              }
              else
              {
                // Growing the rectangle by the gear size centres the dots over the whole strip,
                // while the edge before growth is passed as the clipping limit so no dot lands on
                // the gear.
                gripperRect.Bottom += 2;
                int bottomNoGear = gripperRect.Bottom;
                if (HasGear)
                  gripperRect.Bottom += iconSize;
                if (!noTabs)
                  DrawDots(e.Graphics, gripperRect, Orientation, FillColor, TabPanelColors.GripperDotColor, bottomNoGear);
              }
            }
            else
            {
              float nextMount = 4;

              if (ShowText && !string.IsNullOrEmpty(Text))
              {
                var txtRect = Eto.Drawing.RectangleF.FromSides(nextMount, 0, w - textMargin, w - textMargin);

                if (txtRect.Width > 0 && txtRect.Height > 0)
                  e.Graphics.DrawText(DrawFont, txtbrush, txtRect, Text, Eto.Drawing.FormattedTextWrapMode.None, Eto.Drawing.FormattedTextAlignment.Left, Eto.Drawing.FormattedTextTrimming.CharacterEllipsis);
              }
              else
              {
                // Same as the vertical case, along the right edge.
                gripperRect.Right += 2;
                int rightNoGear = gripperRect.Right;
                if (HasGear)
                  gripperRect.Right += iconSize;
                if (!noTabs)
                  DrawDots(e.Graphics, gripperRect, Orientation, FillColor, TabPanelColors.GripperDotColor, rightNoGear);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    public bool HasGear { get; set; }

    public static float Radius { get => 0; }
    /// <summary>
    /// A vertical strip rounds both left corners; a horizontal one rounds top-left and, without a
    /// gear, top-right, running straight to the gear otherwise. Sizes under Radius get a plain
    /// rectangle.
    /// </summary>
    internal static Eto.Drawing.GraphicsPath BuildPath(int width, int height, Eto.Forms.Orientation orientation, bool hasGear)
    {
      int y = (height <= 29 ? 0 : 0);

      var r = Radius;
      var diameter = r * 2;

      int ht = height;
      int wid = width;

      var path = new Eto.Drawing.GraphicsPath();
      if (height >= r && width >= r)
      {
        if (orientation == Eto.Forms.Orientation.Vertical)
        {
          // start at top right
          path.AddLine(wid, y, wid, ht);
          path.AddLine(wid, ht, r, ht);
          path.AddArc(0, ht - diameter, diameter, diameter, 90, 90);
          path.AddLine(0, ht - r, 0, y + r);

          path.AddArc(0, y, diameter, diameter, 180, 90);
          path.CloseFigure();
          return path;
        }

        path.AddLine(0, ht, 0, r);
        path.AddArc(0, 0, diameter, diameter, 180, 90);
        if (hasGear)
        {
          path.AddLine(r, 0, wid, 0);
          path.AddLine(wid, 0, wid, ht);
        }
        else
        {
          path.AddLine(r, 0, wid - r, 0);
          path.AddArc(wid - diameter, 0, diameter, diameter, 270, 90);
          path.AddLine(wid, r, wid, ht);
        }
        path.CloseFigure();
        return path;
      }

      path.AddRectangle(0, y, width, height);
      return path;
    }
    private Eto.Drawing.Color FillColor => TabPanelColors.BackgroundColor;
    /// <summary>
    /// Starts at seven dots spanning 13 units and drops dots until the half-span past the centre
    /// ends 4 short of the clipping edge. Example: vertical centre 20, edge 30: seven fail (20+6 ≥
    /// 26), six pass (20+5 &lt; 26), so six dots run from 14 in steps of 2, alternating 1 unit left
    /// and right of the centre.
    /// </summary>
    private static void DrawDots(Eto.Drawing.Graphics g, Eto.Drawing.Rectangle rect, Eto.Forms.Orientation orientation, Eto.Drawing.Color fillColor, Eto.Drawing.Color color, int clippingEdge)
    {
      // 7 dots
      int dotCount = 7;
      int dotStep = dotCount + (dotCount - 1);
      var c = rect.Center;
      const int clippingMargin = 4;
      while (dotCount >= 0 && orientation == Eto.Forms.Orientation.Vertical && c.Y + (dotStep / 2) >= (clippingEdge - clippingMargin))
      {
        --dotCount;
        dotStep = dotCount + (dotCount - 1);
      }
      while (dotCount >= 0 && orientation == Eto.Forms.Orientation.Horizontal && c.X + (dotStep / 2) >= (clippingEdge - clippingMargin))
      {
        --dotCount;
        dotStep = dotCount + (dotCount - 1);
      }

      if (dotCount < 1)
        return;

      var size = new Eto.Drawing.SizeF(1, 1);
      if (orientation == Eto.Forms.Orientation.Vertical)
      {
        int top = c.Y - (dotStep / 2) - 1;
        for (int i = 0; i < dotCount; i++)
        {
          if (top + 1 > clippingEdge)
            return;
          g.DrawEllipse(color, Eto.Drawing.RectangleF.FromCenter(new Eto.Drawing.PointF(c.X + ((i % 2) * 2) - 1, top), size));
          top += 2;
        }
      }
      else
      {
        // Horizontal dots step by 2 from left to right, alternating 1 unit below and above the
        // centre, and stop at the clipping edge.
        for (int i = c.X - (dotStep / 2) - 1, cnt = 0; cnt < dotCount && i + 1 <= clippingEdge; i += 2, cnt++)
          g.DrawEllipse(color, Eto.Drawing.RectangleF.FromCenter(new Eto.Drawing.PointF(i, c.Y - ((cnt % 2) * 2) + 1), size));
      }
    }
    #endregion Drawing

    #region Mouse event handlers 
    /// <summary>
    /// Unless docked windows are locked, ends the site's gripper tracking and toggles the bar
    /// between floating and docked at the click point.
    /// </summary>
    protected override void OnMouseDoubleClick(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      if (!TabPanelSettings.LockDockedWindows)
      {
        DockSite?.MouseLeftGripper(_dockbar, true);
        _dockbar?.ToggleFloating(_dockbar.StateFromSerialNumber(_macRuntimeSerialNumber).DocumentRuntimeSerialNumber, PointToScreen(e.Location));
      }
    }

    /// <summary>
    /// Floating bars get the move cursor even when docking is locked; the dock site learns which
    /// gripper is under the mouse so its own mouse-down can start a drag.
    /// </summary>
    protected override void OnMouseEnter(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      if (this.DockBarPlacement.IsFloating || !TabPanelSettings.LockDockedWindows)
        this.Setcursor(Eto.Forms.Cursors.Move);
      DockSite?.MouseEnteredGripper(_dockbar);
      base.Invalidate();
    }


    /// <summary>
    /// Floating bars do not report leaving, and tracking flags are kept so a drag under way
    /// continues.
    /// </summary>
    protected override void OnMouseLeave(Eto.Forms.MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      this.Setcursor(Eto.Forms.Cursors.Default);

      if (_dockbar != null && !DockBarPlacement.IsFloating)
      {
        DockSite?.MouseLeftGripper(_dockbar, false);
      }
      base.Invalidate();
    }
    #endregion Mouse event handlers
  }
}

/*
 * Shows a scrollable world-map bitmap, built by a day/night map renderer, with a marker for a
 * selected latitude/longitude and an optional flashing "nearest" location. Geographic coordinates
 * and bitmap pixels are related by a linear mapping in LocationToMap and MapToLocation, and
 * drawing subtracts m_scroll_x/m_scroll_y to get window coordinates. Dragging with either button
 * scrolls the map, while a primary click that moves at most 5 pixels picks a new location and
 * raises ValueChanged. SetTimeInfo starts a one-shot timer that rebuilds the bitmap once no drag
 * is in progress. SetNearest starts a second timer that cycles the nearest marker's colour before
 * settling on blue.
 */
using System;
using System.Linq;
using System.IO;
using Eto;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  class MapControl : Drawable
  {
    /// <summary>
    /// Marker phase for the nearest location: Off hides it, White draws it white and hides the
    /// selected marker, Blue draws it alongside the selected marker; OnTimerFlash steps through
    /// these in order.
    /// </summary>
    enum DrawNearestStyle
    {
      Off = 0,
      White = 1,
      Blue  = 2
    };

    DrawNearestStyle m_draw_nearest = DrawNearestStyle.Off;
    double m_latitude = 1.0;
    double m_longitude = 1.0;
    Eto.Drawing.PointF m_pt_clicked = new PointF(0, 0);
    Eto.Drawing.PointF m_pt_old = new PointF (0, 0);
    double m_nearest_latitude;
    double m_nearest_longitude;
    double m_last_ut;
    int m_scroll_x = 0;
    int m_scroll_y = 0;
    /// <summary>
    /// Remaining flash ticks, set by SetNearest and counted down by OnTimerFlash.
    /// </summary>
    int m_timer_count = 0;
    bool m_mouse_down = false;
    bool m_day_night_display = true;
    UITimer m_timer_map;
    UITimer m_timer_flash;
    Bitmap m_image;
    static readonly Color g_col_marker1 =  Color.FromArgb(255, 64, 0, 255);
    static readonly Color g_col_marker2 = Color.FromArgb(0, 128, 255, 255);
    static readonly Color g_col_marker3 = Color.FromArgb(255, 255, 255, 255);
    double m_JulianDay = 0;
    bool m_control_hook = false;
    Render.UI.WorldMapDayNight m_world_map;

    /////////////////////////////////////////////////////////////////////////
    //    Constructors
    /////////////////////////////////////////////////////////////////////////
    public MapControl()
    {
      InitializeControls();
    }

    public MapControl(bool bDay_night_display)
    {
      m_day_night_display = bDay_night_display;

      InitializeControls();
    }

    private void InitializeControls()
    {
      // Both coordinates start at -999; LocationToMap clamps that latitude to -89.9 and places
      // that longitude far left of the bitmap, so the selected marker starts off screen.
      m_latitude = -999;
      m_longitude= -999;

      m_world_map = new Rhino.Render.UI.WorldMapDayNight();
      m_world_map.SetDayNightDisplay(m_day_night_display);
      m_world_map.MakeMapBitmap();

      // The rendered map is saved as BMP into a memory stream so Eto can load it; the stream is
      // disposed once the bitmap is made, and m_image stays null if the renderer returned no
      // image.
      using (var m = ToStream(m_world_map.Map(), System.Drawing.Imaging.ImageFormat.Bmp))
      {
        if (m != null)
          m_image = new Bitmap(m);
      }

      // The map timer is one-shot: OnTimerMap stops it on each tick, and DeferredUpdateDayNight
      // restarts it with a 0.05 interval.
      m_timer_map = new UITimer();
      m_timer_map.Elapsed += OnTimerMap;
      m_timer_map.Interval = 0.01;

      m_timer_flash = new UITimer();
      m_timer_flash.Elapsed += OnTimerFlash;
      m_timer_flash.Interval = 0.05;
    }

    #region overrides


    /// <summary>
    /// Returns null for a null image, otherwise a new MemoryStream rewound to position 0 so a
    /// reader starts at the image data; the caller owns the stream.
    /// </summary>
    public static System.IO.Stream ToStream(System.Drawing.Image image, System.Drawing.Imaging.ImageFormat formaw)
    {
      if (image == null)
        return null;

      var stream = new System.IO.MemoryStream();
      image.Save(stream, formaw);
      stream.Position = 0;
      return stream;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      if (m_control_hook)
        m_control_hook = false;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      m_world_map.MakeMapBitmap();

      AutoScroll();

      if (!m_control_hook)
        m_control_hook = true;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      AutoScroll();
    }

    public void DeferredUpdateDayNight()
    {
      double jd = m_JulianDay;

      // Starts a rebuild only when the stored Julian day has moved more than this threshold since
      // the last request, so repeated calls with near-equal times do no work; m_last_ut starts at
      // 0.
      if (System.Math.Abs(m_last_ut - jd) > 0.0006944444444444445)
      {
        m_last_ut = jd;
        m_timer_map.Interval = 0.05;
        m_timer_map.Start();
      }
    }

    /// <summary>
    /// Centres the viewport on the selected location, e.g. mapX 750 in a 400-pixel-wide window
    /// gives scroll 550 before SetScroll clamps it.
    /// </summary>
    public void AutoScroll()
    {
      var viewport = RectViewport();

      int mapX = 0;
      int mapY = 0;

      LocationToMap(m_latitude, m_longitude, ref mapX, ref mapY);

      int w2 = (viewport.Width / 2);
      int h2 = (viewport.Height / 2);

      SetScroll(mapX - w2, mapY - h2);

      Invalidate();
    }

    /// <summary>
    /// Same centring for any point without changing the selection; it also switches the nearest
    /// marker off, though a running flash timer will step it again.
    /// </summary>
    public void AutoScroll(double lat, double lon)
    {
      Rectangle viewport = RectViewport();

      int mapX = 0;
      int mapY = 0;

      LocationToMap(lat, lon, ref mapX, ref mapY);

      int w2 = viewport.Width / 2;
      int h2 = viewport.Height / 2;

      SetScroll(mapX - w2, mapY - h2);

      m_draw_nearest = DrawNearestStyle.Off;

      Invalidate();
    }

    /// <summary>
    /// Clamps the scroll to 0 through image size minus viewport size; Max is applied first, so Min
    /// wins when the viewport is larger than the image. Example: image 1000 wide, viewport 400, x
    /// 900 gives 600.
    /// </summary>
    void SetScroll(int x, int y)
    {
      var viewport = RectViewport();

      m_scroll_x = System.Math.Min(m_image.Width - viewport.Width, System.Math.Max(0, x));
      m_scroll_y = System.Math.Min(m_image.Height - viewport.Height, System.Math.Max(0, y));
    }

    Rectangle RectViewport()
    {
      return new Rectangle(ClientSize);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // A primary press records the click origin, which OnMouseUp uses to tell a click from a
      // drag, and starts a drag; an alternate press only starts a drag.
      if (MouseButtons.Primary == e.Buttons)
      {
        m_pt_clicked = e.Location;
        m_pt_old = e.Location;
        m_mouse_down = true;
        this.Invalidate();
      }
      else if (MouseButtons.Alternate == e.Buttons)
      {
        m_pt_old = e.Location;
        m_mouse_down = true;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (e.Buttons == MouseButtons.Primary)
      {
        m_mouse_down = false;

        // if the user clicked without moving the mouse, set their lat/long flag on it
        if (System.Math.Abs(m_pt_clicked.X - e.Location.X) > 5)
          return;

        if (System.Math.Abs(m_pt_clicked.Y - e.Location.Y) > 5)
          return;

        // Window point plus scroll offset gives the bitmap pixel, which is converted straight into
        // the stored selection.
        float mapX = e.Location.X + m_scroll_x;
        float mapY = e.Location.Y + m_scroll_y;

        MapToLocation((int)mapX, (int)mapY, ref m_latitude, ref m_longitude);

        Invalidate();

        OnValueChanged(EventArgs.Empty);
      }
      else if (MouseButtons.Alternate == e.Buttons)
      {
        m_mouse_down = false;
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      if (m_mouse_down)
      {
        // Moving the mouse right scrolls the map left by the same amount so the map follows the
        // pointer; m_pt_old is updated so each move applies only its own delta.
        var delta = e.Location - m_pt_old;

        SetScroll((int)(m_scroll_x - delta.X), (int)(m_scroll_y - delta.Y));

        m_pt_old = e.Location;
        this.Invalidate();
      }
    }

    #endregion

    #region events

    //------------------------------------
    // ValueChanged (event handler routines)
    //------------------------------------
    public event EventHandler<EventArgs> ValueChanged;
    protected virtual void OnValueChanged(EventArgs e)
    {
      EventHandler<EventArgs> handler = ValueChanged;

      if (handler != null)
        handler(this, e);
    }

    private void OnTimerMap(object sender, EventArgs e)
    {
      // Stopping first makes each start give one rebuild; while a drag is in progress the timer
      // restarts and retries on the next tick instead of rebuilding.
      m_timer_map.Stop();
      if (m_mouse_down)
      {
        m_timer_map.Start();
        return;
      }

      m_world_map.MakeMapBitmap();
      // Replaces the displayed bitmap with the rebuilt map; the scroll position is kept.
      m_image = new Eto.Drawing.Bitmap(ToStream(m_world_map.Map(), System.Drawing.Imaging.ImageFormat.Bmp));
      this.Invalidate();
    }

    private void OnTimerFlash(object sender, EventArgs e)
    {
      // Cycles Off, White, Blue, Off on each tick.
      m_draw_nearest = (DrawNearestStyle)(((int)m_draw_nearest + 1) % 3);

      int mapX = 0;
      int mapY = 0;
      LocationToMap(m_nearest_latitude, m_nearest_longitude, ref mapX, ref mapY);
      mapX -= m_scroll_x;
      mapY -= m_scroll_y;

      // Post-decrement means a count of 9 gives ten ticks before stopping and a count of 1 gives
      // two; the marker then stays Blue.
      if (m_timer_count-- == 0)
      {
        m_timer_flash.Stop();
        m_draw_nearest = DrawNearestStyle.Blue;
      }

      var rec = new Rectangle(mapX - 2, mapY - 2, mapX + 3, mapY + 3);
      this.Invalidate(rec);
    }
    #endregion


    //Called when a UI redraw is requested
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      DrawControl(e.Graphics);
    }

    void DrawControl(Graphics g)
    {
      if (m_image == null)
        return;

      // Get width and height of the window
      var windowRect = new RectangleF(ClientSize);

      // Window region the map is drawn into
      var srcClip = new RectangleF(new PointF(windowRect.Left, windowRect.Top), new SizeF(windowRect.Width, windowRect.Height));

      // Map region scrolled and clipped down to window size
      var dstClip = new RectangleF(new PointF(m_scroll_x, m_scroll_y), new SizeF(windowRect.Width, windowRect.Height));

      // Eto takes the source rectangle first, so dstClip, the scrolled map region, is the source
      // and srcClip, the client area, the destination; both are window-sized, so no scaling
      // occurs.
      g.DrawImage(m_image, dstClip, srcClip);

      // A disabled control shows the map without any markers.
      if (this.Enabled == false)
        return;

      // Draw the nearest lat/long marker if it is specified
      // and the display mode isn't off
      int mapX = 0;
      int mapY = 0;

      if ((m_draw_nearest != DrawNearestStyle.Off))
      {
        // Any phase other than White, which here means Blue, uses g_col_marker2.
        Color markerCol = (DrawNearestStyle.White == m_draw_nearest ? g_col_marker3 : g_col_marker2);

        LocationToMap(m_nearest_latitude, m_nearest_longitude, ref mapX, ref mapY);
        DrawLocationMarker(g, mapX, mapY, markerCol);
      }

      // Draw the currently selected latitude/longitude marker
      if (DrawNearestStyle.White != m_draw_nearest)
      {
        // Skipped during the White phase, so the selected marker blinks in step with the nearest
        // one; mapX and mapY are simply overwritten.
        LocationToMap(m_latitude, m_longitude, ref mapX, ref mapY);
        DrawLocationMarker(g, mapX, mapY, g_col_marker1);
      }
    }

    //Draws a lat/long marker on the map.
    //The { mapX, mapY } coords is where the center of the marker will go.
    //The sign parameters control the direction each of the three dots emanate.
    void DrawMarker(Graphics g, int mapX, int mapY, int signX, int signY, Color col)
    {
      // Three 1-pixel dots forming an L two pixels out from the centre; signX and signY pick which
      // diagonal corner.
      g.DrawRectangle(col, mapX + 2 * signX, mapY + 2 * signY, 1, 1);
      g.DrawRectangle(col, mapX + 1 * signX, mapY + 2 * signY, 1, 1);
      g.DrawRectangle(col, mapX + 2 * signX, mapY + 1 * signY, 1, 1);
    }

    void DrawLocationMarker(Graphics g, int mapX, int mapY, Color col)
    {
      // Converts bitmap coordinates to window coordinates before drawing.
      mapX -= m_scroll_x;
      mapY -= m_scroll_y;

      DrawMarker(g, mapX, mapY, 1, 1, col);
      DrawMarker(g, mapX, mapY, 1, -1, col);
      DrawMarker(g, mapX, mapY, -1, 1, col);
      DrawMarker(g, mapX, mapY, -1, -1, col);
      g.DrawRectangle(col, mapX, mapY, 1, 1); // marker
    }

    // All offsets are from the upper left corner of the bitmap.

    //Converts a lat/long to a pixel on the map
    void LocationToMap(double latitude, double longitude, ref int mapX, ref int mapY)
    {
      double tmp;

      // The bitmap centre is 0,0: width 1000 and longitude 90 give 250 + 500 = 750; height 500 and
      // latitude 45 give 250 - 125 = 125. Adding 0.5 before the int cast rounds positive values to
      // nearest but truncates toward zero for negatives, and longitude is not clamped, so values
      // beyond ±180 land outside the bitmap.
      tmp = longitude * (1.0 / 360.0);
      tmp *= m_image.Width;
      mapX = m_image.Width / 2 + (int)(tmp + 0.5);

      //Stop map overflow
      if (latitude > 89.9)
        latitude = 89.9;
      if (latitude < -89.9)
        latitude = -89.9;

      tmp = latitude * (1.0 / 180.0);
      tmp *= m_image.Height;
      mapY = m_image.Height / 2 - (int)(tmp + 0.5);
    }

    //Converts a pixel on the map to a lat/long
    void MapToLocation(int mapX, int mapY, ref double latitude, ref double longitude)
    {
      double tmp;

      // Inverse of LocationToMap: width 1000 and mapX 750 give (750 - 500) / 1000 * 360 = 90;
      // Width / 2 is integer division, longitude is then wrapped into -180..180 and latitude
      // clamped to -90..90.
      tmp = mapX - m_image.Width / 2;
      tmp *= 1.0 / m_image.Width;
      longitude = tmp * 360.0;

      while (longitude < -180.0)
        longitude += 360.0;

      while (longitude > 180.0)
        longitude -= 360.0;

      tmp = m_image.Height / 2 - mapY;
      tmp *= 1.0 / m_image.Height;
      latitude = tmp * 180.0;

      if (latitude < -90.0)
        latitude = -90.0;
      if (latitude > 90.0)
        latitude = 90.0;
    }

    #region properties

    //------------------------------
    // Latitude
    //------------------------------
    public double Latitude
    {
      get { return m_latitude; }
      set
      {
        // Only redraws; it neither scrolls nor raises ValueChanged.
        if (value != m_latitude)
        {
          m_latitude = value;
          this.Invalidate();
        }
      }
    }

    //------------------------------
    // Longitude
    //------------------------------
    public double Longitude
    {
      get { return m_longitude; }
      set
      {
        if (value != m_longitude)
        {
          m_longitude = value;
          this.Invalidate();
        }
      }
    }

    //------------------------------
    // JulianDay
    //------------------------------
    public double JulianDay
    {
      get { return m_JulianDay; }
      set
      {
        // Changes under 0.0001 are ignored, and the value is only stored; the bitmap is rebuilt
        // only when DeferredUpdateDayNight later sees the difference.
        if (!(System.Math.Abs(value - m_JulianDay) < 0.0001))
        {
          m_JulianDay = value;
        }
      }
    }

    //------------------------------
    // DayNightDisplay
    //------------------------------
    public bool DayNightDisplay
    {
      get { return m_day_night_display; }
      set
      {
        if (value != m_day_night_display)
        {
          // Only passes the mode to the world map; m_image is replaced only when OnTimerMap runs.
          m_day_night_display = value;
          m_world_map.SetDayNightDisplay(m_day_night_display);
        }
      }
    }

    public void SetTimeInfo(DateTime dt, double timeZone, int daylight, bool daylightOn)
    {
      m_world_map.SetTimeInfo(dt, timeZone, daylight, daylightOn);
      // The rebuild is throttled by DeferredUpdateDayNight, which compares the JulianDay
      // property's value, not dt.
      DeferredUpdateDayNight();
    }

    public void SetNearest(double latitude, double longitude)
    {
      // A new location flashes for ten ticks, while repeating the current one flashes for only
      // two.
      m_timer_count = 9;

      if (m_nearest_latitude.Equals(latitude) && m_nearest_longitude.Equals(longitude))
        m_timer_count = 1;

      m_nearest_latitude = latitude;
      m_nearest_longitude = longitude;

      m_timer_flash.Start();
      Invalidate();
    }
    #endregion
  }
}

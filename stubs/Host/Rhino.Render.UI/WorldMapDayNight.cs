// Stand-in for the CAD host's world map with a day/night shade (the sun panel's map).
namespace Rhino.Render.UI
{
  public class WorldMapDayNight
  {
    bool m_day_night_display;
    System.DateTime m_time;
    double m_time_zone;
    int m_daylight_minutes;
    bool m_daylight_on;
    System.Drawing.Bitmap m_map;
    public void SetDayNightDisplay(bool on) { m_day_night_display = on; }
    public void SetTimeInfo(System.DateTime dt, double timeZone, int daylightMinutes, bool daylightOn) { m_time = dt; m_time_zone = timeZone; m_daylight_minutes = daylightMinutes; m_daylight_on = daylightOn; }
    /// <summary>No map artwork here: the map is a blank bitmap.</summary>
    public void MakeMapBitmap() { m_map = new System.Drawing.Bitmap(360, 180); }
    public System.Drawing.Bitmap Map() => m_map;
  }
}

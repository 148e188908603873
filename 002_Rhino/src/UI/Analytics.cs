using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace Rhino.UI
{
  /// <summary>
  /// Usage-event tracker: one instance describes the application (tracking id, name, platform,
  /// installer id, version) and Send posts one category/action/label/value event. Nothing is sent
  /// unless usage statistics are enabled and the host allows internet access.
  /// </summary>
  public class Analytics
  {
    const string SettingsUserIdKey = "Telemetry.UserId";

    public Analytics(string googleAnalyticsTrackingId, string appName, string appPlatform, string appInstallerId, string appVersion)
    {
      GoogleAnalyticsTrackingID = googleAnalyticsTrackingId;
      AppName = appName;
      AppPlatform = appPlatform;
      AppInstallerId = appInstallerId;
      AppVersion = appVersion;
    }

    public string GoogleAnalyticsTrackingID { get; }
    public string AppName { get; }
    public string AppPlatform { get; }
    public string AppInstallerId { get; }
    public string AppVersion { get; }

    /// <summary>
    /// The user's choice to share usage statistics; off until the user turns it on.
    /// </summary>
    public static bool UsageStatisticsEnabled { get; set; }

    /// <summary>
    /// Anonymous id of this user, made once and kept in the application settings.
    /// </summary>
    public static Guid UserId
    {
      get
      {
        var settings = PersistentSettings.RhinoAppSettings;
        if (settings.TryGetGuid(SettingsUserIdKey, out var id) && id != Guid.Empty)
          return id;
        id = Guid.NewGuid();
        settings.SetGuid(SettingsUserIdKey, id);
        return id;
      }
    }

    public static string UserLanguage => CultureInfo.CurrentUICulture.Name;

    public static string UserAgent => $"Rhino/{RhinoApp.Version} ({Environment.OSVersion.VersionString})";

    /// <summary>
    /// The fields of one event, in the order they are posted.
    /// </summary>
    public IDictionary<string, string> EventData(string category, string action, string label, uint value)
    {
      var data = new Dictionary<string, string>
      {
        ["v"] = "1",
        ["tid"] = GoogleAnalyticsTrackingID,
        ["cid"] = UserId.ToString(),
        ["t"] = "event",
        ["an"] = AppName,
        ["av"] = AppVersion,
        ["aiid"] = AppInstallerId,
        ["cd1"] = AppPlatform,
        ["ul"] = UserLanguage,
        ["ec"] = category,
      };
      if (action != null)
        data["ea"] = action;
      if (label != null)
        data["el"] = label;
      data["ev"] = value.ToString(CultureInfo.InvariantCulture);
      return data;
    }

    /// <summary>
    /// Posts one event; returns false when nothing was sent.
    /// </summary>
    public bool Send(string category, string action, string label, uint value)
    {
      if (!UsageStatisticsEnabled || !RhinoApp.IsInternetAccessAllowed || string.IsNullOrEmpty(category))
        return false;
      var body = string.Join("&", EventData(category, action, label, value).Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value ?? string.Empty)));
      using (var client = new WebClient())
      {
        client.Headers.Add("user-agent", UserAgent);
        try
        {
          client.UploadDataAsync(new Uri("https://logstash9.telemetry.example"), Encoding.UTF8.GetBytes(body));
        }
        catch
        {
          return false;
        }
      }
      return true;
    }
  }
}

/*
 * Collects telemetry key/value data in a process-wide singleton and posts it as one JSON object to
 * a remote endpoint at most about once every 24 hours. The constructor fills a fixed set of
 * environment values and hooks application and document events, each of which calls
 * SendOnSchedule. SendOnSchedule does nothing until the application has finished initializing. It
 * then checks a stored last-sent date, folds cached plugin-load records into the collected data
 * and calls Send. Send merges the session data with the fixed data, honors the internet and
 * usage-statistics settings, and starts the upload without waiting for it or reporting failure.
 */
using Eto;
using Newtonsoft.Json;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using static Rhino.PersistentSettings;

namespace Rhino.UI
{
  public sealed class RhinoAnalytics
  {
    readonly Analytics _analytics;
    private RhinoAnalytics()
    {
      string platform = HostUtils.RunningOnWindows ? "Windows" : HostUtils.RunningOnOSX ? "Mac" : "Linux";
      _analytics = new Analytics(
          "UA-XXXXXX-XX",
          "Rhino",
          platform,
          HostUtils.IsPreRelease ? "WIP" : "Release",
          "9.3.26326.06001");

      // Dictionary.Add throws on a repeated key, so each key here must appear only once; these
      // values are merged into every payload built by Send.
      m_persistent_data.Add("tid", _analytics.GoogleAnalyticsTrackingID);
      m_persistent_data.Add("v", "2");
      m_persistent_data.Add("app.name", _analytics.AppName);
      m_persistent_data.Add("platform", _analytics.AppPlatform);
      m_persistent_data.Add("app.buildType", _analytics.AppInstallerId);
      m_persistent_data.Add("app.version", _analytics.AppVersion);
      m_persistent_data.Add("user.id", Rhino.UI.Analytics.UserId.ToString());
      m_persistent_data.Add("user.language", Rhino.UI.Analytics.UserLanguage);

      string processFileName;
      Version versionInfo;
      HostUtils.GetCurrentProcessInfo(out processFileName, out versionInfo);

      m_persistent_data.Add("os.installType", HostUtils.OperatingSystemInstallationType);
      m_persistent_data.Add("os.productName", HostUtils.OperatingSystemProductName);
      m_persistent_data.Add("os.version", HostUtils.OperatingSystemVersion);
      m_persistent_data.Add("os.processorCount", Environment.ProcessorCount.ToString());
      m_persistent_data.Add("process.name", processFileName);
      m_persistent_data.Add("process.version", versionInfo.ToString());
      m_persistent_data.Add("process.architecture", Rhino.UI.Runtime.PlatformServiceProvider.ProcessArchitecture);
      m_persistent_data.Add("app.dotnet.runtime", HostUtils.RunningInNetCore ? "netcore" : "netfx");
      m_persistent_data.Add("app.dotnet.description", System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription);

      // Every hooked event funnels into SendOnSchedule, which is throttled, so frequent document
      // events do not cause repeated uploads.
      RhinoApp.Closing += RhinoApp_AppEvent;
      RhinoApp.Initialized += RhinoApp_Initialized;
      RhinoDoc.BeginOpenDocument += RhinoDoc_DocEvent;
      RhinoDoc.EndSaveDocument += RhinoDoc_DocEvent;
      RhinoDoc.NewDocument += RhinoDoc_DocEvent;

      // These calls only post anything when the running major version is below 9; see
      // SendLegacyEvent.
      SendLegacyEvent("app", "os:installType", HostUtils.OperatingSystemInstallationType, 1);
      SendLegacyEvent("app", "os:productName", HostUtils.OperatingSystemProductName, 1);
      SendLegacyEvent("app", "os:version", HostUtils.OperatingSystemVersion, 1);
      SendLegacyEvent("app", "os:processorCount", Environment.ProcessorCount.ToString(), 1);
      SendLegacyEvent("app", "processName", processFileName, 1);
      SendLegacyEvent("app", "processVersion", versionInfo.ToString(), 1);
    }

    private void RhinoApp_Initialized(object sender, EventArgs e)
    {
      // The flag is set before calling SendOnSchedule, so events raised before initialization
      // return without sending.
      m_app_initialized = true;
      SendOnSchedule();
    }

    private void RhinoDoc_DocEvent(object sender, object e)
    {
      SendOnSchedule();
    }

    private void RhinoApp_AppEvent(object sender, EventArgs e)
    {
      SendOnSchedule();
    }

    /// <summary>
    /// Lazy defers construction, including event hookup and the legacy events, until Instance is
    /// first read, and by default creates the object only once across threads.
    /// </summary>
    static readonly Lazy<RhinoAnalytics> _instance = new Lazy<RhinoAnalytics>(() =>
    {
      return new RhinoAnalytics();
    });

    public static RhinoAnalytics Instance
    {
      get { return _instance.Value; }
    }

    public Analytics Analytics { get { return _analytics; } }
    Dictionary<string, object> m_data = new Dictionary<string, object>();

    /// <summary>
    /// Default initial Google Analytics data for Rhino3D. This dictionary is
    /// never cleared with RhinoAnalytics.Clear();
    /// </summary>
    Dictionary<string, object> m_persistent_data = new Dictionary<string, object>();

    #region Public Methods

    bool m_app_initialized;

    /// <summary>
    /// Only session data is emptied; Send never calls this, so values added through Add or
    /// AddListValue stay in later payloads until Clear is called.
    /// </summary>
    public void Clear()
    {
      m_data.Clear();
    }

    public void SendOnSchedule()
    {
      if (!m_app_initialized) 
        return;

      DateTime last_send_date;
      // With no stored date, the last send is treated as exactly 24 hours ago, so the first
      // scheduled call goes ahead. Example: a stored time 10 hours ago gives a difference of 10,
      // which is below 24, so the method returns.
      if (!RhinoAppSettings.TryGetDate("Telemetry.LastSent", out last_send_date))
        last_send_date = DateTime.UtcNow.AddDays(-1.0);

      var diff = DateTime.UtcNow - last_send_date;
      if (diff.TotalHours < 24.0)
        return;

      // Each entry is a JSON object written by CachePluginLoad; after all entries are added to the
      // "app.plugins" list the stored log is emptied so they are not sent twice.
      var cached_plugin_log = new List<string>(RhinoAppSettings.GetStringList("Telemetry.Plugins.LoadLog", new string[0]));
      if (cached_plugin_log.Count > 0)
      {
        foreach (var logEntry in cached_plugin_log)
        {
          var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(logEntry);
          Instance.AddListValue("app.plugins", data);

        }
        RhinoAppSettings.SetStringList("Telemetry.Plugins.LoadLog", new string[0]);
      }
      Instance.Send();
      // The date is recorded even when Send returned early because of the settings checks, so the
      // next attempt waits another 24 hours.
      RhinoAppSettings.SetDate("Telemetry.LastSent", DateTime.UtcNow);
    }

    public void Send()
    {
      if (!RhinoApp.IsInternetAccessAllowed)
        return;

      // second test to see if usage statistics have been disabled
      if (!Analytics.UsageStatisticsEnabled && !HostUtils.RunningOnLinux)
        return;

      // Linux specific test to see if it's enabled
      if (HostUtils.RunningOnLinux && !string.Equals(Environment.GetEnvironmentVariable("RHINO_ANALYTICS_ENABLED"), "true", StringComparison.OrdinalIgnoreCase)) 
        return;

      // Session values are copied first and persistent values second, so a persistent key
      // overwrites a session key with the same name.
      var dataToSend = new Dictionary<string, object>();
      foreach (KeyValuePair<string, object> kvp in m_data)
      {
        dataToSend[kvp.Key] = kvp.Value;
      }

      foreach (KeyValuePair<string, object> kvp in m_persistent_data)
      {
        dataToSend[kvp.Key] = kvp.Value;
      }

      var jsonData = JsonConvert.SerializeObject(dataToSend, Formatting.Indented);


      using (var webRequest = new WebClient())
      {
        webRequest.Headers.Add("user-agent", Rhino.UI.Analytics.UserAgent);
        webRequest.Headers.Add("Content-Type", "application/json");
        webRequest.Headers.Add("Content-Encoding", "utf-8");

        var data = Encoding.UTF8.GetBytes(jsonData);
        try
        {
          // The upload is started without waiting; only exceptions thrown while starting it are
          // caught and dropped.
          webRequest.UploadDataAsync(new Uri("https://logstash9.telemetry.example"), data);
        }
        catch
        {
          // we don't care if it fails. at this point we'll drop those telemetry packets
        }
      }


    }

    public void SendLegacyEvent(string Category, string Action, string Label, uint Value)
    {
      // Nothing is sent for version 9 or later; otherwise a new Analytics instance is built on
      // each call.
      if (RhinoApp.Version.Major < 9)
      {

        Analytics m_analytics = new Analytics(
            "UA-XXXXXX-XX",
            "Rhino",
            HostUtils.RunningOnWindows ? "Windows" : "Mac",
            HostUtils.IsPreRelease ? "WIP" : "Release",
            "9.3.26326.06001");

        // Use synchronouse call to make sure event is logged
        m_analytics.Send(Category, Action, Label, Value);
      }

    }
    #endregion
    #region Data Collection
    /// <summary>
    /// Each Add overload replaces any existing value stored under the same key.
    /// </summary>
    public void Add(String key, String value)
    {
      m_data[key] = value;
    }
    public void Add(String key, Int32 value)
    {
      m_data[key] = value;
    }
    public void Add(String key, DateTime value)
    {
      m_data[key] = value;
    }

    public void AddListValue(String key, object value)
    {
      // Overwtite existing key if currently in use with a non-list
      if (!m_data.ContainsKey(key))
      {
        m_data.Add(key, new List<object>());
      }
      // The exact type check means a key already holding a non-list value keeps that value, and
      // the new value is dropped.
      if (m_data.ContainsKey(key) && (m_data[key].GetType() == typeof(List<Object>)))
      {
        // Cast to List, and add value
        (m_data[key] as List<Object>).Add(value);

      }
    }

    public void CachePluginLoad(Dictionary<string, string> data)
    {
      var json = JsonConvert.SerializeObject(data, Formatting.Indented);
      var log = new List<string>(RhinoAppSettings.GetStringList("Telemetry.Plugins.LoadLog", new string[0]));
      // Duplicates are found by comparing the serialized JSON text, so an identical dictionary
      // with its keys in the same order is stored only once.
      if(!log.Contains(json))
        log.Add(json);
      RhinoAppSettings.SetStringList("Telemetry.Plugins.LoadLog", log.ToArray());
    }

    #endregion
  }
}

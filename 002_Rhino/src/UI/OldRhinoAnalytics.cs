using System;

namespace Rhino.UI
{
  /// <summary>
  /// Utility for logging analytics events.
  /// To use, simply call OldRhinoAnalytics.Send(category, action, label)
  /// </summary>
  public static class OldRhinoAnalytics
  {
    /// <summary>
    /// Sends only while local time is strictly before cutoffDate. Each call builds a new Analytics,
    /// so nothing is shared between events.
    /// </summary>
    public static void Send(string Category, string Action, string Label, uint Value, DateTime cutoffDate)
    {
      // Uses local time, not UTC. A cutoff of DateTime.MaxValue never passes, so the event is
      // always sent.
      if (cutoffDate > DateTime.Now)
      {

        Analytics m_analytics = new Analytics(
            "UA-XXXXXX-XX",
            "Rhino",
            Rhino.Runtime.HostUtils.RunningOnWindows ? "Windows" : "Mac",
            Rhino.Runtime.HostUtils.IsPreRelease ? "WIP" : "Release",
            "9.3.26326.06001");

        // Use synchronouse call to make sure event is logged
        m_analytics.Send(Category, Action, Label, Value);
      }
    }

    /// <summary>
    /// The cutoff for google analytics is ten million events.
    /// Therefore, we need to be cognizant about how many events we are sending.
    /// Strategies to limit the number of events sent:
    /// 1. Turn off after a certain date.
    /// </summary>
    public static void Send(string Category, string Action, string Label, uint Value)
    {
      // Every overload below funnels into the five-argument form. A missing Value becomes 1, a
      // missing Label or Action becomes null, and a missing cutoff becomes DateTime.MaxValue.
      Send(Category, Action, Label, Value, DateTime.MaxValue);
    }

    public static void Send(string Category, string Action, string Label, DateTime cutoffDate)
    {
      Send(Category, Action, Label, 1, cutoffDate);
    }

    public static void Send(string Category, string Action, string Label)
    {
      Send(Category, Action, Label, 1, DateTime.MaxValue);
    }

    public static void Send(string Category, string Action, DateTime cutoffDate)
    {
      Send(Category, Action, null, 1, cutoffDate);
    }

    public static void Send(string Category, string Action)
    {
      Send(Category, Action, null, 1, DateTime.MaxValue);
    }

    public static void Send(string Category, DateTime cutoffDate)
    {
      Send(Category, null, null, 1, cutoffDate);
    }

    public static void Send(string Category)
    {
      Send(Category, null, null, 1, DateTime.MaxValue);
    }
  }
}

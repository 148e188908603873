/*
 * Sends usage events through Rhino.UI.Analytics, tagged with the host platform and whether the
 * build is pre-release. Every overload forwards to the five-argument Send, using a Value of 1, a
 * null Label or Action, and DateTime.MaxValue as the cutoff when these are omitted.
 */
using System;

using Rhino;
using Rhino.Runtime;

static public class Analytics
{
  public static void Send(string Category, string Action, string Label, uint Value, DateTime cutoffDate)
  {
    // Events are dropped once the local clock reaches cutoffDate; with DateTime.MaxValue this
    // check always passes.
    if (cutoffDate > DateTime.Now)
    {
      string hostPlatform = HostUtils.RunningOnWindows ? @"Windows" : @"Mac";
      string versionType = HostUtils.IsPreRelease ? @"WIP" : @"Release";
      string versionStr = "9.0.25217.12306";
      // A new sender is built on each call, so nothing is kept between sends.
      var analytics = new Rhino.UI.Analytics("UA-TRACKING-ID", "Rhino", hostPlatform, versionType, versionStr);
      analytics.Send(Category, Action, Label, Value);
    }
  }

  public static void Send(string Category, string Action, string Label, uint Value)
  {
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
    Send(Category, Action, null as string, 1, cutoffDate);
  }

  public static void Send(string Category, string Action)
  {
    Send(Category, Action, null as string, 1, DateTime.MaxValue);
  }

  public static void Send(string Category, DateTime cutoffDate)
  {
    Send(Category, null as string, null as string, 1, cutoffDate);
  }

  public static void Send(string Category)
  {
    Send(Category, null as string, null as string, 1, DateTime.MaxValue);
  }
}

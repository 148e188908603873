/*
 * Build constants: version numbers and strings, build time fields, release and license flags, a
 * registry root path built from the major version, and license GUIDs. Everything except
 * RegistryRoot and the GUIDs is a compile-time const. The GUIDs are static readonly because a Guid
 * cannot be const, and the last two alias entries from the list above them.
 */
using System;

#pragma warning disable CA1810 // Initialize reference type static fields inline
internal static class RhinoBuildConstants
{
#pragma warning restore CA1810 // Initialize reference type static fields inline
  public const string VERSION_STRING = "9.3.26326.06001";
  public const int MAJOR_VERSION = 9;
  public const int MINOR_VERSION = 3;
  public const string MAJOR_MINOR_VERSION_STRING = "9.3";
  public const string MAJOR_VERSION_STRING = "9";
  public const int YEAR = 2026;
  public const int MONTH = 11;
  public const int DAY_OF_MONTH = 22;
  public const int HOUR = 6;
  public const int MINUTE = 0;

  /// <summary>
  /// Compile-time constant, so branches on it are fixed when the code is compiled.
  /// </summary>
  public const bool PRE_RELEASE = (false);
  public const bool USE_COMMERCIAL_LICENSE = true;
  public static string RegistryRoot
  {
    get
    {
      // With MAJOR_VERSION 9 this yields "Software\\TelteRa\\Rhinoceros\\9.0"; the minor version
      // never appears in the key.
      return "Software\\TelteRa\\Rhinoceros\\" + MAJOR_VERSION + ".0";
    }
  }
  public const string GoogleAnalyticsRhinoTrackingID = "GA_TRACKING_ID_PLACEHOLDER";

  public readonly static Guid LICENSE_GUID_V7_COMMERCIAL = new Guid("59FF75C9-9C71-4EF8-A290-6B590F3FC63A");
  public readonly static Guid LICENSE_GUID_V8_COMMERCIAL = new Guid("868C63F5-3760-4A45-8600-5399CC57B47C");
  public readonly static Guid LICENSE_GUID_V9_COMMERCIAL = new Guid("953A29B7-895D-4389-9374-F5106F10D17D");
  public readonly static Guid LICENSE_GUID_V6_WIP = new Guid("06BB1079-5A56-47A1-AD6D-0B45183D894B");
  /// <summary>
  /// THIS and PREV point to the V9 and V8 commercial GUIDs, so code that reads these two fields
  /// gets those values.
  /// </summary>
  public readonly static Guid LICENSE_GUID_THIS_VERSION = LICENSE_GUID_V9_COMMERCIAL;
  public readonly static Guid LICENSE_GUID_PREV_VERSION = LICENSE_GUID_V8_COMMERCIAL;
}

/*
 * Holds fixed build metadata: the version string and its parts, build time fields, release and
 * licensing flags, a registry root path built from the major version, and license GUIDs for each
 * product version.
 */
using System;

internal static class RhinoBuildConstants
{
  public const string VERSION_STRING             = "9.3.26326.06001";
  public const string MAJOR_MINOR_VERSION_STRING = "9.3";
  public const string MAJOR_VERSION_STRING       = "9";
  /// <summary>
  /// Nothing derives these values from each other, so VERSION_STRING, the two shorter strings,
  /// MAJOR_VERSION and MINOR_VERSION must all be edited together.
  /// </summary>
  public const int    MAJOR_VERSION              = 9;
  public const int    MINOR_VERSION              = 3;
  public const int    YEAR                       = 2026;
  public const int    MONTH                      = 11;
  public const int    DAY_OF_MONTH               = 22;
  public const int    HOUR                       = 6;
  public const int    MINUTE                     = 0;
  public const bool   PRE_RELEASE                = false;
  public const bool   USE_COMMERCIAL_LICENSE     = true;
  public const string GoogleAnalyticsRhinoTrackingID = "UA-000000-00";

  /// <summary>
  /// With MAJOR_VERSION 9, this yields "Software\TelteRa\Rhinoceros\9.0".
  /// </summary>
  public static string RegistryRoot => string.Format("Software\\TelteRa\\Rhinoceros\\{0}.0", MAJOR_VERSION);

  public static readonly Guid LICENSE_GUID_V7_COMMERCIAL = new Guid("59FF75C9-9C71-4EF8-A290-6B590F3FC63A");
  public static readonly Guid LICENSE_GUID_V8_COMMERCIAL = new Guid("868C63F5-3760-4A45-8600-5399CC57B47C");
  public static readonly Guid LICENSE_GUID_V9_COMMERCIAL = new Guid("953A29B7-895D-4389-9374-F5106F10D17D");
  public static readonly Guid LICENSE_GUID_V6_WIP        = new Guid("06BB1079-5A56-47A1-AD6D-0B45183D894B");
  /// <summary>
  /// These two alias fixed fields and do not follow MAJOR_VERSION, so they must be repointed by
  /// hand when it changes.
  /// </summary>
  public static readonly Guid LICENSE_GUID_THIS_VERSION  = LICENSE_GUID_V9_COMMERCIAL;
  public static readonly Guid LICENSE_GUID_PREV_VERSION  = LICENSE_GUID_V8_COMMERCIAL;
}

using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiIo;

interface IRuiSimpleObject
{
  /// <summary>
  /// Id of this object
  /// </summary>
  Guid Id { get; set; }

  /// <summary>
  /// Platform where this object will appear
  /// </summary>
  RuiSupportedPlatform SupportedPlatforms { get; set; }

  /// <summary>
  /// Dictionary of key/value pairs (especially used for Toolbars)
  /// </summary>
  Dictionary<string, object> UserAttributes { get; }
}

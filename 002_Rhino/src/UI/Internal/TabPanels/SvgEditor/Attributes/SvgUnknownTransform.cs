using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// A transform with no parser, kept as its key and raw text.
/// </summary>
internal struct SvgUnknownTransform : ISvgTransform
{
  public string Key { get; set; }
  public string Value { get; set; }

  public SvgUnknownTransform(string key, string value)
  {
    Key = key;
    Value = value;
  }

  /// <summary>
  /// Writes back the key and the raw text exactly as they were read.
  /// </summary>
  public string ToSvgString() => FormattableString.Invariant($"{Key}({Value})");
}

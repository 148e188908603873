using System.Collections.Concurrent;
using System.Runtime.Caching;
using Eto.Drawing;
using Rhino.UI.Controls;

namespace Rhino.UI.CodeEditor;

public enum WhichEditor
{
  GhPython,
  RhinoPython
}

/// <summary>
/// Script editor display and indentation settings, copied by value as a struct.
/// </summary>
public struct EditorConfig
{
  /// <summary>
  /// False inserts the tab character and leaves display to <see cref="IndentWidthInChars"/>; true inserts spaces instead.
  /// </summary>
  public bool ReplaceTabsWithSpaces;
  /// <summary>
  /// Columns per indent level, used for spaces and for tab display alike.
  /// </summary>
  public int IndentWidthInChars;
  public bool ShowWhitespace;
  public bool ShowIndentationGuides;
  public Font Font;
}

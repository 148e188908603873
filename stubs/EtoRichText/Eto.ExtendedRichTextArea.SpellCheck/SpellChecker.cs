// Stand-in for Eto.ExtendedRichTextArea's spell checker (not served by NuGet): no spelling engine here,
// so IsSupported is false and the settings are only kept.
using System;

namespace Eto.ExtendedRichTextArea.SpellCheck
{
  [Flags]
  public enum TextCheckTypes
  {
    None = 0,
    Word = 1,
  }

  public class SpellChecker : IDisposable
  {
    public static bool IsSupported => false;

    public TextCheckTypes CheckTypes { get; set; }

    public bool CheckUppercaseWords { get; set; }

    public void Dispose()
    {
    }
  }
}

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// The Python 3 language the scripting platform creates: startup runs from the constructor.
  /// Its runtime is deployed in the folder "python3.13.13" under the platform's directory.
  /// </summary>
  public sealed class CPython3 : CPython<CPython3Code>
  {
    public CPython3() : base("python", "rhinocode") { }

    protected override string CreateRuntimeId(int major, int minor, int patch) => $"python{major}.{minor}.{patch}";
  }

  /// <summary>
  /// A Python 3 script, created by <see cref="CPython3"/>.
  /// </summary>
  public sealed class CPython3Code : CPythonCode
  {
    public CPython3Code(ILanguage lang, string text, bool readOnly) : base(lang, text, readOnly) { }
  }
}

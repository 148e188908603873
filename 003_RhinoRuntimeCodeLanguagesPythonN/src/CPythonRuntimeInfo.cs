/*
 * Runtime info for the CPython runtime that adds a Patch number beside the base fields. Patch is
 * serialized as "patch" and appears after a slash in the text form.
 */
using System.Text;
using Rhino.Runtime.Code.Serialization;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public sealed class CPythonRuntimeInfo : RuntimeInfo
  {
    /// <summary>
    /// A separate number from CPythonRuntime.PythonPatchVersion; ToString prints both values.
    /// </summary>
    public int Patch { get; private set; }

    /// <summary>
    /// Used for deserialization. Patch stays 0 until Read assigns it.
    /// </summary>
    [DataConstructor]
    public CPythonRuntimeInfo() { }

    public CPythonRuntimeInfo(int patch)
    {
      Patch = patch;
    }

    public override string ToString()
    {
      // With Python 3.9.10 and Patch 4, this builds "CPython 3.9.10/4 (" followed by the
      // architecture value name and ")".
      var sb = new StringBuilder();
      sb.Append("CPython ");
      sb.Append(CPythonRuntime.PythonMajorVersion);
      sb.Append('.');
      sb.Append(CPythonRuntime.PythonMinorVersion);
      sb.Append('.');
      sb.Append(CPythonRuntime.PythonPatchVersion);
      sb.Append('/');
      sb.Append(Patch);
      sb.Append(" (");
      sb.Append(Architecture.GetValueName());
      sb.Append(')');

      return sb.ToString();
    }

    public override void Read(IReader reader)
    {
      base.Read(reader);
      Patch = reader.ReadInt32("patch");
    }

    public override void Write(IWriter writer)
    {
      base.Write(writer);
      writer.WriteInt32("patch", Patch);
    }
  }
}

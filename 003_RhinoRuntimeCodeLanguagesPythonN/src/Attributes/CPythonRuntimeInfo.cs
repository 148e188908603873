using System;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
  /// <summary>
  /// Mark a class & module with the CPython runtime patch major.minor.patch version.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
  public sealed class CPythonRuntimeInfo : Attribute
  {
    /// <summary>
    /// The patch number is the last number out of major.minor.patch.
    /// </summary>
    public int PatchNumber { get; }

    /// <summary>
    /// Set the CPython runtime version.
    /// </summary>
    /// <param name="patch">
    /// The patch number is the last number out of major.minor.patch.
    /// </param>
    public CPythonRuntimeInfo(int patch)
    {
      // Only the last number of major.minor.patch is kept here.
      PatchNumber = patch;
    }

    /// <summary>
    /// Get the string representation of this attribute.
    /// </summary>
    /// <returns>Returns the patch number as a string.</returns>
    public override string ToString()
    {
      // Returns only the patch number, without major or minor.
      return PatchNumber.ToString();
    }
  }
}

using Rhino.Runtime.Code.Environments;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Python language service tied to one CPython runtime by its Id.
  /// </summary>
  public interface ICPython : ILanguage
  {
    /// <summary>
    /// The <see cref="CPythonRuntime.Id"/> for the cpython runtime this system should be using.
    /// </summary>
    string RuntimeId { get; }
  }
}

/*
 * Enumerates three kinds of pip argument: requirement, link and path.
 */
namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public enum CPythonPipArgumentKind
  {
    Requirement,
    Link,
    Path
  }
}

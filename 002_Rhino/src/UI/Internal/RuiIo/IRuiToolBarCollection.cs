using System.Collections;

namespace Rhino.UI.Internal.RuiIo;

interface IRuiToolBarCollection : IRuiSimpleObject, IEnumerable
{
  /// <summary>
  /// The file that contains this object
  /// </summary>
  RuiFile File { get; }

  /// <summary>
  /// Name and tooltip of this object
  /// </summary>
  RuiText Text { get; }
}

/*
 * Value-type record holding only a string Id; equality and hashing come from that Id through
 * record struct semantics.
 */
using System.Diagnostics;

namespace SvgLib.Definitions;
internal record struct SvgDefinition
{
  #region members

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string _Id;
  #endregion
  #region properties

  public string Id { readonly get => _Id; set => _Id = value; }
  #endregion
  #region constructors

  public SvgDefinition(string Id)
      => _Id = Id;
  #endregion
}

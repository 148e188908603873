using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  /// <summary>
  /// Provides a strongly typed token, upon which record equality can be checked
  /// </summary>
  /// <typeparam name="T">Token to be checked for record equality</typeparam>
  interface IToolbarEquatable<T> : IEquatable<T>
  {
    /// <summary>
    /// Performs deep comparison of the items within any object derived from
    /// <see cref="RuiBase"/>
    /// </summary>
    /// <param name="t">Token to be compared for record equality</param>
    /// <param name="equality">
    /// Desired depth of which to resolve record equality
    /// </param>
    /// <returns>record equality</returns>
    bool Equals(
      T t,
      ToolbarEquality equality
    );
  };
}

using System;

namespace Rhino.UI.Internal.TabPanels.IO;

interface IOption<T> : IMaybe<T>
{
  /// <summary>
  /// Applies the function inside Some or forwards the None through the chain
  /// </summary>
  Option<U> Map<U>(Func<T, U> map);
}

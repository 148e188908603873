/*
 * Value holder that unwraps directly or falls back to a plain, function or lazy default.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO;

interface IMaybe<T>
{
  T UnwrapOr(T defaultValue);
  T UnwrapOr(Func<T> defaultValue);
  T UnwrapOr(Lazy<T> defaultValue);

  T Unwrap();
}

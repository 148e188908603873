/*
 * Internal options page that exposes a display mode Id.
 */
using Rhino.UI.Controls;
using System;

namespace Rhino.UI.Internal.OptionsPages
{
  interface IInternalOptionsPage
  {
    Guid DisplayModeId { get; }
  }
}

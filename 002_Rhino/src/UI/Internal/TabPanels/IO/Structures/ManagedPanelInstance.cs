/*
 * Wraps a ManagedPanelDefinition as a panel instance. Two instances are equal when their
 * definitions are, and Dispose has nothing to release.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  internal sealed class ManagedPanelInstance
    : IEquatable<ManagedPanelInstance>
      , INewPanelInstance
      , IDisposable
  {
    public ManagedPanelDefinition Definition { get; }

    public ManagedPanelInstance(ManagedPanelDefinition definition)
    {
      this.Definition = definition;
    }

    public override String ToString()
    {
      return Localization.LocalizeString("PanelInstance", 2197);
    }

    public Boolean Equals(ManagedPanelInstance item)
    {
      if (ReferenceEquals(objA: this, objB: item))
      {
        return true;
      }

      if (!this.Definition.Equals(item?.Definition))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Every instance returns the same hash, which stays consistent with Equals whatever the
    /// definitions are.
    /// </summary>
    public override Int32 GetHashCode()
    {
      return -1;
    }

    public void Dispose()
    {
      //  There is nothing to dispose here
    }
  }
}

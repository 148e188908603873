/*
 * Wraps one unmanaged panel definition as a panel instance, and two instances are equal when their
 * definitions are.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  internal sealed class UnManagedPanelInstance : IEquatable<UnManagedPanelInstance>, INewPanelInstance
  {
    public UnManagedPanelDefinition Definition { get; }

    public UnManagedPanelInstance(UnManagedPanelDefinition definition)
    {
      Definition = definition;
    }

    public bool Equals(UnManagedPanelInstance item)
    {
      if (ReferenceEquals(this, item))
        return true;
      if (!Definition.Equals(item?.Definition))
        return false;
      return true;
    }

    public override bool Equals(object other)
    {
      return other is UnManagedPanelInstance i && Equals(i);
    }

    public override int GetHashCode()
    {
      // This is not great but we really don't store unmanaged panels to put them in collections.
      return -1;
    }

    public override string ToString()
    {
      return Localization.LocalizeString("PanelInstance", 2214);
    }

    /// <summary>
    /// The instance holds no resources of its own, so disposing it does nothing.
    /// </summary>
    public void Dispose()
    { }
  }
}

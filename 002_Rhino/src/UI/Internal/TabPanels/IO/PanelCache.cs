/*
 * Holds panel definitions keyed by their factory Guid, and panel instances keyed either by a
 * document serial number plus a container Guid or by a container Guid alone. The try-style lookups
 * report false for a missing key and for a key stored with a null value. Each factory Guid can
 * hold only one definition. A shared GlobalInstance exists, and ordinary construction is also
 * allowed.
 */
using System;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO
{
    internal class PanelCache
    {
        #region Internal Record Classes

        /// <summary>
        /// Both instance key kinds share this interface so one dictionary can hold them. Record
        /// structs compare by type and value, so a PerDocKey and a PerSystemKey with the same
        /// container Guid stay distinct keys.
        /// </summary>
        private interface IPanelKey
        {
            Guid ContainerId { get; }
        }
        private record struct FactoryId(Guid Id);
        private record struct PerDocKey(uint DocSerialNumber, Guid ContainerId) : IPanelKey;
        private record struct PerSystemKey(Guid ContainerId) : IPanelKey;

        #endregion

        private Dictionary<IPanelKey, INewPanelInstance> Instances { get; } = new();
        private Dictionary<FactoryId, INewPanelDefinition> InternalPanels { get; } = new();

        public static PanelCache GlobalInstance { get; } = new();
      
        public PanelCache()
        {
        }

        public bool TryGetPanelDefinition(Guid factoryId, out INewPanelDefinition item)
        {
            // A key that is present but maps to null still yields false and a null item.
            return InternalPanels.TryGetValue(new FactoryId(factoryId), out item) && item is not null;
        }

        public bool TryAddPanelDefinition(INewPanelDefinition definition)
        {
            if (definition is null) return false;
            // Guid.Empty is refused so it can never become a key.
            if (definition.FactoryId == Guid.Empty) return false;

            var key = new FactoryId(definition.FactoryId);
            // A second definition for an existing factory Guid is rejected rather than replacing
            // the first one.
            if (InternalPanels.ContainsKey(key)) return false;

            InternalPanels.Add(key, definition);
            return true;
        }

        public bool TryGetInstance(uint docSerialNumber, Guid containerId, out INewPanelInstance instance)
        {
            if (Instances.TryGetValue(new PerDocKey(docSerialNumber, containerId), out instance)
                && instance is not null)
            {
                return true;
            }

            return false;
        }

        public bool TryGetInstance(Guid containerId, out INewPanelInstance instance)
        {
            if (Instances.TryGetValue(new PerSystemKey(containerId), out instance)
                && instance is not null)
            {
                return true;
            }

            return false;
        }

        public bool TryGetNewOrExistingInstance(INewPanelDefinition definition, out INewPanelInstance instance)
        {
            instance = null;
            return instance is not null;
        }
    }
}

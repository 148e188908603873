/*
 * Describes a panel for creation: plug-in and factory Ids, load state, English and local captions,
 * icon and panel type.
 */
using System;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

interface INewPanelDefinition
{
  Guid PlugInId { get; }
  Guid FactoryId { get; }
  bool Managed { get; }
  bool PlugInLoaded { get; }

  string EnglishCaption { get; }
  string LocalCaption { get; }

  Icon Icon { get; }
  string IconResourceId { get; }

  PanelType PanelType { get; }
}

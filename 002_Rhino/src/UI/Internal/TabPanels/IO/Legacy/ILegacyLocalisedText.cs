/*
 * Legacy item that carries a localised name as LegacyLocaleText.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

interface ILegacyLocalisedText
{
  LegacyLocaleText Name { get; set; }
}

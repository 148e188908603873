/*
 * Dock locations stored as fixed uint codes that run consecutively from Top to BottomFlipped.
 */
namespace Rhino.UI.Internal.TabPanels;

enum ControlBarDockLocation : uint
{
  Top = 0xE81B,
  Left = 0xE81C,
  Right = 0xE81D,
  Bottom = 0xE81E,
  Floating = 0xE81F,
  BottomFlipped = 0xE820,
}

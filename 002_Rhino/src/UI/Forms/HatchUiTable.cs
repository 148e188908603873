namespace Rhino.UI.Forms
{
  // Moved here from SectionStyleDialog.cs (which stays out of the build) because the live
  // SectionStyleCommandDialog uses it too.
  class HatchUiTable : Eto.Forms.Panel
  {

  }
}

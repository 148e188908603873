/*
 * Eight enumerated values, Tiny through UpdateAll, numbered zero to seven.
 */
namespace Rhino.UI.Controls.NewContentControl
{
  internal enum ThumbnailCommandType
  {
    Tiny,
    Small,
    Medium,
    Large,
    Label,
    Unit,
    AutoUpdate,
    UpdateAll,
  }
}

// Stand-in for the CAD host's text run kinds.
namespace Rhino.Geometry
{
  public enum TextRunType
  {
    None = 0, Text = 1, Normal = 1, NewLine = 2, Return = 2, Paragraph = 3, Tab = 4, Field = 5, ParagraphStart = 6,
    WrappingNewLine = 7, NonwrappingNewLine = 8, EndOfParagraph = 9, ListBegin = 10, ListBeginning = 10, ListEnd = 11,
    ListEnding = 11, ListItemBegin = 12, ListItemBeginning = 12, ListItemEnd = 13, ListItemEnding = 13, Unknown = 99
  }
}

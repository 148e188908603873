namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Command ids of the query a native toolbar hook asks for (CRhToolbarHooks.IntHook and GuidHook); the host's native core passes the number.
  /// </summary>
  internal enum ToolBarCommandIdType
  {
    FilesCount = 0,
    FileSource = 1,
    FileAlias = 2,
    UnlinkFile = 3,
    IsFileLinked = 4,
    UpdateRuiFile = 5,
    WriteRuiFile = 6,
    GetFileMacroCount = 7,
    FileIconImageCount = 8,
    FileToolBarGroupName = 9,
    FileMacroName = 10,
    FileMacroHelpText = 11,
    FileMacroTooltip = 12,
    FileMacroMenuText = 13,
    FileMacroButtonText = 14,
    RunFileMacroScript = 15,
    FileMacroScript = 16,
    ShowToolBarGroup = 17,
    IsToolBarGroupVisible = 18,
    IsToolBarGroupDocked = 19,
    IsToolBarGroupFloating = 20,
    ToolBarGroupVisibleToolBarCount = 21,
    FileToolBarCount = 22,
    FileToolBarName = 23,
    IsToolBarShown = 24,
    ShowNamedToolBar = 25,
    ShowFileToolBar = 26,
    IdFromIndex = 27,
    FileId = 28,
    LinkToFile = 29,
    LinkDroppedFile = 30,
    FileMacroId = 31,
    FileMacroBitmapId = 32,
    FileIconImageId = 33,
    FileToolBarGroupId = 34,
    FileToolBarIdFromIndex = 35,
    FileToolBarId = 36,
    FileToolBarIdByToolBarIndex = 37
  }
}

/*
 * Backs the overview grid of RUI files. It copies the cached file list into an observable
 * collection once, when the model is built, so later changes to the cache do not appear in
 * RuiFiles. The view gets a filter and a factory that wraps each file in a RuiSquare.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;
using System;
using System.Collections.ObjectModel;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

internal sealed class OverviewViewModel(UIInstance instance) : SimpleViewModel
{
    public ObservableCollection<RuiFile> RuiFiles { get; } = new ObservableCollection<RuiFile>(instance.State.Cache.Files);

    private UIInstance Instance { get; } = instance;

    /// <summary>
    /// A file matches when the search text occurs in its lower-cased name, path or id. searchText
    /// itself is not lowered here, so it must arrive in lower case. Data that is not a RuiFile
    /// never matches.
    /// </summary>
    public bool FilterRui(object data, string searchText)
    {
        if (data is not RuiFile ruiFile)
        {
            return false;
        }

        var ruiFileName = ruiFile.Name.GetText().ToLowerInvariant();
        var ruiFilePath = ruiFile.FilePath.ToLowerInvariant();
        var ruiFileId = ruiFile.Id.ToString().ToLowerInvariant();

        if (ruiFileName.Contains(searchText))
        {
            return true;
        }

        if (ruiFilePath.Contains(searchText))
        {
            return true;
        }

        if (ruiFileId.Contains(searchText))
        {
            return true;
        }

        return false;
    }

    public Func<object, Control> ControlConstructor => CreateRuiAlbumCover;

    public Func<object, string, bool> Filter => FilterRui;

    public Control CreateRuiAlbumCover(object data) => new RuiSquare()
    {
        DataContext = data
    };
}

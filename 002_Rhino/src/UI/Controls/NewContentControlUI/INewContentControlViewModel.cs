using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using Rhino.Render;
using Rhino.UI.Controls.ThumbnailUI;

namespace Rhino.UI.Controls.NewContentControlUI
{
  /// <summary>
  /// What the new-content control's view and its drop-down list ask of their view model: the
  /// drop-down's contents, thumb sizes and display settings, and its previews.
  /// </summary>
  interface INewContentControlViewModel
  {
    event PropertyChangedEventHandler DropDownChanged;
    ObservableCollection<InternalThumbData> DropDownCollection { get; }
    InternalThumbData DropDownPreviewInternalThumbData { get; }
    int DropDownThumbWidth { get; }
    int DropDownThumbHeigth { get; }
    Rhino.Render.DataSources.Modes Mode { get; }
    Rhino.Render.DataSources.Sizes Size { get; }
    bool ShowLabels { get; }
    bool ShowUnits { get; }
    void DisplayDropDownContents();
    void GetDropDownPreviewSettings();
    void CreateDropDownPreviewImage(InternalThumbData thumb_data);
    void ResetDropDownPreviewRequest(InternalThumbData thumb_data);
    void SaveMetaData(PreviewAppearance pa);
    Bitmap GenerateQuickContentPreview(RenderContent c, bool bSuppressLocalMapping, PreviewAppearance pa, SceneServerDataUsage usage, int reason, ref uint rValue, int width = 0, int heigth = 0);
  }
}

/*
 * Builds the Properties pages for annotation objects in two parallel families, an older one and a
 * V9 one. Each has a generic base that creates its panel lazily on the first PageControl read. On
 * UpdatePage the base builds a view model from the selected objects of type T and makes it the
 * panel's data context. On macOS the view model is cached in the document's RuntimeData under the
 * page's runtime type, and it is reused when the event serial number matches or when the newly
 * built model covers the same objects. Concrete subclasses supply only the panel, the view model,
 * the titles, the icon and the page type. RunScript always builds a fresh view model and passes
 * the work to its OnRunScript.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  #region # -- V6 Annotation object select page

  /// <summary>
  /// Generic base for the older annotation pages. TAnnotationObjectType decides which selected
  /// objects the page collects and hands to the view model.
  /// </summary>
  internal abstract class V6AnnotationObjectPropertiesPage<TAnnotationObjectType> : ObjectPropertiesPage
    where TAnnotationObjectType : RhinoObject
  {
    #region method

    protected abstract AnnotationPanel NewAnnotationPanel();

    protected abstract AnnotationViewModel NewAnnotationViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, TAnnotationObjectType[] selectedObjects);

    /// <summary>
    /// Turns a short id into a runtime resource id of the form "Rhino.UI.Resources.&lt;id&gt;.ico".
    /// </summary>
    protected string MakeEmbeddedResourceString(string resourceId) => Assets.Rhino.RuntimeResourceId($"Rhino.UI.Resources.{resourceId}.ico");

    /// <summary>
    /// The icon is looked up from the subclass's PageIconEmbeddedResourceString at the requested
    /// pixel size.
    /// </summary>
    protected Icon LoadIcon(string resourceName, Size sizeInPixels) => Assets.Rhino.SystemDrawing.Icons.TryGet(PageIconEmbeddedResourceString, sizeInPixels);

    public sealed override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      // UpdatePage does nothing until PageControl has created the panel.
      if (AnnotationPanel == null)
        return;

      // This records which document the panel is showing, so RhinoDoc_CloseDocument can clear the
      // panel only when that document closes.
      m_update_page_doc_sn = e.DocRuntimeSerialNumber;

      var objs = e.GetObjects<TAnnotationObjectType>();
      // When no objects of type T are selected, this version returns early and the panel keeps its
      // previous data context.
      if ((objs == null) || (objs.Length == 0))
        return;

      try
      {
        // On Windows a new view model is built on every update. On a host that is neither Windows
        // nor macOS, m1 stays null and the panel's data context is cleared.
        AnnotationViewModel m1 = HostUtils.RunningOnWindows ? NewAnnotationViewModel(e.EventRuntimeSerialNumber, e.Document, objs) : null;

        //when the version of Rhino is on Mac, use a workaround to avoid heavy load on creating AnnotationViewModel
        if (HostUtils.RunningOnOSX)
        {
          // The key is the concrete page type, so each page class gets its own cache slot in each
          // document.
          var key = GetType();
          var m2 = e.Document.RuntimeData.TryGetValue<AnnotationViewModel>(key);
          // If the cached model was built for this same event, it is reused and no new model is
          // constructed.
          if (m2 != null && m2.ArgsRuntimeSerialNumber == e.EventRuntimeSerialNumber)
              m1 = m2;
          else
          {
            m1 = NewAnnotationViewModel(e.EventRuntimeSerialNumber, e.Document, objs);
            // If the new model wraps the same objects as the cached one, compared by serial number
            // and in the same order, the cached model is kept and the new one is dropped, so the
            // panel's binding does not change.
            if (ModelObjectsAreSame(m1, m2))
              m1 = m2;
          }
          // Whichever model was chosen, including null when nothing was cached, replaces the cache
          // entry.
          e.Document.RuntimeData[key] = m1;
        }
        AnnotationPanel.SetDataContext(m1);
      }
      catch (InvalidDimensionStyleIdException ex)
      {
        RhinoApp.WriteLine(ex.Message);
        RhinoApp.WriteLine("Because the document is corrupted, anything you do at this point will most likely generate an error.  You can try to fix the document by running the \"FixAnnotationsThatHaveInvalidStyle\" command.");
      }
    }

    /// <summary>
    /// Both null counts as the same. Otherwise the arrays must have equal length and equal
    /// RuntimeSerialNumber at each index, so [5,7] against [7,5] returns false.
    /// </summary>
    bool ModelObjectsAreSame(AnnotationViewModel m1, AnnotationViewModel m2)
    {
        if (m1 == null && m2 == null)
            return true;

        if (m1 == null || m2 == null)
            return false;

        if (m1.AnnotationObjectBases.Length != m2.AnnotationObjectBases.Length)
            return false;

        for (var i = 0; i < m2.AnnotationObjectBases.Length; i++)
            if (m1.AnnotationObjectBases[i].RuntimeSerialNumber != m2.AnnotationObjectBases[i].RuntimeSerialNumber)
                return false;
        
        return true;
    }

    public sealed override object PageControl
    {
      get
      {
        // The first read on Windows subscribes to CloseDocument before the panel is assigned on
        // the next line. Because later reads find a panel, the subscription happens once per page
        // instance.
        if ((AnnotationPanel == null) && HostUtils.RunningOnWindows)
          RhinoDoc.CloseDocument += RhinoDoc_CloseDocument;
        return AnnotationPanel ?? (AnnotationPanel = NewAnnotationPanel());
      }
    }

    /// <summary>
    /// Only the document last recorded by UpdatePage clears the panel. Closing any other document
    /// leaves it alone.
    /// </summary>
    private void RhinoDoc_CloseDocument(object sender, DocumentEventArgs e) { if (e.DocumentSerialNumber == m_update_page_doc_sn) AnnotationPanel?.SetDataContext(null); }

    public sealed override Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      // A null Objects collection, or one with no objects of type T, becomes an empty array and
      // returns Result.Nothing. The macOS cache is not used here.
      var objs = e.Objects?.OfType<TAnnotationObjectType>().ToArray() ?? new TAnnotationObjectType[0];
      if (objs.Length < 1)
        return Result.Nothing;
      return NewAnnotationViewModel(e.EventRuntimeSerialNumber, e.Document, objs).OnRunScript(e.Document, objs);
    }

    #endregion

    #region Properties

    public override ObjectType SupportedTypes => ObjectType.Annotation;
    /// <summary>
    /// Shows the page when the selection has an object of type T. The macOS flag is passed through
    /// to the base check.
    /// </summary>
    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e) { return base.AnySelectedObject<TAnnotationObjectType>(HostUtils.RunningOnOSX); }

    protected AnnotationPanel AnnotationPanel { get; private set; }
    /// <summary>
    /// Reads the model back from the panel. It is null before the panel exists or when the data
    /// context is not an AnnotationViewModel.
    /// </summary>
    protected AnnotationViewModel AnnotationViewModel => AnnotationPanel?.DataContext as AnnotationViewModel;

    /// <summary>
    /// Runtime serial number of the document from the last UpdatePage that ran with a panel. It is
    /// compared in RhinoDoc_CloseDocument.
    /// </summary>
    private uint m_update_page_doc_sn;

    #endregion
  }

  /// <summary>
  /// Adds nothing except fixing PageType to Dimension for its subclasses.
  /// </summary>
  internal abstract class V6DimensionPropertiesPage<TAnnotationObjectType> : V6AnnotationObjectPropertiesPage<TAnnotationObjectType>
    where TAnnotationObjectType : RhinoObject
  {
    #region method

    #endregion

    #region Properties

    public override PropertyPageType PageType => PropertyPageType.Dimension;

    #endregion
  }

  internal class LeaderPropertiesPage : V6AnnotationObjectPropertiesPage<LeaderObject>
  {
    #region method

    /// <summary>
    /// The assembly is passed to the localization lookup for the page title.
    /// </summary>
    readonly System.Reflection.Assembly m_asm = typeof(LeaderPropertiesPage).Assembly;

    protected override AnnotationPanel NewAnnotationPanel() => new RLeaderPanel(focusOnShow: false, inPanel: true);

    /// <summary>
    /// Each call builds a new leader view model over the given selection, bound to the Properties
    /// context.
    /// </summary>
    protected override AnnotationViewModel NewAnnotationViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, LeaderObject[] selectedObjects) => new RLeaderViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);

    #endregion

    #region Properties

    public override string EnglishPageTitle => "Leader";
    /// <summary>
    /// The localized title is looked up from this assembly by its English text and numeric id.
    /// </summary>
    public override string LocalPageTitle => Localization.LocalizeString("Leader", m_asm, 254);
    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_LeaderSvg;
    /// <summary>
    /// The name "prop_leader" is passed, but LoadIcon takes the image from
    /// PageIconEmbeddedResourceString.
    /// </summary>
    public override Icon PageIcon(Size sizeInPixels) => LoadIcon("prop_leader", sizeInPixels);
    public override PropertyPageType PageType => PropertyPageType.Leader;

    #endregion
  }

  internal class V6TextPropertiesPage : V6AnnotationObjectPropertiesPage<TextObject>
  {
    #region method

    readonly System.Reflection.Assembly m_asm = typeof(V6TextPropertiesPage).Assembly;

    /// <summary>
    /// The text panel is created without taking focus when shown and flagged as hosted in a panel.
    /// </summary>
    protected override AnnotationPanel NewAnnotationPanel() => new RTextPanel(focusOnShow: false, inPanel: true, runningTextObject: false);

    /// <summary>
    /// Each call builds a new text view model over the given selection, bound to the Properties
    /// context.
    /// </summary>
    protected override AnnotationViewModel NewAnnotationViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, TextObject[] selectedObjects) => new RTextViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);

    #endregion

    #region Properties

    public override string EnglishPageTitle => "Text";
    public override string LocalPageTitle => Localization.LocalizeString("Text", m_asm, 255);
    public override string PageIconEmbeddedResourceString => ResourceIds.PropTextSvg;
    public override Icon PageIcon(Size sizeInPixels) => LoadIcon("prop_text", sizeInPixels);
    public override PropertyPageType PageType => PropertyPageType.Text;

    #endregion
  }

  #endregion

  #region # -- V9 Annotation object select pages

  /// <summary>
  /// Base class for all Annotation object property pages.
  /// </summary>
  internal abstract class V9AnnotationObjectPropertiesPage<TAnnotationObjectType> : ObjectPropertiesPage
    where TAnnotationObjectType : RhinoObject
  {
    #region method

    /// <summary>
    /// Creates a new instance of the Annotation V9 Panel
    /// </summary>
    protected abstract AnnotationV9Panel NewAnnotationV9Panel();

    /// <summary>
    /// Create new ViewModel
    /// </summary>
    protected abstract AnnotationV9ViewModel NewAnnotationV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, TAnnotationObjectType[] selectedObjects);

    protected string MakeEmbeddedResourceString(string resourceId) => Assets.Rhino.RuntimeResourceId($"Rhino.UI.Resources.{resourceId}.ico");

    /// <summary>
    /// Same lookup as the older base. The image comes from PageIconEmbeddedResourceString at the
    /// requested size.
    /// </summary>
    protected Icon LoadIcon(string resourceName, Size sizeInPixels) => Assets.Rhino.SystemDrawing.Icons.TryGet(PageIconEmbeddedResourceString, sizeInPixels);

    /// <summary>
    /// Update this page when the selected objects change.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    public sealed override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      // Nothing happens until PageControl has created the V9 panel.
      if (AnnotationV9Panel == null)
        return;

      m_update_page_doc_sn = e.DocRuntimeSerialNumber;

      var objs = e.GetObjects<TAnnotationObjectType>();
      // Unlike the older base, an empty selection clears the panel's data context before
      // returning, so no stale objects stay on screen.
      if ((objs == null) || (objs.Length == 0))
      {
        AnnotationV9Panel.SetDataContext(null);
        return;
      }

      try
      {
        // On Windows a new model is built every time. On any host other than Windows or macOS, the
        // model stays null.
        AnnotationV9ViewModel model = HostUtils.RunningOnWindows ? NewAnnotationV9ViewModel(e.EventRuntimeSerialNumber, e.Document, objs) : null;

        //when the version of Rhino is on Mac, use a workaround to avoid heavy load on creating AnnotationViewModel
        if (HostUtils.RunningOnOSX)
        {
          // The key is the page's runtime type, so each V9 page class has its own slot in the
          // document's RuntimeData.
          var key = GetType();
          var m2 = e.Document.RuntimeData.TryGetValue<AnnotationV9ViewModel>(key);
          // The cached model is reused when it was built for this same event serial number.
          if (m2 != null && m2.ArgsRuntimeSerialNumber == e.EventRuntimeSerialNumber)
            model = m2;
          else
          {
            model = NewAnnotationV9ViewModel(e.EventRuntimeSerialNumber, e.Document, objs);
            // A freshly built model that wraps the same objects, in the same order, as the cached
            // one is dropped in favour of the cached one.
            if (ModelObjectsAreSame(model, m2))
              model = m2;
          }
          // The chosen model, including null, is written back into the document cache.
          e.Document.RuntimeData[key] = model;
        }
        AnnotationV9Panel.SetDataContext(model);
      }
      catch (InvalidDimensionStyleIdException ex)
      {
        RhinoApp.WriteLine(ex.Message);
        RhinoApp.WriteLine("Because the document is corrupted, anything you do at this point will most likely generate an error.  You can try to fix the document by running the \"FixAnnotationsThatHaveInvalidStyle\" command.");
      }
    }

    /// <summary>
    /// Order-sensitive comparison of the wrapped objects by RuntimeSerialNumber. Two null models
    /// count as the same, and one null model does not.
    /// </summary>
    bool ModelObjectsAreSame(AnnotationV9ViewModel m1, AnnotationV9ViewModel m2)
    {
      if (m1 == null && m2 == null)
        return true;

      if (m1 == null || m2 == null)
        return false;

      if (m1.AnnotationObjectBases.Length != m2.AnnotationObjectBases.Length)
        return false;

      for (var i = 0; i < m2.AnnotationObjectBases.Length; i++)
        if (m1.AnnotationObjectBases[i].RuntimeSerialNumber != m2.AnnotationObjectBases[i].RuntimeSerialNumber)
          return false;

      return true;
    }

    /// <summary>
    /// Gets the user interface control to display in the Properties UI.
    /// </summary>
    public sealed override object PageControl
    {
      get
      {
        // The CloseDocument subscription is made on the first read on Windows only, because the
        // panel is assigned immediately after.
        if ((AnnotationV9Panel == null) && HostUtils.RunningOnWindows)
          RhinoDoc.CloseDocument += RhinoDoc_CloseDocument;
        return AnnotationV9Panel ?? (AnnotationV9Panel = NewAnnotationV9Panel());
      }
    }

    /// <summary>
    /// The panel is cleared only when the closing document is the one recorded by the last
    /// UpdatePage.
    /// </summary>
    private void RhinoDoc_CloseDocument(object sender, DocumentEventArgs e) { if (e.DocumentSerialNumber == m_update_page_doc_sn) AnnotationV9Panel?.SetDataContext(null); }

    /// <summary>
    /// Called to run the RhinoScript-parsable command line equivalent of this page.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    public sealed override Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      // Objects not of type T are filtered out. An empty or null selection returns Result.Nothing
      // without building a view model.
      var objs = e.Objects?.OfType<TAnnotationObjectType>().ToArray() ?? new TAnnotationObjectType[0];
      if (objs.Length < 1)
        return Result.Nothing;
      return NewAnnotationV9ViewModel(e.EventRuntimeSerialNumber, e.Document, objs).OnRunScript(e.Document, objs);
    }

    #endregion

    #region Properties

    public override ObjectType SupportedTypes => ObjectType.Annotation;
    /// <summary>
    /// The page is shown when any selected object is of type T. The macOS flag is forwarded to the
    /// base check.
    /// </summary>
    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e) { return base.AnySelectedObject<TAnnotationObjectType>(HostUtils.RunningOnOSX); }

    protected AnnotationV9Panel AnnotationV9Panel { get; private set; }
    /// <summary>
    /// Null when the panel has not been created or its data context is not a V9 view model.
    /// </summary>
    protected AnnotationV9ViewModel AnnotationV9ViewModel => AnnotationV9Panel?.DataContext as AnnotationV9ViewModel;

    /// <summary>
    /// Document serial number written by UpdatePage and read by RhinoDoc_CloseDocument.
    /// </summary>
    private uint m_update_page_doc_sn;
    #endregion
  }

  /// <summary>
  /// Sets PageType to Dimension, so the angular, linear, ordinate and radial pages below do not
  /// override it.
  /// </summary>
  internal abstract class V9DimensionPropertiesPage<TAnnotationObjectType> : V9AnnotationObjectPropertiesPage<TAnnotationObjectType>
    where TAnnotationObjectType : RhinoObject
  {
    #region method

    #endregion

    #region Properties

    public override PropertyPageType PageType => PropertyPageType.Dimension;
    #endregion
  }

  internal class V9AngularDimensionObjectPropertiesPage : V9DimensionPropertiesPage<AngularDimensionObject>
  {
    #region method

    /// <summary>
    /// The assembly is used for the localized title lookup.
    /// </summary>
    readonly System.Reflection.Assembly m_asm = typeof(V9AngularDimensionObjectPropertiesPage).Assembly;

    protected override AnnotationV9Panel NewAnnotationV9Panel() => new AngularDimensionV9Panel(true);

    /// <summary>
    /// Each call wraps the selected angular dimensions in a new view model for the Properties
    /// context.
    /// </summary>
    protected override AnnotationV9ViewModel NewAnnotationV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, AngularDimensionObject[] selectedObjects) => new AngularDimensionV9ViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);

    #endregion

    #region Properties

    public override string EnglishPageTitle => "Angular Dimension";
    public override string LocalPageTitle => Localization.LocalizeString("Angular Dimension", m_asm, 74);
    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_DimAngleSvg;
    public override Icon PageIcon(Size sizeInPixels) => LoadIcon("prop_angular_dim", sizeInPixels);

    #endregion
  }

  internal class V9LeaderPropertiesPage : V9AnnotationObjectPropertiesPage<LeaderObject>
  {
    #region method

    readonly System.Reflection.Assembly m_asm = typeof(V9LeaderPropertiesPage).Assembly;

    /// <summary>
    /// Leader pages derive straight from the V9 base rather than the dimension base, so they set
    /// their own PageType.
    /// </summary>
    protected override AnnotationV9Panel NewAnnotationV9Panel() => new LeaderV9Panel(focusOnShow: false, inPanel: true);

    /// <summary>
    /// Each call wraps the selected leaders in a new view model for the Properties context.
    /// </summary>
    protected override AnnotationV9ViewModel NewAnnotationV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, LeaderObject[] selectedObjects) => new LeaderV9ViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);

    #endregion

    #region Properties

    public override string EnglishPageTitle => "Leader";
    public override string LocalPageTitle => Localization.LocalizeString("Leader", m_asm, 254);
    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_LeaderSvg;
    public override Icon PageIcon(Size sizeInPixels) => LoadIcon("prop_leader", sizeInPixels);
    public override PropertyPageType PageType => PropertyPageType.Leader;

    #endregion
  }

  internal class V9LinearDimensionObjectPropertiesPage : V9DimensionPropertiesPage<LinearDimensionObject>
  {
    #region method

    readonly System.Reflection.Assembly m_asm = typeof(V9LinearDimensionObjectPropertiesPage).Assembly;

    /// <summary>
    /// The linear panel is constructed with true, like the other V9 dimension panels.
    /// </summary>
    protected override AnnotationV9Panel NewAnnotationV9Panel() => new LinearDimensionV9Panel(true);

    /// <summary>
    /// Each call wraps the selected linear dimensions in a new view model for the Properties
    /// context.
    /// </summary>
    protected override AnnotationV9ViewModel NewAnnotationV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, LinearDimensionObject[] selectedObjects) => new LinearDimensionV9ViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);

    #endregion

    #region Properties

    public override string EnglishPageTitle => "Linear Dimension";
    public override string LocalPageTitle => Localization.LocalizeString("Linear Dimension", m_asm, 252);
    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_DimHorizontalSvg;
    public override Icon PageIcon(Size sizeInPixels) => LoadIcon("prop_linear_dim", sizeInPixels);

    #endregion
  }

  internal class V9OrdinateDimensionObjectPropertiesPage : V9DimensionPropertiesPage<OrdinateDimensionObject>
  {
    #region method

    readonly System.Reflection.Assembly m_asm = typeof(V9OrdinateDimensionObjectPropertiesPage).Assembly;

    protected override AnnotationV9Panel NewAnnotationV9Panel() => new OrdinateDimensionV9Panel(true);

    /// <summary>
    /// Each call wraps the selected ordinate dimensions in a new view model for the Properties
    /// context.
    /// </summary>
    protected override AnnotationV9ViewModel NewAnnotationV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, OrdinateDimensionObject[] selectedObjects) => new OrdinateDimensionV9ViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);

    #endregion

    #region Properties

    public override string EnglishPageTitle => "Ordinate Dimension";
    public override string LocalPageTitle => Localization.LocalizeString("Ordinate Dimension", m_asm, 218);
    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_DimOrdinateSvg;
    public override Icon PageIcon(Size sizeInPixels) => LoadIcon("prop_ordinate_dim", sizeInPixels);

    #endregion
  }

  internal class V9RadialDimensionObjectPropertiesPage : V9DimensionPropertiesPage<RadialDimensionObject>
  {
    #region method

    readonly System.Reflection.Assembly m_asm = typeof(V9RadialDimensionObjectPropertiesPage).Assembly;

    protected override AnnotationV9Panel NewAnnotationV9Panel() => new RadialDimensionV9Panel(true);

    /// <summary>
    /// Each call wraps the selected radial dimensions in a new view model for the Properties
    /// context.
    /// </summary>
    protected override AnnotationV9ViewModel NewAnnotationV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, RadialDimensionObject[] selectedObjects) => new RadialDimensionV9ViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);

    #endregion

    #region Properties

    public override string EnglishPageTitle => "Radial Dimension";
    public override string LocalPageTitle => Localization.LocalizeString("Radial Dimension", m_asm, 253);
    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_DimRadialSvg;
    public override Icon PageIcon(Size sizeInPixels) => LoadIcon("prop_radial_dim", sizeInPixels);

    #endregion
  }

  internal class V9TextPropertiesPage : V9AnnotationObjectPropertiesPage<TextObject>
  {
    #region method

    readonly System.Reflection.Assembly m_asm = typeof(V9TextPropertiesPage).Assembly;

    /// <summary>
    /// The text panel is created without focusing on show, flagged as in a panel and not as running
    /// a text object.
    /// </summary>
    protected override AnnotationV9Panel NewAnnotationV9Panel() => new TextV9Panel(focusOnShow: false, inPanel: true, runningTextObject: false);

    /// <summary>
    /// Each call wraps the selected text objects in a new view model for the Properties context.
    /// </summary>
    protected override AnnotationV9ViewModel NewAnnotationV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, TextObject[] selectedObjects) => new TextV9ViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);

    #endregion

    #region Properties

    public override string EnglishPageTitle => "Text";
    public override string LocalPageTitle => Localization.LocalizeString("Text", m_asm, 255);
    public override string PageIconEmbeddedResourceString => ResourceIds.PropTextSvg;
    public override Icon PageIcon(Size sizeInPixels) => LoadIcon("prop_text", sizeInPixels);
    /// <summary>
    /// The text page sets its own PageType because it derives straight from the V9 base.
    /// </summary>
    public override PropertyPageType PageType => PropertyPageType.Text;

    #endregion
  }
  
  #endregion
}

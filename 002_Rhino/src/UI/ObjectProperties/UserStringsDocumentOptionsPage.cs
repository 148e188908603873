using System.Reflection;
using Rhino.Resources;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Document Options page for creating and deleting user strings.
  /// </summary>
  public class UserStringsDocumentOptionsPage : OptionsDialogPage
  {
    readonly Assembly m_asm = typeof(UserStringsDocumentOptionsPage).Assembly;

    /// <summary>
    /// Created on first PageControl read and bound to the Document given in the constructor.
    /// </summary>
    UserStringsPanelControl m_page_control;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserStringsDocumentOptionsPage"/> class.
    /// </summary>
    /// <param name="doc">Document to connect to.</param>
    public UserStringsDocumentOptionsPage(RhinoDoc doc)
      : base("Document User Text")
    {
      Document = doc;
    }

    RhinoDoc Document { get; }
    /// <summary>
    /// Gets the (local) page title.
    /// </summary>
    public override string LocalPageTitle =>
      Localization.LocalizeString("Document User Text", m_asm, 1267);

    /// <summary>
    /// Gets the property page control. Creates the control object if needed.
    /// </summary>
    public override object PageControl => m_page_control ?? (m_page_control = new UserStringsPanelControl(Document, true));

    /// <summary>
    /// Gets the property page image.
    /// </summary>
    public override System.Drawing.Image PageImage => Assets.Rhino.SystemDrawing.Bitmaps.TryGet(ResourceIds.Svg_tabAttributeUserTextSvg, new System.Drawing.Size(128, 128));

    /// <summary>
    /// Opens help associated with the control.
    /// </summary>
    public override void OnHelp()
    {
      RhinoHelp.Show("documentproperties/usertext.htm");
    }

    /// <summary>
    /// Executes when the OnApply Event has been fired.
    /// </summary>
    public override bool OnApply()
    {
      // If the control was never created there are no edits, so applying succeeds.
      return m_page_control == null || m_page_control.OnApply();
    }
  }
}

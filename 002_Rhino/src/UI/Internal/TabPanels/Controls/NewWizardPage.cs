/*
 * Base class for a wizard page panel. Each page knows its previous page, builds its successor
 * through GetNextPage, and can veto advancing. The defaults allow advancing and report that a next
 * page exists.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;


namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal abstract class NewWizardPage : Panel
  {
    private WizardDialog? _wizardDialog;
    internal abstract NewWizardPage? GetNextPage();

    protected NewWizardPage(NewWizardPage? previousPage)
    {
      PreviousPage = previousPage;
      Padding = new Padding(0, 10, 0, 10);
    }

    protected Control DefaultContentMessage(string text)
    {
      return new StaticAlignedLabel { Text = text, TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Wrap = WrapMode.Word };
    }

    internal WizardDialog? Wizard
    {
      get
      {
        // The owning dialog is looked up lazily: first the parent window, then by walking up the
        // Parent chain. It is cached once found; a null result is searched for again on the next
        // access.
        if(_wizardDialog == null)
          _wizardDialog = ParentWindow as WizardDialog;
        if(_wizardDialog == null)
        {
          Container? parentControl = Parent;
          while(_wizardDialog == null && parentControl != null)
          {
            _wizardDialog = parentControl as WizardDialog;
            parentControl = parentControl.Parent;
          }
        }
        return _wizardDialog;
      }
    }

    /// <summary>
    /// The message box title defaults to the page Title, and its owner to the parent window or the
    /// page itself. The method always returns false, so validation code can return its result
    /// directly.
    /// </summary>
    protected bool DisplayErrorMessage(string message, string? title = null)
    {
      var parent = ParentWindow ?? (Control)this;
      MessageBox.Show(parent, message, string.IsNullOrEmpty(title) ? Title : title, MessageBoxButtons.OK, MessageBoxType.Error);
      return false;
    }

    internal virtual void OnShowPage(WizardDialog wizardDialog, bool shown)
    {

    }

    internal virtual bool CanAdvanceToNextPage() => true;

    internal virtual string? Title { get; set; }
    internal virtual string? Description { get; set; }
    internal virtual bool HasNextPage() => true;

    internal NewWizardPage? PreviousPage { get; }
  }
}

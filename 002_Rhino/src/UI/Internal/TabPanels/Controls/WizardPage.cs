/*
 * Base page for a wizard. Each page knows its previous page from construction and supplies its own
 * title, description, next page and whether it may advance. It also gets a callback with a flag
 * saying whether it is shown. Pages find their hosting WizardDialog lazily, through the window or
 * the parent chain.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal abstract class WizardPage : Eto.Forms.Panel
  {
    protected WizardPage(WizardPage previousPage)
    {
      PreviousPage = previousPage;
      Padding = new Eto.Drawing.Padding(0, 10, 0, 10);
    }

    protected Eto.Forms.Control DefaultContentMessage(string text)
    {
      return new Rhino.UI.Controls.StaticAlignedLabel
      {
        Text = text,
        TextAlignment = Eto.Forms.TextAlignment.Center,
        VerticalAlignment = Eto.Forms.VerticalAlignment.Center,
        Wrap = Eto.Forms.WrapMode.Word
      };
    }

    WizardDialog _wizardDialog = null;
    public WizardDialog Wizard
    {
      // Tries ParentWindow first, then walks up Parent until a WizardDialog is found. A found
      // dialog is cached, while a miss returns null and is retried on the next read.
      get
      {
        if (_wizardDialog is null)
          _wizardDialog = ParentWindow as WizardDialog;

        if (_wizardDialog is null)
        {
          var parent = Parent;
          while (_wizardDialog is null && parent is not null)
          {
            _wizardDialog = parent as WizardDialog;
            parent = parent.Parent;
          }
        }
        return _wizardDialog;
      }
    }

    protected bool DisplayErrorMessage(string message, string title = null)
    {
      // The box is owned by the parent window or, without one, by the page itself, and an empty
      // title falls back to the page's Title. Always returns false, so a check can return this
      // call directly.
      Eto.Forms.MessageBox.Show(ParentWindow ?? (Eto.Forms.Control)this, message, string.IsNullOrEmpty(title) ? Title : title, Eto.Forms.MessageBoxButtons.OK, Eto.Forms.MessageBoxType.Error);
      return false;
    }

    public abstract bool CanAdvanceToNextPage { get; }

    public virtual void OnShowPage(WizardDialog wizardDialog, bool shown) {}

    public virtual WizardPage PreviousPage { get; }
    public abstract string Title { get; }
    public abstract string Description { get; }
    public abstract WizardPage NextPage { get; }
  }
}

// Stand-in for the CAD host's stacked dialog page base.
namespace Rhino.UI
{
  /// <summary>
  /// SetActivePageTo shows no dialog in this stub. It searches this page and its children depth
  /// first for a matching English title, stores the match in the static ActivePage, and leaves
  /// ActivePage unchanged when no title matches.
  /// </summary>
  public abstract class StackedDialogPage
  {
    string m_english_title;
    protected StackedDialogPage(string englishPageTitle) { m_english_title = englishPageTitle; }
    public string EnglishPageTitle => m_english_title;
    protected void SetEnglishPageTitle(string englishPageTitle) => m_english_title = englishPageTitle;
    public virtual string LocalPageTitle => m_english_title;
    /// <summary>The host's service that wraps page controls in native windows.</summary>
    public static StackedDialogPageService Service { get; set; } = new StackedDialogPageService();
    public abstract object PageControl { get; }
    public virtual System.Drawing.Image PageImage => null;
    public virtual bool ShowDefaultsButton => false;
    public virtual bool ShowApplyButton => false;
    public virtual bool OnActivate(bool active) => true;
    public virtual bool OnApply() => true;
    public virtual void OnCancel() { }
    public virtual void OnDefaults() { }
    public virtual void OnHelp() { }
    public virtual bool Modified { get; set; }
    public virtual bool NavigationTextIsBold { get; set; }
    public virtual System.Drawing.Color NavigationTextColor { get; set; } = System.Drawing.Color.Empty;
    public System.Collections.Generic.List<StackedDialogPage> Children { get; } = new System.Collections.Generic.List<StackedDialogPage>();
    StackedDialogPage m_parent;
    public void InternalAddChildPage(StackedDialogPage page)
    {
      Children.Add(page);
      page.m_parent = this;
    }
    /// <summary>Takes the page out of its parent's children.</summary>
    public void RemovePage() => m_parent?.Children.Remove(this);
    /// <summary>The page the host shows; set by SetActivePageTo.</summary>
    public static StackedDialogPage ActivePage { get; private set; }
    public void SetActivePageTo(string pageName, bool documentPropertiesPage) => ActivePage = Find(this, pageName) ?? ActivePage;
    static StackedDialogPage Find(StackedDialogPage page, string name)
    {
      if (page.EnglishPageTitle == name) return page;
      foreach (var child in page.Children)
      {
        var found = Find(child, name);
        if (found != null) return found;
      }
      return null;
    }
  }
}

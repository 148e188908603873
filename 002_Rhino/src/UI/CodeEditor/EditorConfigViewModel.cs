/*
 * Holds the code editor settings being edited for one editor, seeded from stored settings that
 * fall back to a given default config. Each setter stores a changed value and then saves. The
 * whole config is written when it differs from the defaults, and the stored copy is deleted when
 * it matches them. Every save raises a DefaultsAreOverridden change and EditorConfigChanged with a
 * fresh snapshot.
 */
using System;
using System.Linq.Expressions;
using Eto.Drawing;

namespace Rhino.UI.CodeEditor
{
  public class EditorConfigViewModel : ViewModel
  {
    PersistentEditorSettings persist;
    private readonly EditorConfig defaultConfig;
    private bool replaceTabsWithSpaces;
    private int indentWidthInChars;
    private bool showWhitespace;
    private bool showIndentationGuides;
    private Eto.Drawing.Font font;

    public event EventHandler<EditorConfig> EditorConfigChanged;

    public EditorConfigViewModel(WhichEditor which,
      EditorConfig defaultConfig)
    {
      this.persist = new PersistentEditorSettings(which);
      this.defaultConfig = defaultConfig;
      
      var config = persist.ReadEditorConfig(defaultConfig);
      this.replaceTabsWithSpaces = config.ReplaceTabsWithSpaces;
      this.indentWidthInChars = config.IndentWidthInChars;
      this.showWhitespace = config.ShowWhitespace;
      this.showIndentationGuides = config.ShowIndentationGuides;
      this.font = config.Font;
    }

    /// <summary>
    /// Builds a new snapshot on each get, so changing the returned object does not change the view
    /// model.
    /// </summary>
    public EditorConfig EditorConfig
    {
      get
      {
        return new EditorConfig
        {
          ReplaceTabsWithSpaces = this.ReplaceTabsWithSpaces,
          IndentWidthInChars = this.indentWidthInChars,
          ShowWhitespace = this.ShowWhitespace,
          ShowIndentationGuides = this.showIndentationGuides,
          Font = this.font
        };
      }
    }

    /// <summary>
    /// Compares a fresh snapshot with the default passed to the constructor, using
    /// EditorConfig.Equals.
    /// </summary>
    public bool DefaultsAreOverridden
    {
      get => !defaultConfig.Equals(this.EditorConfig);
    }

    public bool ReplaceTabsWithSpaces
    {
      get => replaceTabsWithSpaces;
      set
      {
        // The field is set before Save so that Save compares and stores the new value; an
        // unchanged value skips both the save and the notification.
        if (value != replaceTabsWithSpaces)
        {
          replaceTabsWithSpaces = value;
          this.Save();
          this.RaisePropertyChanged(() => this.ReplaceTabsWithSpaces);
        }
      }
    }

    public int IndentWidthInChars
    {
      get => indentWidthInChars;
      set
      {
        if (value != indentWidthInChars)
        {
          indentWidthInChars = value;
          this.Save();
          this.RaisePropertyChanged(() => this.IndentWidthInChars);
        }
      }
    }

    public bool ShowWhitespace
    {
      get => showWhitespace;
      set
      {
        if (value != showWhitespace)
        {
          showWhitespace = value;
          this.Save();
          this.RaisePropertyChanged(() => this.ShowWhitespace);
        }
      }
    }

    public bool ShowIndentationGuides
    {
      get => showIndentationGuides;
      set
      {
        if (value != showIndentationGuides)
        {
          showIndentationGuides = value;
          this.Save();
          this.RaisePropertyChanged(() => this.ShowIndentationGuides);
        }
      }
    }

    public Eto.Drawing.Font Font
    {
      get => font;
      set
      {
        if (value != font)
        {
          font = value;
          this.Save();
          this.RaisePropertyChanged(() => this.Font);
        }
      }
    }

    /// <summary>
    /// Each setter saves only when its value changes, so the final Save makes sure the stored
    /// settings are deleted and listeners are notified even when every value already matched the
    /// defaults.
    /// </summary>
    public void RestoreDefaults()
    {
      ReplaceTabsWithSpaces = defaultConfig.ReplaceTabsWithSpaces;
      IndentWidthInChars = defaultConfig.IndentWidthInChars;
      ShowWhitespace = defaultConfig.ShowWhitespace;
      ShowIndentationGuides = defaultConfig.ShowIndentationGuides;
      Font = defaultConfig.Font;
      Save();
    }

    /// <summary>
    /// Example: moving IndentWidthInChars away from its default writes all seven stored values;
    /// setting it back deletes them, so later reads fall back to the defaults again.
    /// </summary>
    public void Save()
    {
      if (DefaultsAreOverridden)
      {
        persist.SaveEditorConfig(this.EditorConfig);
      }
      else
      {
        persist.DeleteEditorConfig();
      }
      this.RaisePropertyChanged(() => this.DefaultsAreOverridden);
      EditorConfigChanged?.Invoke(this, this.EditorConfig);
    }
  }
}

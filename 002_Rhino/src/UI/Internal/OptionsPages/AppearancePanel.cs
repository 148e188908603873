/*
 * Builds the Appearance options page, a scrollable panel whose controls are bound two-way to an
 * AppearanceViewModel held as the panel's DataContext. The constructor stores the host, creates
 * the view model for the given document serial number, and only then builds the layout, so the
 * controls added with Content inherit that view model as their data context. AppearanceLayout
 * fills a single OptionsList by calling the section builders in a fixed order, and that call order
 * is the order the sections appear on screen. Numeric boxes come from one factory that gives them
 * a shared width and range, and a link row sends the host to another options page.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Binding = Eto.Forms.Binding;
namespace Rhino.UI.Internal.OptionsPages
{
  class AppearancePanel : Panel
  {
    OptionsPageHost Host { get; }
    /// <summary>
    /// Casts DataContext with "as", so this returns null if DataContext has been set to anything
    /// other than an AppearanceViewModel.
    /// </summary>
    public Rhino.UI.Internal.OptionsPages.AppearanceViewModel ViewModel { get { return DataContext as Rhino.UI.Internal.OptionsPages.AppearanceViewModel; } }
    Eto.Drawing.Color backGroundColor = EtoExtensions.ToEto(System.Drawing.Color.White);
    /// <summary>
    /// Width handed to every box made by NewEditBox.
    /// </summary>
    int _edit_width = 50;
    /// <summary>
    /// Width and height shared by the three colour swatches in the command prompt section.
    /// </summary>
    int _colorDrawableWidth = 50;
    int _colorDrawableHeight = -1;

    /// <summary>
    /// Every numeric box built here is 50 wide, accepts 6 to 100 in steps of 1, and uses
    /// OnValueChange updates unless the caller changes ValueUpdateMode afterwards; bShowStepper is
    /// the only per-call difference.
    /// </summary>
    Rhino.UI.Controls.NumericUpDownWithUnitParsing NewEditBox(bool bShowStepper = false)
    {
      return new Rhino.UI.Controls.NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = bShowStepper,
        Width = _edit_width,
        MinValue = 6,
        MaxValue = 100,
        Increment = 1,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnValueChange
      };
    }

    string colors_text = Rhino.UI.Localization.LocalizeString("Colors", 1556);
    string containers_text = Rhino.UI.Localization.LocalizeString("Containers", 2771);
    string toolbars_text = Rhino.UI.Localization.LocalizeString("Toolbars", 2772);

    /// <summary>
    /// The drop-down's items come from the view model's Languages property, and its selected index
    /// is bound to LanguageIndex. The list positions must therefore line up with the indexes the
    /// view model uses.
    /// </summary>
    void LanguageSection(ref OptionsList list)
    {
      var cb = new DropDown();
      // The item source is bound by the property name string, so renaming Languages on the view
      // model will not be caught by the compiler.
      cb.BindDataContext<IEnumerable<object>>("DataStore", "Languages", Eto.Forms.DualBindingMode.TwoWay, null, null);
      cb.SelectedIndexBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(m => m.LanguageIndex, DualBindingMode.TwoWay);
      list.AddSection(Localization.LocalizeString("Language used for display", 2277));
      list.AddSectionItem(cb, 1);
    }

    /// <summary>
    /// Works like LanguageSection but uses the HelpLanguageChoices list and HelpLanguageIndex.
    /// </summary>
    void HelpLanguageSection(ref OptionsList list)
    {
      var cb = new DropDown();
      cb.BindDataContext<IEnumerable<object>>("DataStore", "HelpLanguageChoices", Eto.Forms.DualBindingMode.TwoWay, null, null);
      cb.SelectedIndexBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(m => m.HelpLanguageIndex, DualBindingMode.TwoWay);
      list.AddSection(Localization.LocalizeString("Language used for help", 5539));
      list.AddSectionItem(cb, 1);
    }

    /// <summary>
    /// Creates and binds every command prompt control first and then adds rows under a blank spacer
    /// section and a heading. Some rows depend on the command UI mode.
    /// </summary>
    void CommandPromptSection(ref OptionsList list)
    {
      var locationDropDown = new EnumDropDown<CommandPromptLocation>
      {
        GetText = (mode) =>
        {
          // Each known location gets a localized label, and any other enum value falls back to its
          // plain name.
          switch(mode)
          {
            case CommandPromptLocation.SeparatePanel:
              return Rhino.UI.Localization.LocalizeString("Separate panel", 4492);
            case CommandPromptLocation.SideBar:
              return Rhino.UI.Localization.LocalizeString("Sidebar", 4320);
            case CommandPromptLocation.CommandHistory:
              return Rhino.UI.Localization.LocalizeString("Command history", 4983);
          }
          return mode.ToString();
        }
      };
      locationDropDown.SelectedValueBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(m => m.CommandPromptLocation, DualBindingMode.TwoWay);

      var styleDropDown = new EnumDropDown<CommandPromptStyle>
      { 
        GetText = (mode) => {

          // Same fallback as the location list: unlisted styles show their enum name.
          switch(mode)
          {
            case CommandPromptStyle.Links:
              return Rhino.UI.Localization.LocalizeString("Links", 4984);
            case CommandPromptStyle.Buttons:
              return Rhino.UI.Localization.LocalizeString("Buttons", 4985);
            case CommandPromptStyle.Graphical:
              return Rhino.UI.Localization.LocalizeString("Graphical", 4986);
          }
          return mode.ToString();
        }
      };
      styleDropDown.SelectedValueBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(m => m.CommandPromptStyle, DualBindingMode.TwoWay);

      // Items are keyed by QuartetName, so the selection is matched by name and SelectedFontName
      // holds that string rather than a font object.
      var fontDropDown = new FontDropDown()
      {
       ItemKeyBinding = Binding.Delegate<Rhino.DocObjects.FontQuartet, string>(f => f.QuartetName),
      };
      fontDropDown.Width = 100;
      fontDropDown.BindDataContext<IEnumerable<object>>("DataStore", "FontQuartets", Eto.Forms.DualBindingMode.TwoWay, null, null);
      fontDropDown.SelectedKeyBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(m => m.SelectedFontName, DualBindingMode.TwoWay);

      Rhino.UI.Controls.NumericUpDownWithUnitParsing tedit = NewEditBox(true);
      tedit.ValueBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.CommandTextSize, Eto.Forms.DualBindingMode.TwoWay);
      // Replaces the OnValueChange mode set by NewEditBox, so the text size box alone uses Always.
      tedit.ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always;

      // The swatches get no binding call here; each is built from a name string and the shared
      // size fields.
      var bg_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("BackgroundColor", _colorDrawableWidth, _colorDrawableHeight);
      var text_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("TextColor", _colorDrawableWidth, _colorDrawableHeight);
      var hover_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("HoverColor", _colorDrawableWidth, _colorDrawableHeight);
      var echo = new CheckBox();
      echo.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.EchoPromptsToHistory, Eto.Forms.DualBindingMode.TwoWay);
      var autocomplete = new CheckBox();
      autocomplete.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.AutocompleteCommands, Eto.Forms.DualBindingMode.TwoWay);
      var fuzzy_autocomplete = new CheckBox();
      fuzzy_autocomplete.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.UseFuzzyAutocomplete, Eto.Forms.DualBindingMode.TwoWay);

      // A section with an empty title separates this block from the one before it; the later
      // sections start the same way.
      list.AddSection("");
      list.AddSection(Localization.LocalizeString("Command prompt", 2278));
      list.AddSectionItem(fontDropDown, 1);
#pragma warning disable 618
      // The Location and Style rows are added only when the Eto command UI is in use. Otherwise
      // their drop-downs are still built and bound but never shown.
      if(Rhino.UI.CommandPanels.UseEtoCommandUI)
      {
        list.AddSectionItem(Localization.LocalizeString("Location:", 4987), locationDropDown, 1);
        list.AddSectionItem(Localization.LocalizeString("Style:", 4988), styleDropDown, 1);
      }
#pragma warning restore 618
      list.AddSectionItem(Localization.LocalizeString("Text size:", 2283), tedit, 1);
      list.AddSectionItem(Localization.LocalizeString("Background:", 2284), bg_color, 1);
      list.AddSectionItem(Localization.LocalizeString("Text color:", 2285), text_color, 1);
      list.AddSectionItem(Localization.LocalizeString("Hover color:", 2286), hover_color, 1);
      list.AddSectionItem(Localization.LocalizeString("Echo prompts to history", 2279), echo, 1);
      list.AddSectionItem(Localization.LocalizeString("Autocomplete commands", 2280), autocomplete, 1);
      list.AddSectionItem(Localization.LocalizeString("Use fuzzy autocomplete", 2281), fuzzy_autocomplete, 1);
    }

    /// <summary>
    /// Both boxes are built without steppers and share the 6 to 100 range, so shaft and arrowhead
    /// sizes are each limited to that range.
    /// </summary>
    void DirectionArrowIconSection(ref OptionsList list)
    {

      var shaft = NewEditBox(false);
      shaft.ValueBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ArrowIconShaftSize, Eto.Forms.DualBindingMode.TwoWay);

      var head = NewEditBox(false);
      head.ValueBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ArrowIconHeadSize, Eto.Forms.DualBindingMode.TwoWay);

      list.AddSection("");
      list.AddSection(Localization.LocalizeString("Direction arrow icon", 2287));
      list.AddSectionItem(Localization.LocalizeString("Shaft size:", 2288), shaft, 1);
      list.AddSectionItem(Localization.LocalizeString("Arrowhead size:", 2289), head, 1);
    }

    /// <summary>
    /// Switches the host to another options page, found by its title string, and passes false
    /// through unchanged.
    /// </summary>
    private void ClickLink(object sender, EventArgs e)
    {
      Host.SetActivePageTo("SmartTrack and Guides", false);
    }

    void ShowItemsSection(ref OptionsList list)
    {
      var menu = new CheckBox();
      menu.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ShowMenu, Eto.Forms.DualBindingMode.TwoWay);

      var cmd = new CheckBox();
      cmd.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ShowCommandPrompt, Eto.Forms.DualBindingMode.TwoWay);

      var status = new CheckBox();
      status.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ShowStatusBar, Eto.Forms.DualBindingMode.TwoWay);

      var viewport = new CheckBox();
      viewport.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ShowViewportTitles, Eto.Forms.DualBindingMode.TwoWay);

      var bar = new CheckBox();
      bar.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ShowTitleBar, Eto.Forms.DualBindingMode.TwoWay);

      var path = new CheckBox();
      path.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ShowFullPath, Eto.Forms.DualBindingMode.TwoWay);

      // Crosshairs is shown as a link rather than a checkbox; clicking it calls ClickLink, which
      // opens the SmartTrack and Guides page.
      var show_crosshairs = new LinkButton();
      show_crosshairs.Text = Rhino.UI.Localization.LocalizeString("Crosshairs", 2297);
      show_crosshairs.Click += this.ClickLink;

      var show_tabsat_start = new CheckBox();
      show_tabsat_start.CheckedBinding.BindDataContext<Rhino.UI.Internal.OptionsPages.AppearanceViewModel>(vm => vm.ViewportTabsAtStart, Eto.Forms.DualBindingMode.TwoWay);

      list.AddSection("");
      list.AddSection(Localization.LocalizeString("Show the following items", 2290));
      list.AddSectionItem(Localization.LocalizeString("Menu", 2291), menu, 1);
      list.AddSectionItem(Localization.LocalizeString("Command prompt", 2292), cmd, 1);
      list.AddSectionItem(Localization.LocalizeString("Status bar", 2293), status, 1);
      list.AddSectionItem(Localization.LocalizeString("Viewport titles", 2294), viewport, 1);
      list.AddSectionItem(Localization.LocalizeString("Main window title bar", 2295), bar, 1);
      list.AddSectionItem(Localization.LocalizeString("Full path in title bar", 2296), path, 1);
      list.AddSectionItem(show_crosshairs, 1);
      list.AddSectionItem(Localization.LocalizeString("Viewport tabs at start", 2298), show_tabsat_start, 1);
    }

    /// <summary>
    /// The DataContext must be set before Content so the bound controls built by AppearanceLayout
    /// resolve against this view model.
    /// </summary>
    public AppearancePanel(OptionsPageHost host, uint doc_sn)
    {
      Host = host;
      DataContext = new Rhino.UI.Internal.OptionsPages.AppearanceViewModel(host, doc_sn);
      Content = AppearanceLayout(host, doc_sn);
    }
    /// <summary>
    /// The same OptionsList is passed to each section builder in turn, and each one appends its
    /// rows. Reordering these calls reorders the page.
    /// </summary>
    public Control AppearanceLayout(OptionsPageHost host, uint doc_sn)
    {
      OptionsList list = new OptionsList(false, 0, false);

      LanguageSection(ref list);

      HelpLanguageSection(ref list);

      CommandPromptSection(ref list);

      DirectionArrowIconSection(ref list);

      ShowItemsSection(ref list);

      // The single list is placed in an indented table layout with panel spacing and wrapped in a
      // borderless Scrollable so a long page can scroll.
      var scrollable = new Scrollable()
      {
        Border = BorderType.None,
        Content = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Panel)
        {
          Rows =
          {
            list
          }
        }
      };

      return scrollable;
    }

    public string HelpUrl
    {
      get 
      {
        // The help page path depends on the platform: one page on Windows and another everywhere
        // else.
        return Rhino.Runtime.HostUtils.RunningOnWindows ? "options/appearance.htm" : "options/appearance_colors.htm";
      }
    }
  }
}

/*
 * Defines the explorer page that lists every loaded RUI file as a grid of cards. Its DataContext
 * is an OverviewViewModel wrapping the explorer's view model, and the grid rows are RuiDataContext
 * records. A RuiDataContext fixes a file's display strings when it is built, while RuiCell draws
 * each one as a card with name, source, path, locale flags, navigation buttons and ids. Navigation
 * always goes through the explorer's SetCurrent with a file and a page key.
 */
using Eto;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[HotReload]
internal sealed partial class OverviewContainer : GridView, IExplorerPage
{
    public const string PageID = "overview";
    public string Name => Localization.LocalizeString("All RUI Files", 5373);
    private static IToolbarSettings TS => ToolbarSettings.Instance;
    /// <summary>
    /// Returns the grid's parent container as the control to highlight for search.
    /// </summary>
    public Control GetSearchHighlightControl() => this.Parent;

    /// <summary>
    /// Both properties cast the DataContext set in the constructor. Model is null if the
    /// DataContext is replaced by something that is not an OverviewViewModel.
    /// </summary>
    private OverviewViewModel Model => DataContext as OverviewViewModel;
    public IExplorerModel Context => DataContext as IExplorerModel;
    public IReadOnlyList<PageAction> Actions { get; }

    public OverviewContainer(RuiExplorerViewModel model)
    {
        DataContext = new OverviewViewModel(model);
        Border = BorderType.None;
        InitializeComponent();

        // The page's single action is enabled only while the grid has a selected item.
        Actions = [
            new PageAction(Localization.LocalizeString("Edit Selected", 4780), () => SelectedItem != null, () => EditSelectedRuiFile(this, EventArgs.Empty))
        ];
    }

    void EditSelectedRuiFile(object sender, EventArgs __) => EditRuiFile(this.SelectedItem as RuiDataContext);
    /// <summary>
    /// A null or placeholder row passes a null file to SetCurrent.
    /// </summary>
    void EditRuiFile(RuiDataContext context) => Model.Parent.SetCurrent(context?.File, "all-toolbars");

    /// <summary>
    /// Display data for one row. Every string is computed once in the constructor, so a change to
    /// the file shows only after the grid rebuilds its rows. The toolbar and group counts are read
    /// live from the file.
    /// </summary>
    private record RuiDataContext
    {
        public string Name { get; private set; } = string.Empty;

        public string Source { get; } = string.Empty;

        public string ShortPath { get; } = string.Empty;

        public string Guid { get; } = string.Empty;

        public string Version { get; } = string.Empty;

        public string IsDefault { get; } = string.Empty;

        public HashSet<Locale> Locales { get; } = [];

        public int ToolbarCount => File?.Toolbars.Count ?? 0;

        public int GroupCount => File?.Groups.Count ?? 0;

        public RuiFile File { get; } = null;

        public RuiDataContext(RuiFile file)
        {
            File = file;
            Name = file.Name.GetText();
            // Files without a display name fall back to the file name of their path, and errors
            // from Path are ignored.
            if (string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(file.FilePath))
            {
                try
                {
                    Name = Path.GetFileName(file.FilePath);
                }
                catch { }
            }
            // Long names are cut to their last 62 characters, or to the part after a path
            // separator within that tail, with a "..\" or "../" prefix.
            if (Name.Length > 65) Name = GetPath(Name, 62);

            ShortPath = GetPath(file.FilePath ?? file.Assembly?.Location ?? string.Empty, 65);
            // A read-only file gets the read-only suffix; otherwise a file the user may not modify
            // gets the permission suffix.
            if (file.IsReadOnly) Name += Localization.LocalizeString(" (ReadOnly)", 4789);
            else if (!file.HasUserPermissionToModify) Name += Localization.LocalizeString(" (Needs Permission)", 5330);

            // The source is checked in order: the file's assembly is this assembly, then a path
            // under the data folder, then a path inside a plug-in, then any path at all, and
            // finally Unknown.
            Source = file.Assembly == typeof(OverviewContainer).Assembly ?
                Localization.LocalizeString("Rhino", 4790) :
                FileIsDefaultRhino(file.FilePath) ?
                    Localization.LocalizeString("Rhino", 4791) :
                    RuiCache.FileLivesInPlugIn(file.FilePath) ?
                        Localization.LocalizeString("Plug-in", 4792) :
                        !string.IsNullOrEmpty(ShortPath) ?
                            Localization.LocalizeString("File", 4793) :
                            Localization.LocalizeString("Unknown", 4794);

            Source = Source.Insert(0, Localization.LocalizeString("Source : ", 4795));

            Locales = file.LocalesInFile;

            Guid = file.Id.ToString();

            // Only major and minor are shown, e.g. version 8.2 becomes "v8.2".
            Version = $"v{file.Version.Major}.{file.Version.Minor}";

            IsDefault = file.DefaultRui ? Localization.LocalizeString("Default", 4796) : Localization.LocalizeString("Custom", 4797);
        }

        static bool FileIsDefaultRhino(string filePath)
        {
            // True only for a path that does not exist on disk and starts with the data folder
            // path, compared case-insensitively.
            if (System.IO.File.Exists(filePath)) return false;
            if (string.IsNullOrEmpty(filePath)) return false;
            var rhinoDataFolder = ApplicationSettings.FileSettings.GetDataFolder(true);
            var target = Path.Combine(rhinoDataFolder);
            return filePath.StartsWith(target, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Shortens a path to at most len characters. It looks for the first separator within the
        /// last len characters and returns what follows it with a "..\" or "../" prefix. For
        /// example "C:\a\bb\file.rui" with len 10 starts scanning at index 6, finds "\" at 7 and
        /// returns "..\file.rui". With no separator in that range it returns the last len
        /// characters.
        /// </summary>
        string GetPath(string path, int len = 65)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            if (path.Length <= len)
                return path;

            for (int j = path.Length - len; j < path.Length; j++)
            {
                if (path[j] == '\\')
                {
                    return "..\\" + path.Substring(j + 1, path.Length - j - 1);
                }

                if (path[j] == '/')
                {
                    return "../" + path.Substring(j + 1, path.Length - j - 1);
                }
            }

            return path.Substring(path.Length - len);
        }
    }

    /// <summary>
    /// Draws one grid row as a card. ParentModel handles the buttons' navigation, and MenuCreation
    /// is called once for each created cell to build that cell's own context menu.
    /// </summary>
    private class RuiCell : CustomCell
    {
        private RuiExplorerViewModel ParentModel { get; }
        private Func<IEnumerable<ToolbarCommand>> MenuCreation { get; }

        public RuiCell(RuiExplorerViewModel parentModel, Func<IEnumerable<ToolbarCommand>> menuCreation)
        {
            ParentModel = parentModel;
            MenuCreation = menuCreation;
        }

        protected override Control OnCreateCell(CellEventArgs args)
        {
            var fontSize = HostUtils.RunningOnOSX ? 15 : 12;
            var name = new Label
            {
                Font = ToolbarStyles.Font(fontSize, FontStyle.Bold)
            };
            name.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.Name);

            var source = new Label { TextAlignment = TextAlignment.Left };
            source.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.Source, DualBindingMode.TwoWay);
            var path = new Label { TextAlignment = TextAlignment.Left };
            path.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.ShortPath, DualBindingMode.TwoWay);

            // The buttons get IDs so OnConfigureCell can find them and write the current counts
            // into their text.
            var viewToolbars = new Button { ID = "toolbars" };
            viewToolbars.Click += (s, _) =>
            {
                if (s is not Button { DataContext: RuiDataContext context }) return;

                ParentModel.SetCurrent(context.File, "all-toolbars");
            };

            var viewGroups = new Button { ID = "groups" };
            viewGroups.Click += (s, _) =>
            {
                if (s is not Button { DataContext: RuiDataContext context }) return;

                ParentModel.SetCurrent(context.File, "groups");
            };

            var overview = new DynamicLayout
            {
                Padding = new(8)
            };
            overview.BeginVertical(new Padding(8), new Size(4, 6), true, true);
            overview.AddSeparateRow(name, null, GetFlags());
            overview.AddSeparateRow(source);
            overview.AddSeparateRow(path);
            overview.AddSeparateRow(null, new Size(8, 0), true, false, new Control[] { viewToolbars, viewGroups, null, GetDiagnostics() });
            overview.EndVertical();

            var panel = new Panel();

            // The panel's content depends on the row's Guid: a real id shows the card layout, and
            // the placeholder row shows the "Nothing found" view.
            var binding = panel
                .BindDataContext(p => p.Content, Binding.Property((RuiDataContext vm) => vm.Guid)
                .Convert(id => Convert(id, overview), null));

            binding.Changed += (_, __) => panel.Cursor = panel.Content is Label ? Cursors.Default : Cursors.Pointer;
            // Cells are reused for other rows, so the content binding is re-evaluated whenever the
            // panel's DataContext changes.
            panel.DataContextChanged += (s, e) => binding.Update();

            panel.ContextMenu = MenuCreation().CreateContextMenu();

            return panel;
        }


        Control Convert(string id, Control otherwise)
        {
            // Any parseable, non-empty Guid counts as a real file row.
            if (Guid.TryParse(id, out var guid) && guid != Guid.Empty) return otherwise;

            var rows = new List<TableRow>
            {
                new([new Label { Text = Localization.LocalizeString("Nothing found", 4808), TextAlignment = TextAlignment.Center, Enabled = false}]),
                new()
            };

            // A "Try changing your filter" hint is added only while the current page has a search
            // string.
            if (!string.IsNullOrEmpty(ParentModel?.CurrentPage?.Context?.SearchString))
            {
                rows.Insert(1, new Label
                {
                    Text = Localization.LocalizeString("Try changing your filter", 4812),
                    TextAlignment = TextAlignment.Center,
                    Enabled = false
                });
            }

            return new TableLayout(rows);
        }

        /// <summary>
        /// Creates one label per known locale, each showing its flag. Text colour and tooltip are
        /// bound to whether the row's Locales set contains that locale, and locales the file lacks
        /// are drawn in the dimmed disabled colour.
        /// </summary>
        Label[] GetFlagLabels()
        {
            var locales = LocaleExtensions.GetLocales();
            var labels = new Label[locales.Count()];

            int count = 0;

            foreach (var locale in locales)
            {
                var label = new Label { ID = ((int)locale).ToString(), Width = 24, Text = locale.GetFlag() };
                label.BindDataContext(l => l.TextColor, Binding.Property((RuiDataContext vm) => vm.Locales)
                    .Convert(l => l.Contains(locale) ?
                            ToolbarSettings.Instance.Style.Text :
                            ToolbarSettings.Instance.Style.DisabledText.WithAlpha(0.6f)));
                label.BindDataContext(
                        l => l.ToolTip,
                        Binding.Property((RuiDataContext vm) => vm.Locales)
                        .Convert(l => l.Contains(locale) ?
                            locale.ToUsefulString() :
                            string.Format(Localization.LocalizeString("Rui does not contain any {0}", 4809), locale.ToUsefulString()))
                        .Cast<string>());
                labels[count++] = label;
            }

            return labels;
        }

        /// <summary>
        /// Places the flag labels after a leading space so they line up on the right of the name
        /// row.
        /// </summary>
        Control GetFlags()
        {
            var layout = new DynamicLayout();

            layout.BeginHorizontal(true);
            layout.AddSpace();

            foreach (var label in GetFlagLabels())
            {
                layout.Add(label, false, true);
            }

            layout.EndHorizontal();

            return layout;
        }

        /// <summary>
        /// Builds the small right-aligned footer with version and Guid; double-clicking the Guid
        /// copies it to the clipboard.
        /// </summary>
        Control GetDiagnostics()
        {
            var version = new Label { TextColor = TS.Style.DisabledText, Font = ToolbarStyles.Font(8, FontStyle.None), TextAlignment = TextAlignment.Right };
            version.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.Version, DualBindingMode.TwoWay);

            var defaultString = new Label { TextColor = TS.Style.DisabledText, Font = ToolbarStyles.Font(8, FontStyle.None), TextAlignment = TextAlignment.Right };
            defaultString.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.IsDefault, DualBindingMode.TwoWay);

            var guid = new Label { TextColor = TS.Style.DisabledText, Font = ToolbarStyles.Font(8, FontStyle.None), TextAlignment = TextAlignment.Right };
            guid.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.Guid, DualBindingMode.TwoWay);

            guid.MouseDoubleClick += (s, e) => Clipboard.Instance.Text = guid.Text;

            var layout = new DynamicLayout
            {
                Spacing = new Size(4, 0)
            };

            layout.BeginHorizontal(false);
            layout.AddSpace();
            layout.Add(version, false, true);
            layout.Add(" ");
            layout.Add(guid, false, true);
            layout.EndHorizontal();

            return layout;
        }


        protected override void OnConfigureCell(CellEventArgs args, Control control)
        {
            // Sets the row as DataContext on every configure, which also fires the panel's content
            // update.
            control.DataContext = args.Item;

            if (control is Panel panel && args.Item is RuiDataContext model)
            {
                var viewToolbars = panel.FindChild<Button>("toolbars");
                // The counts are not bound, so the button texts are rewritten here each time a row
                // is shown.
                viewToolbars.Text = string.Format(Localization.LocalizeString("Toolbars ({0})", 4978), model.ToolbarCount);

                var viewGroups = panel.FindChild<Button>("groups");
                viewGroups.Text = string.Format(Localization.LocalizeString("Toolbar Groups ({0})", 5407), model.GroupCount);
            }
        }
    }
}

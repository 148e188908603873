/*
 * Builds a dialog that lists commands in a searchable, filterable grid, with a nested view model
 * that supplies the rows. On construction the view model first indexes toolbar macros by the
 * command words they contain, then collects plug-in and Rhino command names into a lowercased
 * index, attaching lazily loaded toolbar icons from that macro index. Each change to the search
 * text or a filter flag rebuilds OrderedCommands from the index and raises a change notification.
 * The dialog binds its controls one way to these view model properties, so values flow from the
 * view model into the controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.PlugIns;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal;

class NewCommandList : Dialog
{

    SearchBox SearchBox { get; }
    TableLayout? FilterRow { get; set; }
    GridView CommandList { get; }
    TableLayout? ButtonRow { get; set; }
    Button SaveButton { get; }
    Button? DoneButton { get; set; }

    CheckBox IncludeTestCommands { get; }
    CheckBox IncludeHiddenCommands { get; }
    CheckBox OnlyRhinoCommands { get; }

    /// <summary>
    /// Builds the filter row, button row and a vertical layout of search box, filters, grid and
    /// buttons, then wires events and bindings; the controls placed here must already exist when it
    /// runs.
    /// </summary>
    void InitialiseLayout()
    {
        DefaultButton = DoneButton;
        FilterRow = new()
        {
            Rows =
            {
                new TableRow(
                    IncludeTestCommands,
                    IncludeHiddenCommands,
                    OnlyRhinoCommands,
                    null),
            },
        };
        ButtonRow = new()
        {
            Rows =
            {
                new TableRow(
                    SaveButton,
                    null,
                    DoneButton),
            },
        };

        var layout = new DynamicLayout();
        // Padding and spacing apply to the whole vertical group, so every row below gets the same
        // 8-pixel gaps.
        layout.BeginVertical(
            padding: new Padding(8),
            spacing: new Size(8, 8),
            xscale: true,
            yscale: true);

        layout.Add(SearchBox, xscale: true, yscale: false);
        layout.Add(FilterRow, xscale: true, yscale: false);
        layout.Add(CommandList, xscale: true, yscale: true);  // Command list should take up most space, so add true x and y scale.
        layout.Add(ButtonRow, xscale: true, yscale: false);

        layout.EndVertical();

        Content = layout;
        InitializeBindings();
    }

    void InitializeBindings()
    {
        // Buttons need to be setup here
        SaveButton.Click += Save;
        DoneButton.Click += Done;

        // One-way bindings copy view model values into the controls and read them from the
        // DataContext at the time the binding is evaluated.
        SearchBox.BindDataContext(
            s => s.Text,
            (NewCommandListViewModel vm) => vm.SearchString,
            DualBindingMode.OneWay);

        CommandList.BindDataContext(
            cl => cl.DataStore,
            (NewCommandListViewModel vm) => vm.OrderedCommands,
            DualBindingMode.OneWay);

        // Checkboxes want a nullable boolean, so the view model's boolean is converted.
        IncludeTestCommands.BindDataContext(
            c => c.Checked,
            Binding.Property((NewCommandListViewModel vm) => vm.IncludeTestCommands).ToBool(true, false, false),
            DualBindingMode.OneWay);

        IncludeHiddenCommands.BindDataContext(
            c => c.Checked,
            Binding.Property((NewCommandListViewModel vm) => vm.IncludeHiddenCommands).ToBool(true, false, false),
            DualBindingMode.OneWay);

        // This checkbox is bound to IncludeNonRhinoCommands with inversion, so it shows checked
        // when non-Rhino commands are excluded.
        OnlyRhinoCommands.BindDataContext(
            c => c.Checked,
            Binding.Property((NewCommandListViewModel vm) => vm.IncludeNonRhinoCommands).ToBool(false, true, true),
            DualBindingMode.OneWay);
    }

    void Save(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The Done button and the default button both close the dialog.
    /// </summary>
    void Done(object sender, EventArgs e) => Close();

    /// <summary>
    /// One grid row; the icon is only created when Icon is first read, so building many items does
    /// not load any images.
    /// </summary>
    record CommandItem
    {
        public Lazy<Icon>? LazyIcon { get; set; }

        public Icon? Icon => LazyIcon?.Value;

        public string Name { get; set; } = string.Empty;

        public string Source { get; set; } = string.Empty;

        public bool IsTestCommand { get; set; }

        public bool IsHiddenCommand { get; set; }

        public bool IsLoaded { get; set; }
    }

    class NewCommandListViewModel : ViewModel
    {
        /// <summary>
        /// Keys are lowercased command names and values are the display items. For a plug-in
        /// command name that repeats, the first item is kept.
        /// </summary>
        public Dictionary<string, CommandItem> IndexedItems { get; } = new();

        /// <summary>
        /// Maps each lowercased word found in toolbar macro scripts to the macros that contain it;
        /// a macro appears once per occurrence of the word.
        /// </summary>
        Dictionary<string, List<ToolbarMacro>?> IconCache { get; } = new();

        /// <summary>
        /// Each filter setter stores the flag, rebuilds the visible list and then notifies the
        /// binding, so OrderedCommands is already current when the checkbox updates.
        /// </summary>
        public bool IncludeTestCommands
        {
            get => PrivateIncludeTestCommands;
            set
            {
                PrivateIncludeTestCommands = value;
                UpdateCommands();
                RaisePropertyChanged(nameof(IncludeTestCommands));
            }
        }

        public bool IncludeHiddenCommands
        {
            get => PrivateIncludeHiddenCommands;
            set
            {
                PrivateIncludeHiddenCommands = value;
                UpdateCommands();
                RaisePropertyChanged(nameof(IncludeHiddenCommands));
            }
        }

        public bool IncludeNonRhinoCommands
        {
            get => PrivateIncludeNonRhinoCommands;
            set
            {
                PrivateIncludeNonRhinoCommands = value;
                UpdateCommands();
                RaisePropertyChanged(nameof(IncludeNonRhinoCommands));
            }
        }

        public string SearchString
        {
            get => PrivateSearchString;
            set
            {
                // Changes in case alone are ignored, because matching is done in lowercase anyway;
                // only the command list is refreshed here.
                if (string.Equals(PrivateSearchString, value, StringComparison.OrdinalIgnoreCase))
                    return;
                PrivateSearchString = value;
                UpdateCommands();
            }
        }

        bool PrivateIncludeTestCommands { get; set; } = true;

        bool PrivateIncludeHiddenCommands { get; set; } = true;

        bool PrivateIncludeNonRhinoCommands { get; set; } = true;

        string PrivateSearchString { get; set; } = string.Empty;


        /// <summary>
        /// Keeps an item only if its lowercased key contains the lowercased search text and it
        /// passes the hidden, test and non-Rhino flags. For example, the search "Line" becomes
        /// "line" and matches the keys "line" and "polyline"; an empty search matches every key.
        /// </summary>
        void UpdateCommands()
        {
            var commands = new List<CommandItem>(IndexedItems.Count);
            foreach (var pair in IndexedItems)
            {
                if (!pair.Key.Contains(SearchString.ToLowerInvariant()))
                    continue;
                if (pair.Value.IsHiddenCommand && !IncludeHiddenCommands)
                    continue;
                if (pair.Value.IsTestCommand && !IncludeTestCommands)
                    continue;
                // Only items whose Source is exactly "Rhino", compared case-sensitively, count as
                // Rhino commands here.
                if (!pair.Value.Source.Equals("Rhino") && !IncludeNonRhinoCommands)
                    continue;

                commands.Add(pair.Value);
            }

            // A new collection replaces the old one rather than being edited in place, so the grid
            // receives a fresh DataStore on each notification.
            OrderedCommands = new(commands.OrderBy(i => i.Name));
            RaisePropertyChanged(nameof(OrderedCommands));
        }

        public ObservableCollection<CommandItem> OrderedCommands { get; set; }


        public NewCommandListViewModel()
        {
            Load();
        }

        /// <summary>
        /// The order matters: the macro index must be filled before commands are loaded, because
        /// icons are looked up while each item is created.
        /// </summary>
        public void Load()
        {
            GetMacrosWithCommands();
            LoadCommands();
            UpdateCommands();
        }

        /// <summary>
        /// Walks every toolbar in the global cache and indexes the scripts of both the left and
        /// right macro of each item, skipping empty scripts.
        /// </summary>
        void GetMacrosWithCommands()
        {
            var globalMacros = RuiCache.GlobalInstance.Files;
            foreach (var globalMacro in globalMacros)
            {
                foreach (var toolbar in globalMacro.Toolbars)
                {
                    foreach (var i in toolbar.Items)
                    {
                        Handle(i.Left);

                        Handle(i.Right);

                        continue;

                        void Handle(ToolbarMacro? macro)
                        {
                            if (!string.IsNullOrEmpty(macro?.Script))
                            {
                                var commands = GetCommandsFromMacro(macro.Script);
                                Add(commands, macro);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends the macro under every token, so a token repeated in one script adds the same
        /// macro again.
        /// </summary>
        void Add(List<string> lines, ToolbarMacro macro)
        {
            foreach (var line in lines)
            {
                if (!IconCache.TryGetValue(line, out var macros))
                    IconCache[line] = macros = new();

                macros.Add(macro);
            }
        }

        /// <summary>
        /// Lowercases the script, splits on each whitespace character, strips non-word characters,
        /// then underscores and exclamation marks. For example, "!_Line _Pause" becomes ["line",
        /// "pause"]. A token that would end up empty, such as "!", is left unchanged, and
        /// consecutive spaces leave empty entries.
        /// </summary>
        static List<string> GetCommandsFromMacro(string macro)
        {
            var splitMacro = Regex.Split(macro.ToLowerInvariant(), @"\s").ToList();

            for (var i = 0; i < splitMacro.Count; i++)
            {
                string s = splitMacro[i];
                // Removes the dash, underscore, and exclamation.
                s = Regex.Replace(s, @"[\W]+", "");
                s = s.Replace("_", "");
                s = s.Replace("!", "");
                if (!string.IsNullOrEmpty(s))
                    splitMacro[i] = s;
            }

            return splitMacro;
        }

        void LoadCommands()
        {
            // Starts with every Rhino command name; names claimed by a plug-in are removed below,
            // so only the remaining ones are attributed to Rhino.
            var rhinoCommands = Rhino.Commands.Command.GetCommandNames(true, true).ToHashSet();

            var i = PlugIn.GetInstalledPlugIns();
            foreach (var key in i.Keys)
            {
                var info = PlugIn.GetPlugInInfo(key);

                // The hashset gets rid of duplicate command names.
                foreach (var commandNameString in info.CommandNames.ToHashSet())
                {
                    // Removal uses the set's default, case-sensitive comparison, so only an exact
                    // name match is taken away from the Rhino list.
                    rhinoCommands.Remove(commandNameString);

                    var item = new CommandItem
                    {
                        Name = commandNameString,
                        Source = info.Name,
                        IsTestCommand = commandNameString.StartsWith("Test", StringComparison.OrdinalIgnoreCase),
                        IsLoaded = info.IsLoaded,
                    };

                    // Gets the icon of the command, and if it exists, adds it to the CommandItem record.
                    if (TryGetIconForCommand(commandNameString, out var icons) && icons.Count > 0)
                        item.LazyIcon = icons.FirstOrDefault();

                    // Finally, adds the item to the list. Note that the key, which is the command name, is lowercased.
                    if (!IndexedItems.ContainsKey(commandNameString.ToLowerInvariant()))
                        IndexedItems.Add(commandNameString.ToLowerInvariant(), item);
                }
            }

            // Rhino items are added after every plug-in item, using the same lowercased key scheme
            // and icon lookup.
            foreach (var commandNameString in rhinoCommands)
            {
                var item = new CommandItem
                {
                    Name = commandNameString,
                    Source = "Rhino",
                    IsLoaded = true,
                    IsHiddenCommand = false,
                    IsTestCommand = commandNameString.StartsWith("Test", StringComparison.OrdinalIgnoreCase),
                };

                if (TryGetIconForCommand(commandNameString, out var icons) && icons.Count > 0)
                    item.LazyIcon = icons.FirstOrDefault();

                IndexedItems.Add(commandNameString.ToLowerInvariant(), item);
            }
        }

        /// <summary>
        /// Gets the icons of the toolbar items whose macros use the given command.
        /// </summary>
        /// <param name="command">The command to search for.</param>
        /// <param name="icons">The lazy-loaders for the icons of the given command, if found.</param>
        /// <returns>True if the command was found and at least one icon could be loaded, false otherwise.</returns>
        bool TryGetIconForCommand(string command, out List<Lazy<Icon>> icons)
        {
            icons = new();
            // Looks up the lowercased command, so it matches the lowercased tokens stored in the
            // macro index.
            if (IconCache.TryGetValue(command.ToLowerInvariant(), out var macros))
            {
                if (macros is null)
                    return false;
                foreach (var macro in macros)
                {
                    // Only macros owned by a toolbar item give an icon; the 16-pixel icon and the
                    // dark-mode check are evaluated when the lazy value is first read, not here.
                    if (macro.Parent is ToolbarItem item)
                        icons.Add(new(() => item.Icon.GetIcon(16, Rhino.Runtime.HostUtils.RunningInDarkMode)));

                }
                
            }
            // Returns true only when at least one icon loader was collected; callers then take the
            // first one.
            return icons is not null && icons.Count > 0;
        }
    }
}

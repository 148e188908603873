/*
 * Shows one display mode's general settings as five collapsible sections that share a single view
 * model, and tracks whether they, or four child pages (grid, objects, shadows, other settings),
 * are modified. On Windows the child pages are built in NewHost as host children and reached
 * through Host.Children by position; on macOS they are reached through the Page1 to Page4 fields.
 * RhinoView.Modified refreshes the controls unless the view model has announced StopListener, and
 * an EnableDisableControls notification recomputes the modified state and navigation styling. A
 * clone of the view model taken at construction is written back on cancel under Windows, and flag
 * fields keep each event handler from being attached twice.
 */
#pragma warning disable 1591

using System.ComponentModel;
using Rhino.UI.Controls;
using Rhino.UI.ObjectProperties;
using Rhino.Display;
using Rhino.Commands;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Color = System.Drawing.Color;

namespace Rhino.UI.Internal.OptionsPages
{
    class GeneralAttributesOptionsPage : Panel, IOptionsPage
    {
        private DisplayAttributesOptionsViewModel m_viewModel;
        /// <summary>
        /// Display mode list; on macOS the item whose Id matches this page's mode gets its Modified
        /// flag set from CheckModified.
        /// </summary>
        private readonly DisplayModeList m_tree;
        private EtoCollapsibleSectionHolder m_holder;
        private OptionsSection m_section1;
        private ViewportSettingsSection m_section2;
        private ShadingSection m_section3;
        private VisibilitySection m_section4;
        private LightingSchemeSection m_section5;

        public string Name { get; set; }
        public DisplayAttributesOptionsViewModel ViewModel => m_viewModel;
        /// <summary>
        /// Snapshot of the view model before any edits, used by OnCancel to restore viewport
        /// properties.
        /// </summary>
        private DisplayAttributesOptionsViewModel RestoreViewModel;
        /// <summary>
        /// Page1 to Page4 are the child pages used on the macOS paths of CheckModified and
        /// OnDefaults; Windows reads the same pages from Host.Children instead.
        /// </summary>
        public GridAttributesOptionsPage Page1;
        public ObjectsAttributesOptionsPage Page2;
        public ShadowsAttributesOptionsPage Page3;
        public OtherSettingsAttributesOptionsPage Page4;
        /// <summary>
        /// Host is set once in the constructor; CheckModified and OnDefaults on Windows read its
        /// Children, EnableDisableControls checks it for null first.
        /// </summary>
        OptionsPageHost Host { get; }

        /// <summary>
        /// Creates the page host; child pages are created on Windows only.
        /// </summary>
        public static OptionsPageHost NewHost(uint doc_sn, DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm, DisplayModeList tree)
        {
            // Child pages exist only on Windows; elsewhere null is passed, so the host has no
            // children.
            var pages = HostUtils.RunningOnWindows
                ? CreateChildPages(doc_sn, dmd, vm).ToArray()
                : null;
            // The factory lambda hands the new host to the page constructor, so the page's Host
            // refers back to this host.
            return new OptionsPageHost(OptionsDialogPage.PageType.Document, dmd.LocalName,
                dmd.EnglishName, ResourceIds.Tabs_TabDisplaySvg, true, false,
                host => new GeneralAttributesOptionsPage(host, vm, dmd, tree),
                pages) {Modified = true, DisplayModeId = dmd.Id};
        }

        /// <summary>
        /// When set, receives the page's modified state from CheckModified and
        /// EnableDisableControls.
        /// </summary>
        public DisplayModeListItem DMLI;
        List<IOptionsPage> m_childrenDictionary = new List<IOptionsPage>();

        private static List<OptionsDialogPage> CreateChildPages(uint doc_sn, DisplayModeDescription mode, DisplayAttributesOptionsViewModel vm)
        {
            // The order matters: CheckModified and OnDefaults read Host.Children at indexes 0 to 3
            // and cast them to grid, objects, shadows and other settings pages in this order.
            List<OptionsDialogPage> pages = new List<OptionsDialogPage>
            {
                GridAttributesOptionsPage.NewHost(doc_sn, mode, vm),
                ObjectsAttributesOptionsPage.NewHost(doc_sn, mode, vm),
                ShadowsAttributesOptionsPage.NewHost(doc_sn, mode, vm),
                OtherSettingsAttributesOptionsPage.NewHost(doc_sn, mode, vm)
            };
            return pages;
        }

        /// <summary>
        /// Constructor for the Mac, added as a child to the VisualAttributesOptionsPage using NavigateToPage.
        /// </summary>
        public GeneralAttributesOptionsPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeDescription dmd, DisplayModeList tree)
        {
            Host = host;
            m_tree = tree;
            DataContext = vm;
            RestoreViewModel = new DisplayAttributesOptionsViewModel();
            // The clone is taken before controls are populated or hooked, so it holds the state
            // the user started editing from.
            RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();
            Name = dmd.EnglishName;
            m_viewModel = vm;
            if (HostUtils.RunningOnOSX)
                CreateChildDictionary(dmd);
            // Sections must exist before layout places m_holder, and the view model is hooked
            // last, so a notification cannot reach EnableDisableControls while the m_section
            // fields are still null.
            InitializeControls();
            InitializeLayout();
            PopulateControls();
            RegisterViewModel();
        }

        /// <summary>
        /// Reacts to only three property names; all other view model notifications are ignored
        /// here.
        /// </summary>
        private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("StopListener"))
            {
                // While set, RhinoView_Changed skips PopulateControls, so view changes made by the
                // view model itself do not trigger a refresh.
                stop_listener = true;
                return;
            }

            if (e.PropertyName.Equals("StartListener"))
            {
                stop_listener = false;
                return;
            }

            if (e.PropertyName.Equals("EnableDisableControls"))
            {
                EnableDisableControls();
                // EnableDisableControls looks only at the five sections, so this follows it to
                // include the child pages in the result.
                CheckIfPageIsModified();
            }
        }

        /// <summary>
        /// Runs CheckModified, which also restyles the navigation text on Windows, then on macOS
        /// copies the result to the first tree item whose display mode Id matches.
        /// </summary>
        private void CheckIfPageIsModified()
        {
            var modified = CheckModified();

            if (!HostUtils.RunningOnOSX || m_tree.List == null) return;
            foreach (var dmli in m_tree.List)
            {
                if (dmli.Value.Id != ViewModel.DisplayModeDescription.Id)
                    continue;
                dmli.Value.Modified = modified;
                break;
            }
        }

        /// <summary>
        /// Non-built-in modes always report false. On macOS the five sections and Page1 to Page4
        /// are combined and written to DMLI; on Windows the sections and the four host children are
        /// combined and the navigation text is styled to match.
        /// </summary>
        public bool CheckModified()
        {
            if (!m_viewModel.BuiltIn) return false;

            if (HostUtils.RunningOnOSX)
            {
                var modified = false;

                // Each section's check is called before the OR, so none is skipped by
                // short-circuiting.
                var c1 = m_section1.CheckModified();
                var c2 = m_section2.CheckModified();
                var c3 = m_section3.CheckModified();
                var c4 = m_section4.CheckModified();
                var c5 = m_section5.CheckModified();

                if (c1 || c2 || c3 || c4 || c5)
                {
                    modified = true;
                }

                if (Page1.CheckModified())
                    modified = true;
                if (Page2.CheckModified())
                    modified = true;
                if (Page3.CheckModified())
                    modified = true;
                if (Page4.CheckModified())
                    modified = true;

                if (DMLI != null)
                    DMLI.Modified = modified;

                return modified;
            }

            var b1 = m_section1.CheckModified();
            var b2 = m_section2.CheckModified();
            var b3 = m_section3.CheckModified();
            var b4 = m_section4.CheckModified();
            var b5 = m_section5.CheckModified();

            // Indexes 0 to 3 follow the order in CreateChildPages; each child host's PageControl
            // is cast to the page type created at that position.
            var s = Host.Children.ElementAt(0) as OptionsPageHost;
            var d = s.PageControl as GridAttributesOptionsPage;
            var g1 = d.CheckModified();

            var x = Host.Children.ElementAt(1) as OptionsPageHost;
            var y = x.PageControl as ObjectsAttributesOptionsPage;
            var g2 = y.CheckModified();

            var a = Host.Children.ElementAt(2) as OptionsPageHost;
            var b = a.PageControl as ShadowsAttributesOptionsPage;
            var g3 = b.CheckModified();

            var w = Host.Children.ElementAt(3) as OptionsPageHost;
            var v = w.PageControl as OtherSettingsAttributesOptionsPage;
            var g4 = v.CheckModified();

            if (b1 || b2 || b3 || b4 || b5)
            {
                // A lighter blue, 72, 137, 255, is used in dark mode and plain blue otherwise; the
                // same styling is applied for child-page changes below.
                Host.NavigationTextColor = HostUtils.RunningInDarkMode
                    ? Color.FromArgb(72, 137, 255)
                    : Color.Blue;
                Host.NavigationTextIsBold = true;
                return true;
            }

            // Child pages alone are enough to mark this page, even when none of its own sections
            // changed.
            if (g1 || g2 || g3 || g4)
            {
                Host.NavigationTextColor = HostUtils.RunningInDarkMode
                    ? Color.FromArgb(72, 137, 255)
                    : Color.Blue;
                Host.NavigationTextIsBold = true;
                return true;
            }

            // Color.Empty removes the custom color so the navigation text returns to its default
            // look.
            Host.NavigationTextColor = Color.Empty;
            Host.NavigationTextIsBold = false;
            return false;

        }

        /// <summary>
        /// Uses each section's Modified property rather than CheckModified, so child pages do not
        /// affect the styling or DMLI value set here.
        /// </summary>
        private void EnableDisableControls()
        {
            var s1 = m_section1.Modified;
            var s2 = m_section2.Modified;
            var s3 = m_section3.Modified;
            var s4 = m_section4.Modified;
            var s5 = m_section5.Modified;

            // Non-built-in modes leave the navigation styling and DMLI untouched.
            if (!m_viewModel.BuiltIn) return;

            if (Host != null)
            {
                if (s1 || s2 || s3 || s4 || s5)
                {
                    Host.NavigationTextColor = HostUtils.RunningInDarkMode
                        ? Color.FromArgb(72, 137, 255)
                        : Color.Blue;
                    Host.NavigationTextIsBold = true;
                }
                else
                {
                    Host.NavigationTextColor = Color.Empty;
                    Host.NavigationTextIsBold = false;
                }
            }

            if (DMLI != null)
                DMLI.Modified = s1 || s2 || s3 || s4 || s5;

        }

        /// <summary>
        /// Toggled by the StopListener and StartListener notifications from the view model.
        /// </summary>
        bool stop_listener;
        /// <summary>
        /// Records whether RhinoView.Modified is hooked, so register and unregister calls can
        /// repeat without double-attaching or detaching.
        /// </summary>
        bool m_view_hook;
        bool m_viewmodel_hook;

        /// <summary>
        /// Handles RhinoView.Modified and reloads the view model's data into the controls unless
        /// listening is paused.
        /// </summary>
        private void RhinoView_Changed(object sender, ViewEventArgs e)
        {
            if (stop_listener)
                return;
            PopulateControls();
        }

        void CreateChildDictionary(DisplayModeDescription mode)
        {
        }

        void InitializeControls()
        {
            m_holder = new EtoCollapsibleSectionHolder();
            // One label column group is passed to all five sections.
            var group = new SettingsList.LabelColumnGroup();

            m_section1 = new OptionsSection(Host, m_viewModel, group, m_tree);
            m_section2 =new ViewportSettingsSection(Host, m_viewModel, group);
            m_section3 = new ShadingSection(Host, m_viewModel, group);
            m_section4 = new VisibilitySection(Host, m_viewModel, group);
            m_section5 = new LightingSchemeSection(Host, m_viewModel, group);

            // Any property change on a section, whatever its name, reruns EnableDisableControls.
            m_section1.PropertyChanged += ModifiedChanged;
            m_section2.PropertyChanged += ModifiedChanged;
            m_section3.PropertyChanged += ModifiedChanged;
            m_section4.PropertyChanged += ModifiedChanged;
            m_section5.PropertyChanged += ModifiedChanged;

            m_holder.Add(m_section1);
            m_holder.Add(m_section2);
            m_holder.Add(m_section3);
            m_holder.Add(m_section4);
            m_holder.Add(m_section5);
            DisplayAttributesOptionsPage.MatchSectionsToPageBackground(m_holder, m_section1, m_section2, m_section3, m_section4, m_section5);
        }

        private void ModifiedChanged(object sender, PropertyChangedEventArgs e)
        {
            EnableDisableControls();
        }

        void InitializeLayout()
        {
            var table = new TableLayout
            {
                Padding = 4,
                Spacing = new Size(4, 4),
                Rows = {new TableRow(m_holder)}
            };

            // Fixed height of 500 for the table holding the sections.
            table.Height = 500;
            Content = table;
        }

        /// <summary>
        /// Registers view changed events.
        /// </summary>
        public void RegisterViewChanged()
        {
            if (m_view_hook) return;
            RhinoView.Modified += RhinoView_Changed;
            m_view_hook = true;
        }

        /// <summary>
        /// Unregisters view changed events.
        /// </summary>
        public void UnRegisterViewChanged()
        {
            if (!m_view_hook) return;
            RhinoView.Modified -= RhinoView_Changed;
            m_view_hook = false;
        }

        /// <summary>
        /// Registers view model events.
        /// </summary>
        public void RegisterViewModel()
        {
            if (m_viewmodel_hook) return;
            m_viewModel.PropertyChanged += ViewModelChanged;
            m_viewmodel_hook = true;
        }

        /// <summary>
        /// Unregisters view model events.
        /// </summary>
        public void UnRegisterViewModel()
        {
            if (!m_viewmodel_hook) return;
            m_viewModel.PropertyChanged -= ViewModelChanged;
            m_viewmodel_hook = false;
        }

        /// <summary>
        /// Controls are bound to the view model, so asking it to display its data refreshes them.
        /// </summary>
        void PopulateControls()
        {
            ViewModel.DisplayData();
        }

        public string HelpUrl => "DocumentProperties/Display.htm";

        /// <summary>
        /// Hooks view and view model events, refreshes, lets the macOS sections and child pages run
        /// their own show logic, then recomputes the modified state; always returns true.
        /// </summary>
        public bool OnShowPage()
        {
            RegisterViewChanged();
            RegisterViewModel();
            PopulateControls();

            if (HostUtils.RunningOnOSX)
            {
                m_section1.OnShowPage();
                m_section2.OnShowPage();
                m_section3.OnShowPage();
                m_section4.OnShowPage();
                m_section5.OnShowPage();
            }

            if (HostUtils.RunningOnOSX)
            {
                foreach (var page in m_childrenDictionary)
                    page.OnShowPage();
            }

            CheckModified();
            return true;
        }

        public void InitializeViewModel()
        {
            ViewModel.InitializeViewModel();
        }

        /// <summary>
        /// Only the view hook is removed; the view model hook stays so later notifications still
        /// update this page.
        /// </summary>
        public bool OnHidePage()
        {
            UnRegisterViewChanged();
            return true;
        }

        public bool OnApply()
        {
            UnRegisterViewChanged();
            return true;
        }

        /// <summary>
        /// Resets the view model to the state it was in when the user started the editing process.
        /// </summary>
        public void OnCancel()
        {
            // The snapshot's do_not_write_data is cleared only for this call and then left set to
            // true.
            if (ObjectProperties.HostUtilsRunningOn.Windows)
            {
                RestoreViewModel.do_not_write_data = false;
                RestoreViewModel.ModifyViewportProperties(null, true);
                RestoreViewModel.do_not_write_data = true;
            }

            UnRegisterViewChanged();
            UnRegisterViewModel();
        }

        /// <summary>
        /// Both hooks are dropped first so the resets below do not trigger refreshes or restyling
        /// midway; they are restored at the end.
        /// </summary>
        public void OnDefaults()
        {
            UnRegisterViewChanged();
            UnRegisterViewModel();

            if (ObjectProperties.HostUtilsRunningOn.OSX)
            {
                var list_item = m_tree.SelectedItem;
                if (list_item != null)
                {
                    // If the selected tree item is this page type, the general sections and all
                    // four child pages are reset; any other options page resets only itself, with
                    // the view model hook restored first so its changes still reach this page.
                    if (list_item.Content is GeneralAttributesOptionsPage)
                    {
                        SetGeneralPageDefaults();

                        Page1.OnDefaults();
                        Page2.OnDefaults();
                        Page3.OnDefaults();
                        Page4.OnDefaults();
                    }
                    else if (list_item.Content is IOptionsPage user_control)
                    {
                        RegisterViewModel();
                        user_control.OnDefaults();
                    }
                }
            }

            if (HostUtils.RunningOnWindows)
            {
                SetGeneralPageDefaults();

                var s = Host.Children.ElementAt(0) as OptionsPageHost;
                var d = s.PageControl as GridAttributesOptionsPage;
                d.OnDefaults();

                var x = Host.Children.ElementAt(1) as OptionsPageHost;
                var y = x.PageControl as ObjectsAttributesOptionsPage;
                y.OnDefaults();

                var a = Host.Children.ElementAt(2) as OptionsPageHost;
                var b = a.PageControl as ShadowsAttributesOptionsPage;
                b.OnDefaults();

                var z = Host.Children.ElementAt(3) as OptionsPageHost;
                var c = z.PageControl as OtherSettingsAttributesOptionsPage;
                c.OnDefaults();
            }

            // Recomputes the modified state once all resets are done.
            CheckIfPageIsModified();
            RegisterViewChanged();
            RegisterViewModel();
        }

        /// <summary>
        /// Skipped unless the mode has built-in defaults. do_not_write_data is set while each
        /// section resets, then cleared before one ModifyViewportProperties call.
        /// </summary>
        void SetGeneralPageDefaults()
        {
            if (!m_viewModel.BuiltInDefaults) return;
            m_viewModel.do_not_write_data = true;
            m_section1.SetDefaults();
            m_section2.SetDefaults();
            m_section3.SetDefaults();
            m_section4.SetDefaults();
            m_section5.SetDefaults();

            m_viewModel.do_not_write_data = false;
            m_viewModel.ModifyViewportProperties(null, true);
        }

        public void OnHelp()
        {
            RhinoHelp.Show("Options/View_Displaymode_Options.htm");
        }

        /// <summary>
        /// No scripted form exists; it reports success without doing anything.
        /// </summary>
        public Result RunScript(RhinoDoc doc, RunMode mode)
        {
            return Result.Success;
        }

        protected override void Dispose(bool disposing)
        {
            // RhinoView.Modified is a static event, so without unhooking it would keep a reference
            // to this page after disposal.
            UnRegisterViewChanged();
            UnRegisterViewModel();
            base.Dispose(disposing);
        }
    }
}

/*
 * Builds two Object Manager sections for block definition nodes. The Properties section edits the
 * definition's name and description and shows a preview image. The Hyperlink section edits its URL
 * and link description and has a button that opens the URL. Two text controls wrap Eto text
 * fields: they set a Changed flag on every edit and raise a commit notification only on losing
 * focus or, for the single-line box, on Enter. Each section's DisplayData detaches its handlers,
 * loads values for the selection, clears the Changed flags and reattaches the handlers, so loading
 * never writes back; committed user text then goes to the base class's parameter setters.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.ObjectManager;
using Rhino.Runtime;
using Rhino.UI.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Rhino.Resources;

namespace Rhino.UI.ObjectManager
{
#pragma warning disable 1591 // Disable missing XML comments warning

    /// <summary>
    /// Single-line text box that reports every edit as "TextChanged" and, once per run of edits,
    /// reports "TextChangedCommit" when focus leaves or Enter is pressed; listeners filter on the
    /// property name.
    /// </summary>
    internal class TextBoxWithChangedEvent : TextBox
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// True between an edit and its commit; callers reset it after setting Text from code so
        /// that loaded text is not later committed as a user edit.
        /// </summary>
        public bool Changed
        {
            get;
            set;
        }

        void OnPropertyChanged([CallerMemberName]string memberName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(memberName));
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Commits only if something was edited since the last commit, so tabbing through an
            // untouched box writes nothing.
            if (Changed)
            {
                Changed = false;
                OnPropertyChanged("TextChangedCommit");
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            switch (e.Key)
            {
                // Enter commits without leaving the box; clearing Changed first keeps the next
                // focus loss from committing the same text again.
                case Eto.Forms.Keys.Enter:
                    if (Changed)
                    {
                        Changed = false;
                        OnPropertyChanged("TextChangedCommit");
                    }
                    break;
                default:

                    break;

            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Changed = true;
            OnPropertyChanged("TextChanged");
        }

    }

    /// <summary>
    /// Multi-line counterpart that raises one notification on losing focus after an edit; Enter
    /// does not commit here, and a text change only sets the flag.
    /// </summary>
    internal class TextAreaWithChangedEvent : TextArea
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public bool Changed
        {
            get;
            set;
        }

        void OnPropertyChanged([CallerMemberName]string memberName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(memberName));
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (Changed)
            {
                Changed = false;
                // No name is passed, so CallerMemberName supplies OnLostFocus; the description
                // handler does not look at it.
                OnPropertyChanged();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Changed = true;
        }

    }

    /// <summary>
    /// Properties section for block definition nodes: an editable name, a description and a preview
    /// image, plus a pop-out button that opens the same editor in a modal dialog.
    /// </summary>
    [System.Runtime.InteropServices.Guid("625C1142-CB50-4EA5-BBDE-9DE3DB3E47D2")]
    internal class ObjectManagerBlockDefinitionPropertiesSection : ObjectManagerBlockDefinitionSection
    {
        public ObjectManagerBlockDefinitionPropertiesSection()
        {
            InitializeComponents();
            InitializeLayout();
            RegisterEvents();
        }


        /// <summary>
        /// Setting this rebuilds the layout, because the modal form leaves out the pop-out button.
        /// </summary>
        internal override bool IsHostedInModalDialog
        {
            get { return base.IsHostedInModalDialog; }
            set
            {
                base.IsHostedInModalDialog = value;
                InitializeLayout();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // In the modal dialog the preview is 40 percent of the section width, e.g. a 500 pixel
            // section gives a 200 pixel preview; when docked it keeps its fixed size.
            if (IsHostedInModalDialog && m_preview != null)
            {
                // Width of the modal dialog
                m_preview.Width = (int)(this.Width * 0.4);
            }
        }


        public override LocalizeStringPair Caption
        {
            get
            {
                return new LocalizeStringPair("Properties", Localization.LocalizeString("Properties", 2813));
            }
        }

        /// <summary>
        /// Adds two pixels, matching Content's one pixel padding on each side; on Windows the total
        /// is scaled by the parent window's logical pixel size, e.g. content 100 high at scale 1.5
        /// gives (100 + 2) * 1.5 = 153, and with no parent window the scale is 1.
        /// </summary>
        public override int SectionHeight
        {
            get
            {
                if (HostUtils.RunningOnWindows)
                {
                    float scale = ParentWindow != null ? ParentWindow.LogicalPixelSize : 1;
                    return (int)((Content.Height + 2) * scale);
                }
                return Content.Height + 2;
            }
        }

        void InitializeComponents()
        {
            // Marks definition nodes as a supported node type for this section.
            SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.DefinitionNodeType), true);

            m_name_edit = new TextBoxWithChangedEvent
            {
                PlaceholderText = Localization.LocalizeString("Name", 2814)
            };

            m_preview = new ImageView
            {
                Size = new Size(100, 100)
            };

            // Wrapping is off when hosted in Rhino and on elsewhere.
            m_desc_edit = new TextAreaWithChangedEvent
            {
                AcceptsReturn = true,
                Wrap = !HostUtils.RunningInRhino,
            };

            var buttonSize = 18;

            // really ugly hack to make the SVG look similar to the other versions because rhino.
            if (HostUtils.RunningOnOSX)
            {
                buttonSize = 24;
            }

            m_popOut = new ImageButton
            {
                Image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(ResourceIds.Svg_BlockDefinitionPropertiesPopOutSvg, new Size(buttonSize, buttonSize)),
                ToolTip = Localization.LocalizeString("Pop out", 2815)
            };
            // Pop-out opens the modal editor on the same document and the current selection.
            m_popOut.Click += (s, e) => ModalDlg();
        }

        /// <summary>
        /// Rebuilds Content from the existing controls, so it can run again after
        /// IsHostedInModalDialog changes; only the docked form puts the pop-out button beside the
        /// name, and the preview sits in a bordered panel next to the description.
        /// </summary>
        void InitializeLayout()
        {
            var s = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

            var capture_img = new PanelWithBorder();
            capture_img.BorderColor = SystemColors.DisabledText;
            capture_img.BorderThickness = 2;
            capture_img.BackgroundColor = SystemColors.ControlBackground;
            capture_img.Content = new TableLayout
            {
                Padding = new Padding(0),
                Rows = { new TableRow(new TableCell(m_preview, false)) }
            };

            var layout1 = new TableLayout
            {
                Padding = new Padding(0),
                Spacing = s
            };

            if (!IsHostedInModalDialog)
            {
                layout1.Rows.Add(new TableRow(new TableCell(m_name_edit, scaleWidth: true), new TableCell(m_popOut)));
            }
            else
            {
                layout1.Rows.Add(new TableRow(m_name_edit));
            }

            var layout2 = new TableLayout
            {
                Padding = new Padding(0),
                Spacing = s,
                Rows = { new TableRow(new TableCell(m_desc_edit, scaleWidth: true), new TableCell(capture_img)) }
            };

            Content = new TableLayout
            {
                Padding = new Padding(1),
                Spacing = s,
                Rows = { layout1, layout2 }
            };
        }

        void ModalDlg()
        {
            ModalBlockDefinitionPropertiesDlg.Edit(NodeAccess.DocumentId, NodeAccess.SelectedNodes);
        }

        void RegisterEvents()
        {
            // The flag stops a second subscription, which would make each commit run twice.
            if (m_events_enabled)
                return;
            m_name_edit.PropertyChanged += OnNameTextChanged;
            m_desc_edit.PropertyChanged += OnDescriptionChanged;
            m_preview.MouseUp += OnMouseUpOnPreviewImage;
            m_events_enabled = true;
        }

        void UnregisterEvents()
        {
            if (!m_events_enabled)
                return;
            m_name_edit.PropertyChanged -= OnNameTextChanged;
            m_desc_edit.PropertyChanged -= OnDescriptionChanged;
            m_preview.MouseUp -= OnMouseUpOnPreviewImage;
            m_events_enabled = false;
        }

        /// <summary>
        /// Renders a preview only when exactly one node is selected, else returns null; it also
        /// returns null when the node yields no bitmap. The square size comes from the saved Object
        /// Manager settings, or is 512 by 512 in the modal dialog.
        /// </summary>
        Bitmap CreatePreview()
        {
            var nodes = NodeAccess.SelectedNodes;
            if (nodes.Count() == 1)
            {
                ObjectManagerPersistentSettings settings = new ObjectManagerPersistentSettings();
                settings.ReadFromSettings();

                System.Drawing.Size size = new System.Drawing.Size(settings.Size, settings.Size);
                // When in the modal dialog - create a larger preview.
                if (IsHostedInModalDialog)
                {
                    size = new System.Drawing.Size(512, 512);
                }

                var bitmap = nodes[0].Preview(size);
                if (bitmap != null)
                    return bitmap.ToEto();
            }
            return null;
        }

        public override void DisplayData()
        {
            // An unacceptable selection only disables the section and leaves the old values in the
            // controls.
            if (!AcceptableNodes)
            {
                this.Enabled = false;
                return;
            }

            // Handlers stay detached while the controls are filled, so setting Text cannot reach
            // the parameter setters.
            UnregisterEvents();
            this.Enabled = true;


            // One shared name is shown as is; mixed names, or no values at all (Distinct then
            // counts zero), leave the box empty with a placeholder, e.g. names A, A show A while
            // A, B show the placeholder.
            var names = GetPameter("block-def-name").ToList().ConvertAll(x => x.ToString());
            if (names.Distinct().Count() == 1)
            {
                m_name_edit.Text = names[0];
            }
            else
            {
                m_name_edit.Text = "";
                m_name_edit.PlaceholderText = Localization.LocalizeString("<varies>", 2816);
            }

            // Clears the flag set by the Text assignment above; without this, the next focus loss
            // would commit the loaded name back.
            m_name_edit.Changed = false;

            var descs = GetPameter("block-def-description").ToList().ConvertAll(x => x.ToString());
            if (descs.Distinct().Count() == 1)
            {
                m_desc_edit.Text = descs[0];
            }
            else
            {
                // Mixed descriptions blank the area without a placeholder.
                m_desc_edit.Text = "";
            }
            m_desc_edit.Changed = false;

            m_preview.Image = null;
            var image = CreatePreview();
            if (image != null)
            {
                m_preview.Image = image;
            }

            // A 100 by 100 gray bitmap stands in whenever no preview was made, e.g. when several
            // nodes are selected.
            if (m_preview.Image == null)
            {
                // create a gray placeholder if there was no image
                var image_blank = new Bitmap(100, 100, PixelFormat.Format32bppRgba);
                using (var graphics = new Graphics(image_blank))
                {
                    graphics.FillRectangle(Colors.Gray, new RectangleF(0, 0, image_blank.Width, image_blank.Height));
                }
                m_preview.Image = image_blank;
            }

            EnableDisableControls();
            RegisterEvents();
        }

        /// <summary>
        /// The name and preview are enabled only for a single selection; with nothing selected the
        /// controls keep their current state.
        /// </summary>
        public override void EnableDisableControls()
        {
            base.EnableDisableControls();

            int count = NodeAccess.SelectedNodes.Count();
            if (count <= 0)
            {
                return;
            }
            bool enable_preview = (count == 1);

            m_name_edit.Enabled = enable_preview;
            m_preview.Enabled = enable_preview;
        }

        /// <summary>
        /// A blank or whitespace name is refused with a warning box, and a missing document is
        /// refused silently; only a true result leads to a rename.
        /// </summary>
        bool VerifyBlockName(string new_name)
        {
            if (String.IsNullOrWhiteSpace(new_name))
            {
                MessageBox.Show(this, Localization.LocalizeString("Block name can't be blank", 2817), Localization.LocalizeString("Rename Block Error", 2818), MessageBoxButtons.OK, MessageBoxType.Warning);
                return false;
            }

            RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(NodeAccess.DocumentId);
            if (doc == null)
                return false;

            return true;
        }

        void OnNameTextChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keystrokes arrive as TextChanged and are ignored; only the commit on Enter or focus
            // loss tries the rename.
            if (e.PropertyName.CompareTo("TextChangedCommit") == 0)
            {
                if (VerifyBlockName(m_name_edit.Text) == true)
                    SetParameterAndCheckForNull("block-def-name", m_name_edit.Text);
            }
        }

        private void OnDescriptionChanged(object sender, EventArgs e)
        {
            // Runs on every notification from the text area, which fires only once after edits,
            // when it loses focus.
            SetParameterAndCommit("block-def-description", m_desc_edit.Text);
        }

        /// <summary>
        /// Shows the Object Manager settings context menu over the section and re-renders the
        /// preview when the menu closes, so settings read by CreatePreview, such as the preview
        /// size, are picked up.
        /// </summary>
        private void OnMouseUpOnPreviewImage(object sender, EventArgs e)
        {
            var settings = new ObjectManagerPersistentSettings();
            settings.ReadFromSettings();

            var menu = settings.ContextMenu();
            if (menu != null)
            {
                menu.Show(this);
                menu.Closed += (sender2, e2) =>
                {
                    var image = CreatePreview();
                    if (image != null)
                    {
                        m_preview.Image = image;
                    }
                };

            }
        }

        TextBoxWithChangedEvent m_name_edit;
        TextAreaWithChangedEvent m_desc_edit;
        ImageView m_preview;
        ImageButton m_popOut;
        /// <summary>
        /// True while the control handlers are attached; RegisterEvents and UnregisterEvents toggle
        /// it.
        /// </summary>
        bool m_events_enabled;
    }


    /// <summary>
    /// Hyperlink section for block definition nodes: URL and link description boxes that commit on
    /// Enter or focus loss, and a Test button that opens the URL.
    /// </summary>
    [System.Runtime.InteropServices.Guid("FF7A0FBE-4D75-4737-914A-3446049C0BBC")]
    internal class ObjectManagerBlockDefinitionHyperlinkSection : ObjectManagerBlockDefinitionSection
    {
        public ObjectManagerBlockDefinitionHyperlinkSection()
        {
            InitializeComponents();
            InitializeLayout();
            RegisterEvents();
        }

        public override LocalizeStringPair Caption
        {
            get
            {
                return new LocalizeStringPair("Hyperlink", Localization.LocalizeString("Hyperlink", 2821));
            }
        }

        /// <summary>
        /// Same padding allowance and Windows scaling as the Properties section.
        /// </summary>
        public override int SectionHeight
        {
            get
            {
                if (HostUtils.RunningOnWindows)
                {
                    float scale = ParentWindow != null ? ParentWindow.LogicalPixelSize : 1;
                    return (int)((Content.Height + 2) * scale);
                }
                return Content.Height + 2;
            }
        }

        void InitializeComponents()
        {
            SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.DefinitionNodeType), true);

            m_url_desc_edit = new TextBoxWithChangedEvent();
            m_url_edit = new TextBoxWithChangedEvent();

            m_url_test_button = new Button { Text = Localization.LocalizeString("Test", 2822) };
        }

        void InitializeLayout()
        {
            var s = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);
            var layout2 = new TableLayout
            {
                Padding = new Padding(0),
                Spacing = s,
                Rows = {
                    new TableRow(
                        new TableCell(Localization.LocalizeString("URL", 2823), scaleWidth: false),
                        new TableCell( m_url_edit, scaleWidth: true),
                        new TableCell( m_url_test_button, scaleWidth: true))
                }

            };


            var layout1 = new TableLayout
            {
                Padding = new Padding(0),
                Spacing = s,
                Rows = {
                    new TableRow(
                        new TableCell(Localization.LocalizeString("Description", 2824), scaleWidth: false),
                        new TableCell(m_url_desc_edit, scaleWidth: true))
                }

            };

            Content = new TableLayout
            {
                Padding = new Padding(1),
                Spacing = s,
                Rows = { layout1, layout2, null } // null forces layout to compact when empty space occurs
            };
        }

        void RegisterEvents()
        {
            if (m_events_enabled)
                return;
            m_url_edit.PropertyChanged += OnUrlTextChanged;
            m_url_desc_edit.PropertyChanged += OnUrlDescriptionChanged;
            m_url_test_button.Click += OnUrlTestButtonClicked;
            m_events_enabled = true;
        }

        void UnregisterEvents()
        {
            if (!m_events_enabled)
                return;
            m_url_edit.PropertyChanged -= OnUrlTextChanged;
            m_url_desc_edit.PropertyChanged -= OnUrlDescriptionChanged;
            m_url_test_button.Click -= OnUrlTestButtonClicked; ;

            m_events_enabled = false;
        }

        public override void DisplayData()
        {
            if (!AcceptableNodes)
            {
                this.Enabled = false;
                return;
            }

            UnregisterEvents();
            this.Enabled = true;


            // Same single-or-varies rule as the Properties section, except that the placeholder is
            // cleared when all values agree, so an earlier <varies> does not stay.
            var names_urls = GetPameter("block-def-hyperlink-url").ToList().ConvertAll(x => x.ToString());
            if (names_urls.Distinct().Count() == 1)
            {
                m_url_edit.Text = names_urls[0];
                m_url_edit.PlaceholderText = "";
            }
            else
            {
                m_url_edit.Text = "";
                m_url_edit.PlaceholderText = Localization.LocalizeString("<varies>", 2825);
            }
            // Reset after loading so the loaded URL is not committed on the next focus loss.
            m_url_edit.Changed = false;


            var names_descriptions = GetPameter("block-def-hyperlink-description").ToList().ConvertAll(x => x.ToString());
            if (names_descriptions.Distinct().Count() == 1)
            {
                m_url_desc_edit.Text = names_descriptions[0];
                m_url_desc_edit.PlaceholderText = "";

            }
            else
            {
                m_url_desc_edit.Text = "";
                m_url_desc_edit.PlaceholderText = Localization.LocalizeString("<varies>", 2826);
            }
            m_url_desc_edit.Changed = false;
            EnableDisableControls();
            RegisterEvents();
        }

        /// <summary>
        /// Test is enabled while the URL box holds any text; whitespace alone also enables it, and
        /// the click handler then returns without acting.
        /// </summary>
        public override void EnableDisableControls()
        {
            string url_text = m_url_edit.Text;

            m_url_test_button.Enabled = !String.IsNullOrEmpty(url_text);
            base.EnableDisableControls();
        }

        void OnUrlTextChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.CompareTo("TextChangedCommit") == 0)
            {
                SetParameterAndCommit("block-def-hyperlink-url", m_url_edit.Text);
            }
            // Runs on every keystroke, not only on commit, so the Test button follows the text as
            // it is typed.
            EnableDisableControls();
        }

        void OnUrlDescriptionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.CompareTo("TextChangedCommit") == 0)
            {
                SetParameterAndCommit("block-def-hyperlink-description", m_url_desc_edit.Text);
            }
        }

        /// <summary>
        /// Uses the text currently in the box, whether or not it has been committed.
        /// </summary>
        void OnUrlTestButtonClicked(object sender, EventArgs e)
        {
            string text_to_browse = m_url_edit.Text;

            if (String.IsNullOrWhiteSpace(text_to_browse))
            {
                return;
            }

            // According to MSDN the string passed to Uri.Create must not end with a space.
            text_to_browse.TrimEnd(' ');
            if (String.IsNullOrEmpty(text_to_browse))
            {
                return;
            }

            try
            {
                // Add a default protocol here to remove the WinForms behavior that
                // ignores the LinkArgs when run from Rhino.
                if (null != text_to_browse && text_to_browse.IndexOf("//") < 0)
                {
                    text_to_browse = "http://" + text_to_browse;
                }
                // Malformed text throws UriFormatException here, which is swallowed below; any
                // other exception, for example from starting the process, goes to the exception
                // report.
                Uri uri = new Uri(text_to_browse, UriKind.Absolute);
                // UseShellExecute has the operating system open the URI with its registered
                // handler instead of running it as a program path.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri){UseShellExecute = true});
            }
            catch (System.UriFormatException)
            {
            }
            catch (System.ArgumentNullException)
            {

            }
            catch (System.Exception ex)
            {
                HostUtils.ExceptionReport(ex);
            }
        }

        TextBoxWithChangedEvent m_url_edit;
        TextBoxWithChangedEvent m_url_desc_edit;
        Button m_url_test_button;
        bool m_events_enabled;
    }

#pragma warning restore 1591
}

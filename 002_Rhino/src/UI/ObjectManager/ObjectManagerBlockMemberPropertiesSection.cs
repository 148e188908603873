/*
 * Object manager Properties section for block instance and instance-definition nodes. Two
 * navigation buttons switch it between an object properties panel and an attribute user text
 * panel. DisplayData turns the selected nodes' "geometry-node-id" parameters into document
 * objects, creates or updates both panels with them, and then places the active panel in the
 * content area. While user text is shown, that panel is stretched toward the bottom of the nearest
 * enclosing Scrollable. The stretch is recomputed whenever that viewport is resized. The viewport
 * is found on LoadComplete and released on UnLoad and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.ObjectManager;
using Rhino.Render;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Rhino.UI.ObjectProperties;
using NavigationButton = Rhino.UI.DialogPanels.NavigationButton;

namespace Rhino.UI.ObjectManager
{
    [System.Runtime.InteropServices.Guid("D8147371-0B1D-4F08-82E0-4980C9A07B39")]
    class ObjectManagerBlockMemberPropertiesSection : ObjectManagerSectionExtended
    {
        #region Members

        /// <summary>
        /// Created by the first DisplayData call that finds objects and reused afterwards. Until
        /// then it is null, and UpdateActiveContent can put that null into the content panel.
        /// </summary>
        private ObjectPropertiesPanel m_OppPanel;
        private UserStringsPanelControl m_userTextPanel;
        private Panel m_content_panel;
        private ControlGridLayout m_contro_grid_buttons;
        private NavigationButton m_btn_object;
        private NavigationButton m_btn_usertext;
        /// <summary>
        /// Starts false, so the object properties view is the default and the object button starts
        /// highlighted.
        /// </summary>
        private bool m_show_user_text;
        /// <summary>
        /// Nearest Scrollable ancestor, cached once found. It is null while no SizeChanged handler
        /// is attached.
        /// </summary>
        private Scrollable m_viewport;

        private bool m_events_enabled;
        /// <summary>
        /// Also checked inside the deferred height callback, so work queued before Dispose does
        /// nothing afterwards.
        /// </summary>
        private bool disposed;

        #endregion

        #region Construction + finalization

        /// <summary>
        /// InitializeComponents must run first because it creates the buttons grid and content
        /// panel that InitializeLayout places in the table. The viewport search walks Parent, so it
        /// waits for LoadComplete. UnLoad detaches the resize handler.
        /// </summary>
        public ObjectManagerBlockMemberPropertiesSection()
        {
            InitializeComponents();

            InitializeLayout();

            RegisterEvents();
            LoadComplete += (s, e) =>
            {
                HookViewport();
            };
            UnLoad += (s, e) =>
            {
                UnhookViewport();
            };
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The disposed guard makes repeated calls release resources only once. User text event
        /// watchers are switched off before that panel is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
                UnhookViewport();
                if (m_userTextPanel != null)
                {
                    m_userTextPanel.EnableEventWatchers = false;
                }
                m_OppPanel?.Dispose();
                m_userTextPanel?.Dispose();

            }
            base.Dispose(disposing);
        }
        #endregion Dispose


        #region ObjectManagerSectionExtended implementation

        public override LocalizeStringPair Caption
        {
            get
            {
                return new LocalizeStringPair("Properties", Localization.LocalizeString("Properties", 2868));
            }
        }

        public override int SectionHeight
        {
            get
            {
                return Content.Height + 2;
            }
        }

        #endregion ObjectManagerSectionExtended implementation


        private void InitializeComponents()
        {
            // Hidden and DisplayData match each selected node's TypeId against these two keys. A
            // node of any other type is not handled.
            SupportedNodeTypes.Add(global::UnsafeNativeMethods.RhinoObjectManager_GetNodeId(global::UnsafeNativeMethods.ObjectManager_NodeIds.Type_Instance), true);
            SupportedNodeTypes.Add(global::UnsafeNativeMethods.RhinoObjectManager_GetNodeId(global::UnsafeNativeMethods.ObjectManager_NodeIds.Type_InstanceDefinition), true);

            m_content_panel = new Panel();

            PropertyPanelNav();
        }

        private void PropertyPanelNav()
        {
            // object button
            NavigationIcon icon = new NavigationIcon(Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PropertiesSvg, NavigationIcon.ItemSize), false);
            // user text button
            NavigationIcon icon2 = new NavigationIcon(Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_tabAttributeUserTextSvg, NavigationIcon.ItemSize), false);
            // Both buttons use Guid.Empty because each is told apart by its own Click handler, not
            // by its id.
            m_btn_object = new NavigationButton(Guid.Empty, icon) { ToolTip = Localization.LocalizeString("Object", 2145) };
            m_btn_usertext = new NavigationButton(Guid.Empty, icon2) { ToolTip = Localization.LocalizeString("Attribute User Text", 1266) };

            m_btn_object.Click += delegate { ShowUserText(false); };
            m_btn_usertext.Click += delegate { ShowUserText(true); };
            // With Wrap false, the two buttons stay on a single row.
            m_contro_grid_buttons = new ControlGridLayout() { ItemSize = NavigationIcon.ItemSize, ItemPadding = 2, Padding = new Padding(2, 0, 0, 0), Wrap = false };
            m_contro_grid_buttons.Items.Add(m_btn_object);
            m_contro_grid_buttons.Items.Add(m_btn_usertext);
            UpdateNavPanelState();
        }

        /// <summary>
        /// Gives exactly one button the theme's checked background: the object button when
        /// m_show_user_text is false, the user text button when it is true.
        /// </summary>
        private void UpdateNavPanelState()
        {
            if (m_btn_object == null || m_btn_usertext == null)
            {
                return;
            }
            var color = ThemeSettings.Content.Button.Checked.Background;
            var transparent = Colors.Transparent;
            m_btn_object.BackgroundColor = m_show_user_text ? transparent : color;
            m_btn_usertext.BackgroundColor = m_show_user_text ? color : transparent;
        }

        private void ShowUserText(bool userText)
        {
            // Clicking the button that is already active returns here, so no content swap or
            // height recalculation happens.
            if (m_show_user_text == userText)
            {
                return;
            }
            m_show_user_text = userText;
            UpdateNavPanelState();
            UpdateActiveContent();
        }

        private void UpdateActiveContent()
        {
            if (m_content_panel == null)
            {
                return;
            }
            // The casts give both branches of the conditional the common type Control.
            m_content_panel.Content = m_show_user_text ? (Control)m_userTextPanel : (Control)m_OppPanel;
            if (m_userTextPanel != null)
            {
                // Watchers run only while the user text panel is the visible one, so a hidden user
                // text panel stops reacting to changes.
                m_userTextPanel.EnableEventWatchers = m_show_user_text;
            }
            // The height fitting runs after every swap and returns at once when the object panel
            // is shown.
            ApplyUserTextFillHeight();
        }

        private void HookViewport()
        {
            if (m_viewport != null)
            {
                return;
            }
            // Walks up the ancestors to the first Scrollable. If there is none, m_viewport stays
            // null, no handler is attached, and the deferred height callback exits early.
            for (Container p = Parent; p != null; p = p.Parent)
            {
                if (p is Scrollable s)
                {
                    m_viewport = s;
                    break;
                }
            }
            if (m_viewport != null)
            {
                m_viewport.SizeChanged += OnViewportSizeChanged;
            }
        }

        private void UnhookViewport()
        {
            if (m_viewport == null)
            {
                return;
            }
            m_viewport.SizeChanged -= OnViewportSizeChanged;
            // Clearing the field lets a later HookViewport search again, for example after the
            // section is loaded a second time.
            m_viewport = null;
        }

        private void OnViewportSizeChanged(object sender, EventArgs e)
        {
            ApplyUserTextFillHeight();
        }

        /// <summary>
        /// Sizes the user text panel so its grid reaches almost to the bottom of the viewport. This
        /// is retried here in case user text became visible before LoadComplete found the viewport.
        /// </summary>
        private void ApplyUserTextFillHeight()
        {
            if (!m_show_user_text || m_userTextPanel == null || m_content_panel == null)
            {
                return;
            }
            if (m_viewport == null)
            {
                HookViewport();
            }
            // The measurement is queued on the UI thread so it runs after pending layout. The
            // state may have changed by then, so every condition is checked again inside the
            // callback.
            Application.Instance.AsyncInvoke(() =>
            {
                if (disposed || !m_show_user_text || m_userTextPanel == null || m_content_panel == null)
                {
                    return;
                }
                try
                {
                    if (m_viewport == null || m_userTextPanel.Grid == null)
                    {
                        return;
                    }
                    float panelScreenY = m_content_panel.PointToScreen(new PointF(0, 0)).Y;
                    float gridScreenY = m_userTextPanel.Grid.PointToScreen(new PointF(0, 0)).Y;
                    float viewportBottomY = m_viewport.PointToScreen(new PointF(0, m_viewport.Height)).Y;
                    // Example: content panel top at screen y 100, grid top at 130, viewport bottom
                    // at 700. The offset is 30 and the room below the grid is 700-130-4=566,
                    // giving a target of 596. With the viewport bottom at 250, 250-130-4=116 is
                    // raised to the 200 minimum, giving 230. The offset is added back because the
                    // height covers the content above the grid as well.
                    int gridOffsetFromPanelTop = Math.Max(0, (int)(gridScreenY - panelScreenY));
                    int targetHeight = Math.Max(200, (int)(viewportBottomY - gridScreenY) - 4) + gridOffsetFromPanelTop;
                    // Skips the assignment when the height is already correct, so repeated resize
                    // notifications do not set the same size again.
                    if (m_userTextPanel.Height != targetHeight)
                    {
                        m_userTextPanel.Height = targetHeight;
                    }
                }
                catch
                {
                    // Ignore transient layout errors while the panel is being rebuilt.
                }
            });
        }

        /// <summary>
        /// Places the button row above the content panel, and both cells scale horizontally with
        /// the section.
        /// </summary>
        private void InitializeLayout()
        {
            Size uiSpacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

            TableLayout layout = new TableLayout();
            layout.Padding = 0;
            layout.Spacing = uiSpacing;
            layout.Rows.Add(new TableRow(new TableCell(m_contro_grid_buttons, true)));
            layout.Rows.Add(new TableRow(new TableCell(m_content_panel, true) ));
            Content = layout;
        }

        /// <summary>
        /// Registers event handlers.
        /// </summary>
        private void RegisterEvents()
        {
            if (m_events_enabled)
            {
                return;
            }
            m_events_enabled = true;
        }

        private void UnregisterEvents()
        {
            if (!m_events_enabled)
            {
                return;
            }

            m_events_enabled = false;
        }

        #region ObjectManagerSectionExtended override: Hidden, DisplayData and EnableDisableControls

        /// <summary>
        /// The section is hidden unless at least one node is selected and every selected node has a
        /// supported type. A single unsupported node, such as a curve selected together with a
        /// block instance, hides the whole section.
        /// </summary>
        public override bool Hidden
        {
            get
            {
                if (base.Hidden)
                    return true;

                var selected_nodes = NodeAccess?.SelectedNodes;
                if (selected_nodes == null)
                    return true;

                if (selected_nodes.Count() == 0)
                    return true;

                foreach (var node in selected_nodes)
                {
                    if (false == SupportedNodeTypes.ContainsKey(node.TypeId))
                        return true;
                }
                return false;
            }
        }

        public override void DisplayData()
        {
            // The section is disabled first, so each early return below leaves it disabled.
            Enabled = false;

            if (!AcceptableNodes)
            {
                return;
            }

            // get the RH doc
            var doc = RhinoDoc.FromRuntimeSerialNumber(NodeAccess.DocumentId);
            if (null == doc)
            {
                return;
            }

            // get critcal stuff
            var selected_nodes = NodeAccess?.SelectedNodes;
            if (selected_nodes == null)
            {
                return;
            }

            if (selected_nodes.Count() == 0)
            {
                return;
            }

            // get the objects
            List<RhinoObject> rhinoObjects = new List<RhinoObject>();
            foreach (var node in selected_nodes)
            {
                // Only supported nodes whose geometry-node-id parameter is a Render.Variant
                // holding the id of an object in the document contribute an object. All other
                // nodes are skipped.
                if (SupportedNodeTypes.ContainsKey(node.TypeId))
                {
                    var id = node.GetParameter("geometry-node-id");
                    if (null != id)
                    {
                        var rv = id as Rhino.Render.Variant;
                        if (null != rv)
                        {
                            var id_ = rv.ToGuid();
                            var rh_obj = doc.Objects.FindId(id_);

                            if (null != rh_obj)
                                rhinoObjects.Add(rh_obj);
                        }
                    }
                }
            }

            // When nothing resolves, the section stays disabled and both panels keep the objects
            // they had before.
            if (0 >= rhinoObjects.Count)
                return;

            Enabled = true;

            // Unsubscribe events
            UnregisterEvents();

            // Update the controls with the new objects
            var objs = rhinoObjects.ToArray();

            //initialize pane controls
            if (null == m_OppPanel)
            {
                // The first call builds the panel with the objects. Later calls reuse the same
                // instance through UpdateSelectedObjects.
                m_OppPanel = new ObjectPropertiesPanel(NodeAccess.DocumentId, objs);
                
            }
            else
            {

                m_OppPanel.UpdateSelectedObjects(NodeAccess.DocumentId, objs);
            }
            if (null == m_userTextPanel)
            {
                m_userTextPanel = new UserStringsPanelControl();
            }
            // The user text panel is reinitialized with the current objects on every call, whether
            // or not it is visible.
            m_userTextPanel.InitializeControls(objs);
            // On the first call this puts the active panel into the content area, which has been
            // empty until now. It also reapplies watcher state and height for the current view.
            UpdateActiveContent();

            RegisterEvents();
        }

        public override void EnableDisableControls()
        {
        }

        #endregion ObjectManagerSectionExtended override: Hidden, DisplayData and EnableDisableControls

        private RhinoObject[] SelectedObjects
        {
            get
            {
                var lrh_objs = new List<RhinoObject>();

                var doc = RhinoDoc.FromRuntimeSerialNumber(NodeAccess.DocumentId);
                if (null != doc)
                {
                    foreach (var node in NodeAccess.SelectedNodes)
                    {
                        var id = node.GetParameter("geometry-node-id");
                        if (null != id)
                        {
                            var rv = id as Rhino.Render.Variant;
                            if (null != rv)
                            {
                                var id_ = rv.ToGuid();
                                var rh_obj = doc.Objects.FindId(id_);
                                if (null != rh_obj)
                                    lrh_objs.Add(rh_obj);
                            }
                        }
                    }
                }
                return lrh_objs.ToArray();
            }
        }
    }
}

/*
 * Provides a dockable web browser panel with back, forward, reload/stop and home buttons, an
 * address box and a WebView. The WebView's Url is bound two-way to the Uri of one shared view
 * model. Pressing Enter sets Address, which normalizes the text to an http(s) Uri and raises a
 * change that the binding pushes to the WebView. Loading events toggle the reload button between
 * reload and stop and copy the final URL into the address box.
 */
using Rhino.UI.Controls;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Eto.Forms;
using System.Linq.Expressions;
using Rhino.Resources;

namespace Rhino.UI.DialogPanels
{
    #region Panel

    /// <summary>
    /// The Guid attribute is what PanelId returns, so it identifies the panel on registration.
    /// </summary>
    [System.Runtime.InteropServices.Guid("E21B34C4-3FCF-4A61-BA2C-7C0330BFF559")]
    public class WebBrowserPanel : Panel, IPanel, IHelp
    {
        #region fields

        /// <summary>
        /// Gets the unique panel identifier for this panel
        /// </summary>
        public static Guid PanelId { get { return typeof(WebBrowserPanel).GUID; } }

        private WebView m_webview = null;
        private TextBox m_textbox = null;
        private TopRowButtonLayout m_buttons = null;
        private ImageButton m_go_back = null;
        private ImageButton m_go_forward = null;
        private ImageButton m_reload = null;
        private ImageButton m_home = null;
        private bool m_bLoading = false;
        /// <summary>
        /// Static flag that makes Register idempotent for the process.
        /// </summary>
        private static bool g_panel_registered = false;

        #endregion

        #region constructor

        public string HelpUrl => "commands/webbrowser.htm";
        WebBrowserViewModel ViewModel { get; set; }

        public static void Register()
        {
            if (!g_panel_registered)
            {
                Core.Register(typeof(WebBrowserPanel), Localization.LocalizeString("Web Browser", 2455), ResourceIds.Tabs_TabWebBrowserSvg, PanelType.System);
                g_panel_registered = true;
            }
        }

        // ReSharper disable once UnusedMember.Global
        // Needed to allow plugin creation of the panel
        public WebBrowserPanel()
        {
            // Every panel instance binds to the same view model, so they share one Uri.
            ViewModel = WebBrowserViewModel.Instance;
            DataContext = ViewModel;
            InitControls();
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
        }

        #endregion

        #region Control Creation Helpers

        private void InitControls()
        {
            CreateWebView();
            CreateButtons();
            CreateTextBox();

            var layout = new RhinoPanelTableLayout();
            layout.Rows.Add(new TableRow(new TableCell(m_buttons, true)));
            layout.Rows.Add(new TableRow(new TableCell(m_textbox, true)));
            // Only the browser row takes extra height; the button and address rows keep their
            // natural size.
            layout.Rows.Add(new TableRow(new TableCell(m_webview, true)) { ScaleHeight = true });

            Content = layout;
        }

        private void CreateWebView()
        {
            m_webview = new WebView();
            // DefaultUri is the binding's fallback when no view model value is available.
            m_webview.BindDataContext(c => c.Url, (WebBrowserViewModel m) => m.Uri, DualBindingMode.TwoWay, WebBrowserViewModel.DefaultUri);

            m_webview.Navigated += (sender, e) => { UpdateButtons(); };

            m_webview.DocumentLoading += (sender, e) => { m_bLoading = true; UpdateButtons(); };
            m_webview.DocumentLoaded += (sender, e) =>
            {
                m_bLoading = false;
                // The address box is refreshed only once loading finishes, so it shows the final
                // URL after any redirects.
                m_textbox.Text = m_webview.Url.ToString();
                UpdateButtons();
            };

            m_webview.Url = WebBrowserViewModel.DefaultUri;
        }

        private void CreateButtons()
        {
            m_go_back = new ImageButton(ResourceIds.BackSvg, ResourceIds.BackGraySvg, Localization.LocalizeString("Go Back", 2456));
            m_go_back.Click += (a, b) => m_webview.GoBack();

            m_go_forward = new ImageButton(ResourceIds.ForwardSvg, ResourceIds.ForwardGraySvg, Localization.LocalizeString("Go Forward", 2457));
            m_go_forward.Click += (a, b) => m_webview.GoForward();

            m_reload = new ImageButton(ResourceIds.RefreshSvg, Localization.LocalizeString("Reload", 2458));
            // One button serves both roles depending on m_bLoading, matching the image and tooltip
            // set in UpdateButtons.
            m_reload.Click += (a, b) => { if (m_bLoading) m_webview.Stop(); else m_webview.Reload(); };

            m_home = new ImageButton(ResourceIds.HomeSvg, Localization.LocalizeString("Home", 2459));
            m_home.Click += (a, b) =>
            {
                // Home navigates to a fixed absolute address, and TryCreate guards the assignment.
                var urlString = "https://www.vendor.example/";
                if (!string.IsNullOrEmpty(urlString))
                {
                    if (Uri.TryCreate(urlString, UriKind.Absolute, out Uri uri))
                        m_webview.Url = uri;
                }
            };
            m_buttons = new TopRowButtonLayout
            {
                ItemPadding = 0,
                Items = { m_go_back, m_go_forward, m_reload, m_home }
            };
        }

        private void CreateTextBox()
        {
            m_textbox = new TextBox
            {
                PlaceholderText = Localization.LocalizeString("Address", 2460)
            };
            m_textbox.KeyDown += OnTextBoxKeyDown;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only Enter submits; blank text is ignored, and text the view model cannot turn into an
        /// http(s) URI is dropped there.
        /// </summary>
        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Keys.Enter)
            {
                var urlString = m_textbox.Text.Trim();
                if (urlString.Length > 0)
                {
                    var vm = ViewModel;
                    if (vm != null)
                        vm.Address = urlString;
                }
            }
        }

        /// <summary>
        /// Called after every navigation and loading change to keep button states in line with the
        /// WebView's history and load state.
        /// </summary>
        private void UpdateButtons()
        {
            m_go_back.Enabled = m_webview.CanGoBack;
            m_go_forward.Enabled = m_webview.CanGoForward;
            if (m_bLoading)
            {
                m_reload.Image = SvgImageFromResource(ResourceIds.Svg_namedItemDeleteHotSvg);
                m_reload.ToolTip = Localization.LocalizeString("Stop", 2461);
            }
            else
            {
                m_reload.Image = SvgImageFromResource(ResourceIds.RefreshSvg);
                m_reload.ToolTip = Localization.LocalizeString("Reload", 2462);
            }
        }

        private Eto.Drawing.Image SvgImageFromResource(string resource)
        {
            return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(resource);
        }

        #endregion

        #region IPanel members

        public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
        {
        }

        public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
        {
        }

        public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
        {
        }

        #endregion
    }

    #endregion

    #region ViewModel

    internal class WebBrowserViewModel : ViewModel
    {
        /// <summary>
        /// Each access builds a new Uri instance.
        /// </summary>
        public static Uri DefaultUri => new("https://www.vendor.example/docs/guides/user-guide/introduction/", uriKind: UriKind.Absolute);

        private static WebBrowserViewModel g_view_model = null;

        private WebBrowserViewModel()
        {
            Uri = DefaultUri;
        }

        /// <summary>
        /// Created on first access and then reused for the process.
        /// </summary>
        public static WebBrowserViewModel Instance
        {
            get
            {
                if (g_view_model == null)
                    g_view_model = new WebBrowserViewModel();
                return g_view_model;
            }
        }

        /// <summary>
        /// Setting this property directly raises no change notification; only the Address setter
        /// announces it.
        /// </summary>
        public Uri Uri { get; set; }


        public string Address
        {
            get
            {
                if (null != Uri)
                    return Uri.AbsoluteUri;
                return null;
            }
            set
            {

                // Invalid input leaves Uri unchanged and raises nothing.
                if (TryCreateUri(value, out Uri result))
                {
                    Uri = result;
                    RaisePropertyChanged(nameof(Uri));
                }
            }
        }

        private bool TryCreateUri(string s, out Uri outUri)
        {
            // Ensure the string starts with http:// or https://
            if (!System.Text.RegularExpressions.Regex.IsMatch(s, @"^https?:\/\/", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                s = "http://" + s;

            return Uri.TryCreate(s, UriKind.Absolute, out outUri)
                        && (outUri.Scheme == Uri.UriSchemeHttp || outUri.Scheme == Uri.UriSchemeHttps);
        }
    }

    #endregion

}

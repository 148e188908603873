/*
 * Represents one tree grid row whose icons and texts are derived from its state. A ModelSn of zero
 * marks the active entry. For any other value, the attached, attach-failed, update-available and
 * lock flags decide the Status and Locked icons, StatusText and the composed ToolTip. The setters
 * only store values and raise no PropertyChanged; the only notification shown is LockedChanged,
 * which raises it for Locked.
 */
using Eto.Drawing;
using Eto.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Rhino.Resources;

namespace Rhino.UI.DialogPanels
{
    public class Element : TreeGridItem, INotifyPropertyChanged
    {
        private string m_alias = string.Empty;
        private string m_tool_tip = string.Empty;
        private string m_path = string.Empty;

        uint m_model_sn;
        bool m_update_available;
        bool m_attached;
        bool m_attached_failed;
        bool? m_locked;

        Icon m_active_icon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckSvg,new Size(16, 16));

        Icon image_failed = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet( ResourceIds.Svg_namedItemDeleteHotSvg, new Size(16, 16));

        Icon m_load_wait_icon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet( ResourceIds.Svg_namedPositionsUpdateHotSvg, new Size(16, 16));

        Icon m_layer_lock_on_icon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.LayerLockedPng, new Size(16, 16));
        Icon m_layer_lock_off_icon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.LayerUnlockSvg, new Size(16, 16));

        string m_Status_UpdateAvailable = Rhino.UI.Localization.LocalizeString("Update available", 4415);
        string m_Status_FileNotFound = Rhino.UI.Localization.LocalizeString("File not found", 4416);

        /// <summary>
        /// A zero serial gives the check icon and an attached entry gives no icon. Otherwise the
        /// failed icon appears only when AttachedFailed is set.
        /// </summary>
        public Image Status => ModelSn == 0 ? m_active_icon : Attached ? null : (AttachedFailed ? image_failed : null);

        public event PropertyChangedEventHandler PropertyChanged;
        public bool? IsLocked
        {
            get { return m_locked; }
            set
            {
                m_locked = value;
            }
        }

        /// <summary>
        /// Non-zero serial: if attached, the lock-on icon when IsLocked is true and lock-off
        /// otherwise (null counts as unlocked); if not attached, the failed icon whatever the lock.
        /// Zero serial: the lock-on icon only when IsLocked is true, otherwise no icon.
        /// </summary>
        public Image Locked => ModelSn != 0 ?  Attached ? m_locked == true ? m_layer_lock_on_icon : m_layer_lock_off_icon : image_failed : m_locked == true ? m_layer_lock_on_icon : null;

        private void OnPropertyChanged([CallerMemberName] string memberName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
        }

        public void LockedChanged()
        {
            OnPropertyChanged(nameof(Locked));
        }

        /// <summary>
        /// UpdateAvailable takes precedence over the attach state, and a zero serial always reads
        /// as Active.
        /// </summary>
        public string StatusText => ModelSn != 0 ? UpdateAvailable ? m_Status_UpdateAvailable : Attached ? "" : ( AttachedFailed ? m_Status_FileNotFound : "") : Rhino.UI.Localization.LocalizeString("Active", 4417);


        public bool Attached { get => m_attached; set => m_attached = value; }
        public bool AttachedFailed { get => m_attached_failed; set => m_attached_failed = value; }
        public bool UpdateAvailable { get => m_update_available; set => m_update_available = value; }

        public uint ModelSn { get => m_model_sn; set => m_model_sn = value; }
        public string Alias { get => m_alias; set => m_alias = value; }

        /// <summary>
        /// Recomposed on every read from StatusText, Alias and Path. For example, StatusText
        /// "Active", Alias "A" and an empty Path give "Status: Active Alias: A".
        /// </summary>
        public string ToolTip { get {
                string a = StatusText.Equals("") ? "" : "Status: " + StatusText + " ";
                string b = Path == null || Path.Equals("") ? "" : " Path: " + Path;
                return a + "Alias: " + m_alias + b;
            }
            set { m_tool_tip = value; } }

        public string Path { get => m_path; set => m_path = value; }
    }
}

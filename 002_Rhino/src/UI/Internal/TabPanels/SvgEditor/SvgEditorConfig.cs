namespace Rhino.UI.Internal.TabPanels.SvgEditor {
    #region

    /// <summary>
    ///     Class encapsulating runtime debug toggles used to activate/deactivate specific features.
    /// </summary>
    class SvgRuntimeDebugToggles {
        #region Debug toggles

        /// <summary>
        ///     Flag to toggle debugging curves.
        /// </summary>
        public static bool AllowCurves { get; set; } = false;

        /// <summary>
        ///     Flag to toggle debugging text.
        /// </summary>
        public static bool AllowText { get; set; } = false;

        /// <summary>
        ///     Flag to toggle debugging of preferring beziers.
        /// </summary>
        public static bool PreferBeziers { get; set; } = true;

        /// <summary>
        ///     Flag to toggle debugging of forcing native deserialization.
        /// </summary>
        public static bool ForceNativeDeserialization { get; set; } = false;

        /// <summary>
        ///     Flag to toggle showing debug info.
        /// </summary>
        public static bool ShowDebugInfo { get; set; } = false;

        #endregion
    }

    #endregion

    /// <summary>
    ///     Provides enumeration options used to set the overall release status for the SVG editor.
    /// </summary>
    enum SvgEditorStatus {
        /// <summary>
        /// Listed first, so it takes the value 0 and is what default(SvgEditorStatus) or an unset
        /// field of this type yields. Moving another member above it changes that default.
        /// </summary>
        NewStable,
        /// <summary>
        /// The members have no explicit values, so their numbers follow declaration order: this one
        /// is 1. Reordering renumbers any stored or cast values.
        /// </summary>
        OldDefault,
        /// <summary>
        /// Takes the value 2 by position.
        /// </summary>
        NewLatest
    }
}

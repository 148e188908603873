/*
 * Holds one macro of a toolbar button: a script, menu text, tooltip text and the platforms it
 * applies to. It is always a leaf with no children and a fixed, empty name. Its texts are created
 * lazily, and the private nullable fields record whether a text was ever set; copying, emptiness
 * and equality all read those fields directly.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{

    internal sealed class ToolbarMacro : IToolbarNode, IToolbarEquatable<IToolbarNode>, IEquatable<ToolbarMacro>
    {
        /// <summary>
        /// Null means the text was never set, which ReturnCopy, IsEmpty and Equals tell apart from
        /// a set but blank text.
        /// </summary>
        private LocaleText? PrivateMenuText { get; set; }

        private LocaleText? PrivateTooltipText { get; set; }

        public Guid Id { get; }

        private IToolbarNode PrivateParent { get; set; } = new NonExistantNode();

        public IToolbarNode Parent
        {
            get => PrivateParent ?? (PrivateParent = new NonExistantNode());
            set
            {
                if (value == null)
                    value = new NonExistantNode();
                PrivateParent = value;
            }
        }

        /// <summary>
        /// Returns a new macro on each read; its Guid.Empty id makes IsEmpty true whatever it
        /// holds.
        /// </summary>
        public static ToolbarMacro Empty => new ToolbarMacro(Guid.Empty);

        public IReadOnlyList<IToolbarNode> Children { get; }

        private string PrivateScript { get; set; } = string.Empty;

        public string Script
        {
            get => PrivateScript ?? (PrivateScript = string.Empty);
            set => PrivateScript = value;
        }

        /// <summary>
        /// Always returns the same empty LocaleText and ignores sets, so a macro's visible text
        /// lives only in MenuText and TooltipText.
        /// </summary>
        LocaleText IToolbarNode.Name
        {
            get
            {
                return NoName;
            }
            set { }
        }

        private LocaleText NoName { get; } = new LocaleText();


        public LocaleText MenuText
        {
            get => PrivateMenuText ?? (PrivateMenuText = new LocaleText());
            set => PrivateMenuText = value;
        }

        public LocaleText TooltipText
        {
            get => PrivateTooltipText ?? (PrivateTooltipText = new LocaleText());
            set => PrivateTooltipText = value;
        }

        public FilePlatform Platforms { get; set; } = FilePlatform.All;

        public ToolbarMacro(Guid id)
        {
            Id = id;
            Children = new List<IToolbarNode>();
        }

        public ToolbarMacro(ToolbarItem parent, Guid id) : this(id)
        {
            // Sets the parent field directly, so a macro built by an item starts out attached to
            // it.
            PrivateParent = parent;
        }

        public string GetMenuText()
        {
            string txt = MenuText.GetText();
            if (!string.IsNullOrEmpty(txt))
                return txt;
            return string.Empty;
        }

        /// <summary>
        /// Falls back from the tooltip text to the menu text, then to an empty string.
        /// </summary>
        public string GetTooltip()
        {
            string txt = TooltipText.GetText();
            if (!string.IsNullOrEmpty(txt))
                return txt;
            string mnu = MenuText.GetText();
            if (!string.IsNullOrEmpty(mnu))
                return mnu;
            return string.Empty;
        }

        public bool TryRemove(IToolbarNode node)
        {
            return false;
        }

        public bool TryAdd(IToolbarNode node)
        {
            return false;
        }

        public bool TryInsertAt(IToolbarNode node, int index)
        {
            return false;
        }

        /// <summary>
        /// The copy gets no parent, so it reads as a NonExistantNode until an item's Left or Right
        /// setter adopts it. Texts are copied only when set and non-empty; otherwise the copy's
        /// fields stay null and are created lazily. The recursive flag changes nothing here.
        /// </summary>
        public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
        {
            var macro = new ToolbarMacro(maintainIds ? Id : Guid.NewGuid());
            macro.Platforms = Platforms;
            macro.Script = Script;
            if (PrivateMenuText != null && !(PrivateMenuText.IsEmpty()))
                macro.PrivateMenuText = PrivateMenuText.ReturnCopy();
            if (PrivateTooltipText != null && !(PrivateTooltipText.IsEmpty()))
                macro.PrivateTooltipText = PrivateTooltipText.ReturnCopy();
            return macro;
        }
        
        /// <summary>
        /// An empty id wins over everything; otherwise the macro is empty only when the script and
        /// both set texts are all blank.
        /// </summary>
        public bool IsEmpty()
        {
            if (Id == Guid.Empty) return true;
            if (!string.IsNullOrEmpty(Script)) return false;
            if (PrivateMenuText != null && !MenuText.IsEmpty()) return false;
            if (PrivateTooltipText != null && !TooltipText.IsEmpty()) return false;
            return true;
        }

        public override string ToString()
        {
            return string.Format(Localization.LocalizeString("Macro {0}", 2212), MenuText);
        }

        public bool Equals(ToolbarMacro macro)
        {
            return Equals(macro, ToolbarEquality.Deep);
        }

        public bool Equals(IToolbarNode node, ToolbarEquality equality)
        {
            return node is ToolbarMacro macro && Equals(macro, equality);
        }

        /// <summary>
        /// String comparison is ordinal unless the caller passes another mode. The texts are
        /// compared through their private fields, so a text that was never set is handed to
        /// TextEquals as null.
        /// </summary>
        public bool Equals(ToolbarMacro macro, ToolbarEquality equality, System.StringComparison comparison = StringComparison.Ordinal)
        {
            if (ReferenceEquals(this, macro))
                return true;
            if (macro == null)
                return false;

            if (!this.IsEqualTo(macro, equality, comparison))
                return false;

            if (Platforms != macro.Platforms)
                return false;
            if (!string.Equals(Script, macro.Script, comparison))
                return false;
            if (!PrivateMenuText.TextEquals(macro.PrivateMenuText, comparison))
                return false;
            if (!PrivateTooltipText.TextEquals(macro.PrivateTooltipText, comparison))
                return false;

            return true;
        }

        public override bool Equals(object other)
        {
            return other is ToolbarMacro macro && Equals(macro);
        }
        
        public bool Equals(IToolbarNode other)
        {
            return other is ToolbarMacro macro && Equals(macro);
        }

        public override int GetHashCode()
        {
            return this.GetIdHashCode();
        }
    }
}

using System.Xml.Serialization;

using Rhino.Toolbars.IO.Structures;
using Rhino.Toolbars.UI;

using Eto.Drawing;

namespace Rhino.Toolbars.IO
{
    /// <summary>
    /// For all future reference, order matters.
    /// </summary>
    internal class RuiAttribute : Attribute
    {
        /// <summary>
        /// Only if the name starts with '!' or '*' will this be false.
        /// </summary>
        public bool IsAttribute { get; set; }

        /// <summary>
        /// Name of the element or attribute (not prepended with ! or *)
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// IsAttribute is true by default, which selects attribute handling over element handling.
        /// </summary>
        public RuiAttribute(string name, bool isAttribute = true)
        {
            Name = name;
            IsAttribute = isAttribute;
        }

        public RuiAttribute(string name, Type[] usableTypes, bool isAttribute = true)
            : this(name, isAttribute)
        {
        }

    }

    /// <inheritdoc cref="RuiAttribute"/>
    internal class RuiDict : RuiAttribute
    {
        /// <summary>
        /// Always uses the default IsAttribute value of true.
        /// </summary>
        public RuiDict(string name) : base(name)
        {
        }
    }
}

namespace Rhino.UI.Internal.MeshingUI
{
    /// <summary>
    /// An enum that lists valid meshing object types
    /// </summary>
    [System.Flags]
    public enum MeshObjectType
    {
        /// <summary>
        /// The "no selection" type.
        /// </summary>
        None = 0,

        /// <summary>
        /// Brep or BrepFace.
        /// </summary>
        Nurbs = 1,

        /// <summary>
        /// SubD or SubDFace.
        /// </summary>
        SubD = 2,

        /// <summary>
        /// Brep, BrepFace, SubD, or SubDFace.
        /// </summary>
        All = Nurbs + SubD,
    }
}

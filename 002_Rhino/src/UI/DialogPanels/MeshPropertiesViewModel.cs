/*
 * A view model that exposes a document's current meshing settings as separate editable properties
 * and writes each edit back into one shared MeshingParameters object. The constructor loads the
 * parameters from the document, and assigning MeshingParameters copies its values out into the
 * individual properties. Each property setter then pushes its value back into that same object,
 * but only when SetProperty reports a change. Every such setter dereferences MeshingParameters, so
 * that object must be assigned before any other property is set.
 */
using Rhino.Geometry;
using Eto.Forms;
using Rhino.UI;

namespace Rhino.UI.DialogPanels
{
    public class MeshPropertiesViewModel : ViewModel
    {
        public MeshPropertiesViewModel(RhinoDoc doc)
        {            
            Document = doc;
            // Assigning through the property, rather than the field, runs the setter and fills
            // every derived property from the loaded parameters.
            MeshingParameters = doc.GetCurrentMeshingParameters();
        }        

        public RhinoDoc Document { get; set; }

        MeshingParameters m_meshing_parameters;
        public MeshingParameters MeshingParameters
        {
            set
            {
                // When SetProperty reports no change, the copy-out below is skipped and the
                // derived properties keep their current values.
                if (!SetProperty(value, ref m_meshing_parameters, nameof(MeshingParameters))) return;           
               
                // Each assignment here runs that property's setter, which writes the same value
                // back into m_meshing_parameters. For example, a GridAngle of π/9 radians becomes
                // MaximumAngle 20, and the setter writes ToRadians(20) back.
                Density = m_meshing_parameters.RelativeTolerance;
                MaximumAngle = RhinoMath.ToDegrees(m_meshing_parameters.GridAngle);
                MaximumAspectRatio = m_meshing_parameters.GridAspectRatio;
                MinimumEdgeLength = m_meshing_parameters.MinimumEdgeLength;
                MaximumEdgeLength = m_meshing_parameters.MaximumEdgeLength;
                MaximumDistanceEdgeToSrf = m_meshing_parameters.Tolerance;
                MinimumInitialGridQuads = m_meshing_parameters.GridMinCount;
                RefineMesh = m_meshing_parameters.RefineGrid;
                JaggedSeams = m_meshing_parameters.JaggedSeams;
                SimplePlanes = m_meshing_parameters.SimplePlanes;
                // Any texture range other than PackedScaledNormalized reads as false.
                PackTextures = MeshingParameters.TextureRange == MeshingParameterTextureRange.PackedScaledNormalized;
            }

            get => m_meshing_parameters;
        }

        double m_density;
        public double Density
        {
            set
            {
                if (!SetProperty(value, ref m_density, nameof(Density))) return;
                // The stored value goes into the shared object unchanged, with no range check at
                // this level.
                MeshingParameters.RelativeTolerance = m_density;
            }

            get => m_density;
        }

        double m_maximum_angle;
        public double MaximumAngle
        {
            set
            {
                if (!SetProperty(value, ref m_maximum_angle, nameof(MaximumAngle))) return;
                // The angle is kept in degrees for the UI and converted to radians, the unit
                // GridAngle is read in above.
                MeshingParameters.GridAngle = RhinoMath.ToRadians(m_maximum_angle);
            }

            get => m_maximum_angle;
        }

        double m_maximum_aspect_ratio;
        public double MaximumAspectRatio
        {
            set
            {
                if (!SetProperty(value, ref m_maximum_aspect_ratio, nameof(MaximumAspectRatio))) return;
                MeshingParameters.GridAspectRatio = m_maximum_aspect_ratio;
            }

            get => m_maximum_aspect_ratio;
        }        

        double m_minimum_edge_length;
        public double MinimumEdgeLength
        {
            set
            {
                if (!SetProperty(value, ref m_minimum_edge_length, nameof(MinimumEdgeLength))) return;
                MeshingParameters.MinimumEdgeLength = m_minimum_edge_length;
            }

            get => m_minimum_edge_length;
        }

        double m_maximum_edge_length;
        public double MaximumEdgeLength
        {
            set
            {
                if (!SetProperty(value, ref m_maximum_edge_length, nameof(MaximumEdgeLength))) return;
                MeshingParameters.MaximumEdgeLength = m_maximum_edge_length;
            }

            get => m_maximum_edge_length;
        }

        double m_maximum_distance_edge_to_srf;
        public double MaximumDistanceEdgeToSrf
        {
            set
            {
                if (!SetProperty(value, ref m_maximum_distance_edge_to_srf, nameof(MaximumDistanceEdgeToSrf))) return;
                MeshingParameters.Tolerance = m_maximum_distance_edge_to_srf;
            }

            get => m_maximum_distance_edge_to_srf;
        }

        /// <summary>
        /// This is stored as a double, but only its integer part reaches the parameters.
        /// </summary>
        double m_minimum_initial_grid_quads;
        public double MinimumInitialGridQuads
        {
            set
            {
                if (!SetProperty(value, ref m_minimum_initial_grid_quads, nameof(MinimumInitialGridQuads))) return;
                // The cast truncates toward zero, so 12.7 stores 12 in GridMinCount while the
                // property itself keeps 12.7.
                MeshingParameters.GridMinCount = (int)m_minimum_initial_grid_quads;
            }

            get => m_minimum_initial_grid_quads;
        }

        bool m_refine_mesh;
        public bool RefineMesh
        {
            set
            {
                if (!SetProperty(value, ref m_refine_mesh, nameof(RefineMesh))) return;
                MeshingParameters.RefineGrid = m_refine_mesh;
            }

            get => m_refine_mesh;
        }

        bool m_jagged_seams;
        public bool JaggedSeams
        {
            set
            {
                if (!SetProperty(value, ref m_jagged_seams, nameof(JaggedSeams))) return;
                MeshingParameters.JaggedSeams = m_jagged_seams;
            }

            get => m_jagged_seams;
        }

        bool m_simple_planes;
        public bool SimplePlanes
        {
            set
            {
                if (!SetProperty(value, ref m_simple_planes, nameof(SimplePlanes))) return;
                MeshingParameters.SimplePlanes = m_simple_planes;
            }

            get => m_simple_planes;
        }

        bool m_pack_textures;
        public bool PackTextures
        {
            set
            {
                if (!SetProperty(value, ref m_pack_textures, nameof(PackTextures))) return;
                // Setting false always writes UnpackedUnscaledNormalized, so any other range that
                // was loaded is replaced.
                MeshingParameters.TextureRange = value ? MeshingParameterTextureRange.PackedScaledNormalized : MeshingParameterTextureRange.UnpackedUnscaledNormalized;
            }

            get => m_pack_textures;
        }

        /// <summary>
        /// This value is not filled from MeshingParameters when that object is assigned. It only
        /// flows outward to the parameters.
        /// </summary>
        int m_sub_d_division_level;
        public int SubDDivisionLevel
        {
            set
            {
                if (!SetProperty(value, ref m_sub_d_division_level, nameof(SubDDivisionLevel))) return;
                // The unchecked cast turns a negative level into a large uint, such as -1 into
                // 4294967295. ClampDisplayDensity then limits that value before the display
                // parameters are built.
                MeshingParameters.SetSubDDisplayParameters(Rhino.Geometry.SubDDisplayParameters.CreateFromDisplayDensity(Rhino.Geometry.SubDDisplayParameters.ClampDisplayDensity((uint)m_sub_d_division_level)));
            }

            get => m_sub_d_division_level;
        }
    }
}

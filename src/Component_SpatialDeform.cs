/*
 * Deforms geometry with a displacement field set by paired points and force vectors. Each point
 * moves by the inverse-distance-weighted average of all forces. SolveInstance builds a
 * SpatialMorph from the two lists and warns if no pairs remain or the force list is shorter than
 * the point list. With exactly one pair it translates the geometry directly; otherwise it morphs
 * the result of DuplicateGeometry. The constructor stops at the point count, so forces beyond it
 * are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using RMA.OpenNURBS;

namespace SquishyXMorphs
{
    public class Component_SpatialDeform : GH_Component
    {
        public Component_SpatialDeform()
            : base("Spatial Deform", "Deform", "Perform spatial deformation based on custom space syntax.", "XForm", "Morph")
        { }

        #region Inputs/Outputs

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.Register_GeometryParam("Geometry", "G", "Geometry to deform", false);
            pManager.Register_PointParam("Syntax", "S", "Points describing space syntax.", true);
            pManager.Register_VectorParam("Forces", "F", "Forces (one for each point in space", true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GeometryParam("Geometry", "G", "Deformed geometry");
        }

        protected override void SolveInstance(IGH_DataAccess iData)
        {
            IGH_GeometricGoo iGeometry = null;
            List<GH_Point> iSpace = new List<GH_Point>();
            List<GH_Vector> iForces = new List<GH_Vector>();

            if (!iData.GetData<IGH_GeometricGoo>(0, out iGeometry)) return;
            if (!iData.GetDataList<GH_Point>(1, iSpace)) return;
            if (!iData.GetDataList<GH_Vector>(2, iForces)) return;
            if (!iGeometry.IsValid) return;

            IGH_GeometricGoo oMorphedGeometry = iGeometry.DuplicateGeometry();
            SpatialMorph iMorph = new SpatialMorph(iSpace, iForces);
            // m_motion is null when forces ran out before points, and empty when every pair was
            // skipped.
            if (iMorph.m_motion == null || iMorph.m_motion.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "You must supply equal numbers of initial and target points.");
                return;
            }
            else if (iMorph.m_motion.Count == 1)
            {
                // With a single pair, the weighted average always equals that one force, so a
                // plain translation gives the same result as the morph.
                oMorphedGeometry.Translate(iMorph.m_motion[0]);
                iData.SetData(0, oMorphedGeometry);
                return;
            }
            iMorph.SetPreserveStructure(false);
            iMorph.SetQuickPreview(false);

            IGH_GeometricGoo iMorphedGeometry = oMorphedGeometry.Morph(iMorph);
            if (iMorphedGeometry != null) oMorphedGeometry = iMorphedGeometry;
            iData.SetData(0, oMorphedGeometry);
        }

        #endregion Inputs/Outputs

        #region Morph Class Definition

        public class SpatialMorph : OnSpaceMorph
        {
            public List<On3dPoint> m_space;
            public List<On3dVector> m_motion;

            public SpatialMorph(List<GH_Point> space, List<GH_Vector> forces)
            {
                m_space = new List<On3dPoint>(space.Count);
                m_motion = new List<On3dVector>(space.Count);
                for (int i = 0; i < space.Count; i++)
                {
                    // Running out of forces marks the whole syntax invalid by nulling both lists,
                    // which SolveInstance checks.
                    if (i == forces.Count)
                    {
                        m_space = null;
                        m_motion = null;
                        return;
                    }
                    // Pairs with a null point or force are dropped together, which keeps
                    // m_space[i] matched with m_motion[i].
                    if (space[i] != null && (On3dVector)forces[i] != null)
                    {
                        m_space.Add(space[i].Point);
                        m_motion.Add((On3dVector)forces[i]);
                    }
                }
            }

            /// <param name="point">Point to subject to influence of space syntax.</param>
            /// <returns>Point as it has been morphed into XForm-space.</returns>
            public override On3dPoint MorphPoint(IOn3dPoint point)
            {
                double iWeightSum = 0;
                On3dVector oMotionSum = new On3dVector(0, 0, 0);//Accumulator.

                // Displacement = Σ(m_i/d_i) / Σ(1/d_i). Take points at x=0 and x=3 with forces z=1
                // and z=4, and a query at x=1. The weights are 1 and 0.5, so the displacement is
                // (1+2)/1.5 = 2 in z.
                for (int i = 0; i < m_space.Count; i++)
                {
                    double iDistance = point.DistanceTo(m_space[i]);
                    // A point on a syntax point gets exactly that point's force, and the 1/d
                    // division by zero is avoided.
                    if (iDistance < 1e-12)
                    {
                        return new On3dPoint(point.x + m_motion[i].x, point.y + m_motion[i].y, point.z + m_motion[i].z);
                    }

                    double iWeight = 1 / iDistance;
                    iWeightSum += iWeight;
                    oMotionSum += m_motion[i] * iWeight;
                }

                // Dividing by the weight sum turns the weighted sum into an average, so the result
                // stays within the range of the given forces.
                oMotionSum.x /= iWeightSum;
                oMotionSum.y /= iWeightSum;
                oMotionSum.z /= iWeightSum;
                
                return new On3dPoint(point.x + oMotionSum.x, point.y + oMotionSum.y, point.z + oMotionSum.z);
            }
        }

        #endregion Morph Class Definition

        #region Miscellaneous

        protected override string HelpDescription
        {
            get
            {
                // Appends this component's model of space to the base help text.
                return base.HelpDescription + " In this component, space is defined by a number of freely spaced points. Each point affects the space directly around it most strongly, but the radius of influence is infinite. Geometry is deformed based on the weighted and combined forces for all points in the spatial definition.";
            }
        }

        /// <summary>
        /// Gets the exposure for this component. Beta controls of all sorts should be labelled
        /// hidden or obscure, see Grasshopper.Kernel.GH_Exposure.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        /// <summary>
        /// Gets the ID (GUID) for this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{66E6596F-6C8F-4ac3-99E0-0C4B7A59A7F7}"); }
        }

        /// <summary>
        /// The small icon that will appear on a component.
        /// </summary>
        protected override System.Drawing.Bitmap Internal_Icon_24x24
        {
            get
            {
                return XformComponents.Properties.Resources.Default_24x24_SpatialDeform;
            }
        }
        #endregion
    }
}

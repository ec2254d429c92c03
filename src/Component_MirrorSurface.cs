/*
 * Mirrors geometry in a freeform surface or brep. SolveInstance reads the geometry, the surface
 * and the frame flag, then morphs the result of DuplicateGeometry with a SurfaceMirrorSpaceMorph.
 * When Morph returns null, that duplicate is output unchanged. MorphPoint first finds the closest
 * point on the brep. It then either reflects the point through that brep point or, in frame mode,
 * across the tangent plane of the underlying surface there.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using RMA.OpenNURBS;

namespace SquishyXMorphs
{
    public class Component_MirrorSurface : GH_Component
    {
        public Component_MirrorSurface()
            : base("Mirror Surface", "Mirror", "Mirror geometry in a freeform surface.", "XForm", "Morph")
        { }

        #region Inputs/Outputs

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.Register_GeometryParam("Geometry", "G", "Geometry to mirror", false);
            pManager.Register_SurfaceParam("Surface", "S", "Mirror surface", false);
            pManager.Register_BooleanParam("Frame", "F", "Mirror frame (if true, mirror behaviour extends beyond surface edge)", true, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GeometryParam("Geometry", "G", "Mirrored geometry");
        }

        protected override void SolveInstance(IGH_DataAccess iData)
        {
            IGH_GeometricGoo iGeometry = null;
            GH_Surface iSurface = null;
            GH_Boolean iFrame = null;

            if (!iData.GetData<IGH_GeometricGoo>(0, out iGeometry)) return;
            if (!iData.GetData<GH_Surface>(1, out iSurface)) return;
            if (!iData.GetData<GH_Boolean>(2, out iFrame)) return;
            if (!iGeometry.IsValid) return;
            if (!iSurface.IsValid) return;

            IGH_GeometricGoo oMorphedGeometry = iGeometry.DuplicateGeometry();
            SurfaceMirrorSpaceMorph iMorph = new SurfaceMirrorSpaceMorph(iSurface, iFrame.Value);
            iMorph.SetPreserveStructure(false);
            iMorph.SetQuickPreview(false);
            IGH_GeometricGoo iMorphedGeometry = oMorphedGeometry.Morph(iMorph);
            if (iMorphedGeometry != null) oMorphedGeometry = iMorphedGeometry;
            iData.SetData(0, oMorphedGeometry);
        }

        #endregion Inputs/Outputs

        #region Mirror Class Definition

        public class SurfaceMirrorSpaceMorph : OnSpaceMorph
        {
            protected GH_Surface m_mirror = null;
            protected bool m_frame = false;

            public SurfaceMirrorSpaceMorph(GH_Surface mirror, bool frame)
            {
                // A null surface is rejected here, so MorphPoint can use m_mirror without checks.
                if (mirror == null) throw new ArgumentNullException("Mirror cannot be a null reference");
                m_mirror = mirror;
                m_frame = frame;
            }

            public override On3dPoint MorphPoint(IOn3dPoint point)
            {
                // Get the closest point on the brep defining the surface.
                OnCOMPONENT_INDEX oClosestBrepComponent = new OnCOMPONENT_INDEX();
                On3dPoint oPoint = new On3dPoint();
                double iU = 0;
                double iV = 0;
                // The closest point is searched on the brep, so trims count here; oPoint, iU and
                // iV receive the result.
                if (!RMA.Rhino.RhUtil.RhinoBrepClosestPoint(m_mirror.BRep, point, oClosestBrepComponent, ref iU, ref iV, oPoint))
                {
                    // If we couldn't get a closest point, just return the same point.
                    return new On3dPoint(point);
                }

                // Frame mode mirrors across a plane instead of a point, so points beyond the edge
                // keep their position along the surface. For the unit square on z=0 and the point
                // (2,0,1), the closest brep point is (1,0,0). The frame gives (2,0,-1), while
                // point reflection gives (0,0,-1).
                if (m_frame)
                {
                    // Then get the closest point on the surface underlying the brep.
                    if (!m_mirror.Surface.GetClosestPoint(oPoint, ref iU, ref iV)) return new On3dPoint(point);
                    OnPlane oMirror = m_mirror.FrameAt(iU, iV);

                    OnXform oMorph = new OnXform();
                    // The mirror plane passes through the frame origin with the frame z axis as
                    // its normal.
                    oMorph.Mirror(oMirror.origin, oMirror.zaxis);
                    On3dPoint oMorphedPoint = new On3dPoint(point);
                    oMorphedPoint.Transform(oMorph);
                    return oMorphedPoint;
                }
                else
                {
                    // Mirror the point using the closest one as origin.
                    On3dPoint oProjectedPoint = oPoint + (oPoint - point);
                    return oProjectedPoint;
                }
            }
        }

        #endregion Mirror Class Definition

        #region Miscellaneous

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
            get { return new Guid("{6CE1AA3C-626B-4db7-8B5B-BF74C78F8C5E}"); }
        }

        /// <summary>
        /// The small icon that will appear on a component.
        /// </summary>
        protected override System.Drawing.Bitmap Internal_Icon_24x24
        {
            get
            {
                return XformComponents.Properties.Resources.Default_24x24_SurfaceMirror;
            }
        }
        #endregion
    }
}

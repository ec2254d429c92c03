/*
 * Mirrors geometry in a freeform curve by reflecting each point through a point found on that
 * curve. SolveInstance reads the geometry, the curve and the tangent flag, and builds a
 * CurveMirrorSpaceMorph. It applies the morph to the result of DuplicateGeometry rather than to
 * the input itself. MorphPoint does all the per-point work: it finds the closest curve parameter
 * and then reflects either through that curve point or through the foot on the tangent line there.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using RMA.OpenNURBS;

namespace SquishyXMorphs
{
    public class Component_MirrorCurve : GH_Component
    {
        public Component_MirrorCurve()
            : base("Mirror Curve", "Mirror", "Mirror a shape in a freeform curve.", "XForm", "Morph")
        { }

        #region Inputs/Outputs

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.Register_GeometryParam("Geometry", "G", "Geometry to mirror", false);
            pManager.Register_CurveParam("Curve", "C", "Mirror curve", false);
            pManager.Register_BooleanParam("Tangent", "T", "Mirror tangent (if true, mirror behaviour extends beyond curve ends)", true, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GeometryParam("Geometry", "G", "Mirrored geometry");
        }

        protected override void SolveInstance(IGH_DataAccess iData)
        {
            IGH_GeometricGoo iGeometry = null;
            GH_Curve iCurve = null;
            GH_Boolean iTangent = null;

            if (!iData.GetData<IGH_GeometricGoo>(0, out iGeometry)) return;
            if (!iData.GetData<GH_Curve>(1, out iCurve)) return;
            if (!iData.GetData<GH_Boolean>(2, out iTangent)) return;
            if (!iCurve.IsValid) return;
            if (!iGeometry.IsValid) return;

            CurveMirrorSpaceMorph iMorph = new CurveMirrorSpaceMorph(iCurve, iTangent.Value);
            iMorph.SetPreserveStructure(false);
            iMorph.SetQuickPreview(false);
            IGH_GeometricGoo oMorphedGeometry = iGeometry.DuplicateGeometry();
            IGH_GeometricGoo iMorphedGeometry = oMorphedGeometry.Morph(iMorph);
            // When Morph returns null, the unmorphed duplicate is output instead.
            if (iMorphedGeometry != null) oMorphedGeometry = iMorphedGeometry;
            iData.SetData(0, oMorphedGeometry);
        }

        #endregion Inputs/Outputs

        #region Mirror Class Definition

        public class CurveMirrorSpaceMorph : OnSpaceMorph
        {
            protected GH_Curve m_mirror = null;
            protected bool m_tangent = false;

            public CurveMirrorSpaceMorph(GH_Curve mirror, bool tangent)
            {
                // A null curve is rejected here, so MorphPoint can use m_mirror without checks.
                if (mirror == null) throw new ArgumentNullException("Mirror cannot be a null reference");
                m_mirror = mirror;
                m_tangent = tangent;
            }

            public override On3dPoint MorphPoint(IOn3dPoint point)
            {
                // Get the closest point on the curve.
                double iT = 0;
                // If no closest parameter is found, the point is returned unchanged.
                if (!m_mirror.Curve.GetClosestPoint(point, ref iT)) return new On3dPoint(point);
                On3dPoint oClosestPoint = m_mirror.Curve.PointAt(iT);

                // Tangent mode reflects across the tangent line at the closest parameter, which
                // extends the mirror past the curve ends. For the segment (0,0,0)–(1,0,0) and
                // point (2,1,0), the closest point is the end (1,0,0). The foot on the tangent
                // line is (2,0,0), giving (2,-1,0); the other branch gives (0,-1,0).
                if (m_tangent)
                {
                    On3dVector oTangent = m_mirror.Curve.TangentAt(iT);
                    OnLine oMirrorLine = new OnLine(oClosestPoint, oClosestPoint + oTangent);
                    oClosestPoint = oMirrorLine.ClosestPointTo(point);
                    // Point reflection: result = 2·C − P, where C is the foot point found above.
                    On3dPoint oProjectedPoint = oClosestPoint + (oClosestPoint - point);
                    return oProjectedPoint;
                }
                else
                {
                    // Mirror the point on the perpendicular point that it is closest to.
                    On3dPoint oProjectedPoint = oClosestPoint + (oClosestPoint - point);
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
            get { return new Guid("{9C9F8219-AE88-4d29-BA1B-3433ED713639}"); }
        }

        /// <summary>
        /// The small icon that will appear on a component.
        /// </summary>
        protected override System.Drawing.Bitmap Internal_Icon_24x24
        {
            get
            {
                return XformComponents.Properties.Resources.Default_24x24_CurveMirror;
            }
        }
        #endregion
    }
}

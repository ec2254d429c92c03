/*
 * Builds an eight-cornered box spanning two surfaces from the four corners of a 2D parameter
 * domain on each surface. SolveInstance reads the four inputs in the order registered and returns
 * without output if any is missing or invalid. It evaluates the corners, warns and stops if any
 * corner evaluates to null, and otherwise emits one GH_TwistedBox. Corners 0–3 come from surface A
 * and corners 4–7 from surface B.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using RMA.OpenNURBS;

namespace SquishyXMorphs
{
    public class Component_Create2SurfaceBox : GH_Component
    {
        public Component_Create2SurfaceBox()
            : base("Blend Box", "BlendBox", "Create a twisted box between two surfaces.", "XForm", "Morph")
        { }

        #region Inputs/Outputs

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.Register_SurfaceParam("Surface A", "Sa", "First surface", false);
            pManager.Register_2DIntervalParam("Domain A", "Da", "Domain on first surface", false);
            pManager.Register_SurfaceParam("Surface B", "Sb", "Second surface", false);
            pManager.Register_2DIntervalParam("Domain B", "Db", "Domain on second surface", false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The output uses the custom Parameter_TwistedBox type so that it can carry the
            // GH_TwistedBox value set in SolveInstance.
            Parameter_TwistedBox param = new Parameter_TwistedBox();
            pManager.RegisterParam(param, "Twisted Box", "B", "Resulting blend box");
        }

        protected override void SolveInstance(IGH_DataAccess iData)
        {
            GH_Surface iInitial = null;
            GH_Interval2D iInitialDomain = null;
            GH_Surface iFinal = null;
            GH_Interval2D iFinalDomain = null;

            if (!iData.GetData(0, out iInitial)) return;
            if (!iData.GetData(1, out iInitialDomain)) return;
            if (!iData.GetData(2, out iFinal)) return;
            if (!iData.GetData(3, out iFinalDomain)) return;
            if (!iInitial.IsValid) return;
            if (!iInitialDomain.IsValid) return;
            if (!iFinal.IsValid) return;
            if (!iFinalDomain.IsValid) return;

            On3dPoint iP1, iP2, iP3, iP4;
            // Corners are taken around the domain rectangle as (U0,V0), (U1,V0), (U1,V1), (U0,V1).
            // For U 0..1 and V 0..2 this evaluates (0,0), (1,0), (1,2), (0,2).
            iP1 = iInitial.PointAt(iInitialDomain.U0, iInitialDomain.V0);
            iP2 = iInitial.PointAt(iInitialDomain.U1, iInitialDomain.V0);
            iP3 = iInitial.PointAt(iInitialDomain.U1, iInitialDomain.V1);
            iP4 = iInitial.PointAt(iInitialDomain.U0, iInitialDomain.V1);
            if (iP1 == null || iP2 == null || iP3 == null || iP4 == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Not all domain corners could be evaluated");
                return;
            }

            On3dPoint iP5, iP6, iP7, iP8;
            // Surface B uses the same winding, so box corner i on A pairs with corner i+4 on B.
            // Changing the order on one side only changes which corners are paired.
            iP5 = iFinal.PointAt(iFinalDomain.U0, iFinalDomain.V0);
            iP6 = iFinal.PointAt(iFinalDomain.U1, iFinalDomain.V0);
            iP7 = iFinal.PointAt(iFinalDomain.U1, iFinalDomain.V1);
            iP8 = iFinal.PointAt(iFinalDomain.U0, iFinalDomain.V1);
            if (iP5 == null || iP6 == null || iP7 == null || iP8 == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Not all domain corners could be evaluated");
                return;
            }

            // Corner indices fix the box topology: 0–3 form the face on surface A and 4–7 the face
            // on surface B.
            GH_TwistedBox oBox = new GH_TwistedBox();
            oBox.Corner(0, iP1);
            oBox.Corner(1, iP2);
            oBox.Corner(2, iP3);
            oBox.Corner(3, iP4);
            oBox.Corner(4, iP5);
            oBox.Corner(5, iP6);
            oBox.Corner(6, iP7);
            oBox.Corner(7, iP8);
            iData.SetData(0, oBox);
        }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Gets the exposure for this component. Beta controls of all sorts should be labelled
        /// hidden or obscure, see Grasshopper.Kernel.GH_Exposure.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// Gets the ID (GUID) for this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            // The GUID identifies this component type, so it must stay unique and unchanged for
            // saved definitions to find it.
            get { return new Guid("{6283FB37-E273-4eb2-8D2A-E347881E3928}"); }
        }

        /// <summary>
        /// The small icon that will appear on a component.
        /// </summary>
        protected override System.Drawing.Bitmap Internal_Icon_24x24
        {
            get
            {
                return XformComponents.Properties.Resources.Default_24x24_BlendBox;
            }
        }
        #endregion
    }
}

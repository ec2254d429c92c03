using Grasshopper.Kernel;

namespace SquishyXMorphs
{
    /// <summary>
    /// The parameter that carries twisted boxes out of the Blend Box component.
    /// </summary>
    public class Parameter_TwistedBox : GH_Param<GH_TwistedBox>
    {
    }
}

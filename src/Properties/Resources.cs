/*
 * Each icon property opens the PNG embedded under "XformComponents.Properties." followed by its
 * name and builds a new Bitmap from it on every read.
 */
using System.Drawing;

namespace XformComponents.Properties
{
    /// <summary>
    /// The component icons, embedded in the assembly as PNG files beside this one.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Default_24x24_BlendBox { get { return Load("Default_24x24_BlendBox"); } }
        internal static Bitmap Default_24x24_CurveMirror { get { return Load("Default_24x24_CurveMirror"); } }
        internal static Bitmap Default_24x24_SurfaceMirror { get { return Load("Default_24x24_SurfaceMirror"); } }
        internal static Bitmap Default_24x24_SpatialDeform { get { return Load("Default_24x24_SpatialDeform"); } }

        private static Bitmap Load(string name)
        {
            // A missing resource yields a null stream, and the Bitmap constructor then throws.
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("XformComponents.Properties." + name + ".png"));
        }
    }
}

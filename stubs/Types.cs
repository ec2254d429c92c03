// Stand-in for Grasshopper's early data types (Grasshopper.Kernel.Types): the members the components call.
// Points and curves are the geometry the host can hand in; surfaces are bilinear patches.
using System.Linq;
using RMA.OpenNURBS;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_GeometricGoo
    {
        bool IsValid { get; }
        IGH_GeometricGoo DuplicateGeometry();
        /// <summary>Sends each point through the morph, in place.</summary>
        IGH_GeometricGoo Morph(OnSpaceMorph morph);
        void Translate(On3dVector motion);
    }

    public class GH_Point : IGH_GeometricGoo
    {
        public On3dPoint Point;
        public GH_Point(On3dPoint point) { Point = point; }

        public bool IsValid { get { return Point != null; } }
        public IGH_GeometricGoo DuplicateGeometry() { return new GH_Point(new On3dPoint(Point)); }
        public IGH_GeometricGoo Morph(OnSpaceMorph morph) { Point = morph.MorphPoint(Point); return this; }
        public void Translate(On3dVector motion) { Point = Point + motion; }
        public override string ToString() { return "Point " + Point; }
    }

    public class GH_Curve : IGH_GeometricGoo
    {
        public OnCurve Curve;
        public GH_Curve(OnCurve curve) { Curve = curve; }

        public bool IsValid { get { return Curve != null && Curve.Points.Count > 1; } }
        public IGH_GeometricGoo DuplicateGeometry() { return new GH_Curve(new OnCurve(Curve.Points.Select(p => new On3dPoint(p)))); }

        public IGH_GeometricGoo Morph(OnSpaceMorph morph)
        {
            for (int i = 0; i < Curve.Points.Count; i++) Curve.Points[i] = morph.MorphPoint(Curve.Points[i]);
            return this;
        }

        public void Translate(On3dVector motion)
        {
            for (int i = 0; i < Curve.Points.Count; i++) Curve.Points[i] = Curve.Points[i] + motion;
        }

        public override string ToString() { return "Curve " + string.Join(" ", Curve.Points); }
    }

    public class GH_Surface
    {
        public readonly OnSurface Surface;
        public readonly OnBrep BRep;
        public GH_Surface(OnSurface surface) { Surface = surface; BRep = new OnBrep(surface); }

        public bool IsValid { get { return Surface != null; } }
        public On3dPoint PointAt(double u, double v) { return Surface.PointAt(u, v); }

        /// <summary>The frame at (u, v): origin on the surface, z axis the unit normal.</summary>
        public OnPlane FrameAt(double u, double v)
        {
            On3dVector normal = On3dVector.Cross(Surface.DerivativeU(v), Surface.DerivativeV(u));
            return new OnPlane { origin = PointAt(u, v), zaxis = normal * (1 / normal.Length) };
        }
    }

    public class GH_Interval2D
    {
        public readonly double U0, U1, V0, V1;
        public GH_Interval2D(double u0, double u1, double v0, double v1) { U0 = u0; U1 = u1; V0 = v0; V1 = v1; }

        public bool IsValid { get { return new[] { U0, U1, V0, V1 }.All(d => !double.IsNaN(d) && !double.IsInfinity(d)); } }
    }

    public class GH_Boolean
    {
        public readonly bool Value;
        public GH_Boolean(bool value) { Value = value; }
    }

    public class GH_Vector
    {
        public readonly On3dVector Value;
        public GH_Vector(On3dVector value) { Value = value; }

        public static explicit operator On3dVector(GH_Vector vector) { return vector == null ? null : vector.Value; }
    }
}

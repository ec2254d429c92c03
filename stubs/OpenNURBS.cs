// Stand-in for Rhino's early .NET SDK (RMA.OpenNURBS, RMA.Rhino): only the members the components
// call. Curves are polylines and surfaces bilinear patches, but the geometry on them is computed for real.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RMA.OpenNURBS
{
    public interface IOn3dPoint
    {
        double x { get; }
        double y { get; }
        double z { get; }
        double DistanceTo(IOn3dPoint point);
    }

    public class On3dPoint : IOn3dPoint
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public On3dPoint() { }
        public On3dPoint(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public On3dPoint(IOn3dPoint p) : this(p.x, p.y, p.z) { }

        public double DistanceTo(IOn3dPoint p) { return (this - p).Length; }

        public void Transform(OnXform xform)
        {
            // Only the three affine rows exist here and no division by a homogeneous w is done,
            // whereas openNURBS transforms points by a full 4x4 matrix and divides by w.
            double[] c = { x, y, z, 1 };
            double[] r = new double[3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 4; j++)
                    r[i] += xform.m[i, j] * c[j];
            x = r[0]; y = r[1]; z = r[2];
        }

        public static On3dPoint operator +(On3dPoint p, On3dVector v) { return new On3dPoint(p.x + v.x, p.y + v.y, p.z + v.z); }
        public static On3dVector operator -(On3dPoint a, IOn3dPoint b) { return new On3dVector(a.x - b.x, a.y - b.y, a.z - b.z); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.####}, {1:0.####}, {2:0.####})", x, y, z);
        }
    }

    public class On3dVector
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public On3dVector(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

        internal double Length { get { return Math.Sqrt(Dot(this, this)); } }
        internal static double Dot(On3dVector a, On3dVector b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        internal static On3dVector Cross(On3dVector a, On3dVector b) { return new On3dVector(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

        public static On3dVector operator +(On3dVector a, On3dVector b) { return new On3dVector(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static On3dVector operator *(On3dVector v, double f) { return new On3dVector(v.x * f, v.y * f, v.z * f); }
    }

    /// <summary>The infinite line through two points.</summary>
    public class OnLine
    {
        private readonly On3dPoint m_from;
        private readonly On3dVector m_direction;

        public OnLine(On3dPoint from, On3dPoint to) { m_from = from; m_direction = to - from; }

        public On3dPoint ClosestPointTo(IOn3dPoint point)
        {
            double t = On3dVector.Dot(new On3dPoint(point) - m_from, m_direction) / On3dVector.Dot(m_direction, m_direction);
            return m_from + m_direction * t;
        }
    }

    public abstract class OnSpaceMorph
    {
        public abstract On3dPoint MorphPoint(IOn3dPoint point);
        // Points are morphed exactly here, so neither setting changes anything.
        public void SetPreserveStructure(bool preserve) { }
        public void SetQuickPreview(bool quick) { }
    }

    /// <summary>A polyline; t runs from 0 at the first point to n-1 at the last, one unit a segment.</summary>
    public class OnCurve
    {
        public readonly List<On3dPoint> Points;

        public OnCurve(IEnumerable<On3dPoint> points) { Points = points.ToList(); }

        private int Segment(double t) { return (int)Math.Max(0, Math.Min(Points.Count - 2, Math.Floor(t))); }

        public On3dPoint PointAt(double t)
        {
            int i = Segment(t);
            return Points[i] + (Points[i + 1] - Points[i]) * (t - i);
        }

        public On3dVector TangentAt(double t)
        {
            int i = Segment(t);
            On3dVector d = Points[i + 1] - Points[i];
            return d * (1 / d.Length);
        }

        public bool GetClosestPoint(IOn3dPoint point, ref double t)
        {
            double best = double.MaxValue;
            for (int i = 0; i + 1 < Points.Count; i++)
            {
                On3dVector d = Points[i + 1] - Points[i];
                double s = Math.Max(0, Math.Min(1, On3dVector.Dot(new On3dPoint(point) - Points[i], d) / On3dVector.Dot(d, d)));
                double distance = (Points[i] + d * s).DistanceTo(point);
                if (distance < best) { best = distance; t = i + s; }
            }
            return best < double.MaxValue;
        }
    }

    /// <summary>A bilinear patch through corners (u,v) = (0,0), (1,0), (1,1), (0,1); domain [0,1] x [0,1].</summary>
    public class OnSurface
    {
        private readonly On3dPoint m_p00, m_p10, m_p11, m_p01;

        public OnSurface(On3dPoint p00, On3dPoint p10, On3dPoint p11, On3dPoint p01) { m_p00 = p00; m_p10 = p10; m_p11 = p11; m_p01 = p01; }

        /// <summary>The point at (u, v), or null outside the domain.</summary>
        public On3dPoint PointAt(double u, double v)
        {
            if (u < 0 || u > 1 || v < 0 || v > 1) return null;
            return m_p00 + (m_p10 - m_p00) * u + (m_p01 - m_p00) * v + Twist * (u * v);
        }

        private On3dVector Twist { get { return (m_p11 - m_p10) + (m_p00 - m_p01); } }
        internal On3dVector DerivativeU(double v) { return (m_p10 - m_p00) + Twist * v; }
        internal On3dVector DerivativeV(double u) { return (m_p01 - m_p00) + Twist * u; }

        /// <summary>The closest point within the domain: the nearest of a grid of samples, refined by Newton's method.</summary>
        public bool GetClosestPoint(IOn3dPoint point, ref double u, ref double v)
        {
            double best = double.MaxValue;
            for (int i = 0; i <= 10; i++)
                for (int j = 0; j <= 10; j++)
                {
                    double distance = PointAt(i / 10.0, j / 10.0).DistanceTo(point);
                    if (distance < best) { best = distance; u = i / 10.0; v = j / 10.0; }
                }
            for (int k = 0; k < 100; k++)
            {
                On3dVector r = PointAt(u, v) - point, su = DerivativeU(v), sv = DerivativeV(u);
                double gu = On3dVector.Dot(r, su), gv = On3dVector.Dot(r, sv);
                double huu = On3dVector.Dot(su, su), hvv = On3dVector.Dot(sv, sv), huv = On3dVector.Dot(su, sv) + On3dVector.Dot(r, Twist);
                double det = huu * hvv - huv * huv;
                if (det <= 0) { det = huu * hvv; huv = 0; }
                double du = (hvv * gu - huv * gv) / det, dv = (huu * gv - huv * gu) / det;
                double nu = u - du, nv = v - dv;
                // Where one parameter is held at the domain's edge, the other takes its own Newton step.
                bool outU = nu < 0 || nu > 1, outV = nv < 0 || nv > 1;
                if (outU && !outV) nv = v - gv / hvv;
                if (outV && !outU) nu = u - gu / huu;
                nu = Math.Max(0, Math.Min(1, nu)); nv = Math.Max(0, Math.Min(1, nv));
                bool done = Math.Abs(nu - u) < 1e-12 && Math.Abs(nv - v) < 1e-12;
                u = nu; v = nv;
                if (done) break;
            }
            return true;
        }
    }

    /// <summary>A brep of one untrimmed face.</summary>
    public class OnBrep
    {
        internal readonly OnSurface Face;
        public OnBrep(OnSurface face) { Face = face; }
    }

    public class OnCOMPONENT_INDEX { }

    public class OnPlane
    {
        public On3dPoint origin;
        public On3dVector zaxis;
    }

    public class OnXform
    {
        internal readonly double[,] m = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 } };

        /// <summary>Makes this the reflection across the plane through origin with that normal.</summary>
        public void Mirror(On3dPoint origin, On3dVector normal)
        {
            On3dVector n = normal * (1 / normal.Length);
            double[] c = { n.x, n.y, n.z };
            double d = On3dVector.Dot(origin - new On3dPoint(0, 0, 0), n);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++) m[i, j] = (i == j ? 1 : 0) - 2 * c[i] * c[j];
                m[i, 3] = 2 * d * c[i];
            }
        }
    }
}

namespace RMA.Rhino
{
    using RMA.OpenNURBS;

    public static class RhUtil
    {
        /// <summary>Finds the closest point on the brep and writes it into result.</summary>
        public static bool RhinoBrepClosestPoint(OnBrep brep, IOn3dPoint point, OnCOMPONENT_INDEX ci, ref double u, ref double v, On3dPoint result)
        {
            // Here ci is ignored, whereas Rhino's function reports in it which brep component
            // holds the closest point.
            if (!brep.Face.GetClosestPoint(point, ref u, ref v)) return false;
            On3dPoint p = brep.Face.PointAt(u, v);
            result.x = p.x; result.y = p.y; result.z = p.z;
            return true;
        }
    }
}

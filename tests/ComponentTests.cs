/*
 * Tests drive each of the four components as a host would. Solve puts arguments into inputs in the
 * order the component registered them, runs one solution and returns the first output's items. The
 * expected values are reflections and blends worked by hand on flat or twisted bilinear patches
 * and on straight lines. AssertPoints compares them within 1e-6, and the warnings raised on bad
 * input are checked as exact strings.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using RMA.OpenNURBS;
using SquishyXMorphs;
using Xunit;

public class ComponentTests
{
    static On3dPoint P(double x, double y, double z) { return new On3dPoint(x, y, z); }
    /// <summary>
    /// This is a patch in the plane at height z that maps (u, v) to (10u, 10v, z), so its domain
    /// covers x and y from 0 to 10.
    /// </summary>
    static GH_Surface Square(double z) { return new GH_Surface(new OnSurface(P(0, 0, z), P(10, 0, z), P(10, 10, z), P(0, 10, z))); }
    /// <summary>
    /// This is a polyline of one segment, so t runs from 0 at (0,0,0) to 1 at (10,0,0).
    /// </summary>
    static GH_Curve Line() { return new GH_Curve(new OnCurve(new[] { P(0, 0, 0), P(10, 0, 0) })); }

    // Does the host's part: an object[] input is a list, null leaves the input empty.
    static List<object> Solve(GH_Component component, params object[] inputs)
    {
        for (int i = 0; i < inputs.Length; i++)
            if (inputs[i] is object[] list) component.Inputs[i].Data.AddRange(list);
            else if (inputs[i] != null) component.Inputs[i].Data.Add(inputs[i]);
        component.Solve();
        // Only the first output's list is returned, so the tests check nothing the components put
        // on other outputs.
        return component.Outputs[0].Data;
    }

    static void AssertPoints(object geometry, params On3dPoint[] expected)
    {
        // A GH_Point gives its single point; anything else is cast to GH_Curve, so any other type
        // fails here with an InvalidCastException.
        List<On3dPoint> actual = geometry is GH_Point point ? new List<On3dPoint> { point.Point } : ((GH_Curve)geometry).Curve.Points;
        Assert.Equal(expected.Length, actual.Count);
        for (int i = 0; i < expected.Length; i++)
            Assert.True(expected[i].DistanceTo(actual[i]) < 1e-6, "expected " + expected[i] + ", got " + actual[i]);
    }

    [Fact]
    public void EachComponentIsListedUnderXformMorphAndGivesNothingWithoutInput()
    {
        var guids = new HashSet<System.Guid>();
        foreach (GH_Component c in new GH_Component[] { new Component_Create2SurfaceBox(), new Component_MirrorCurve(), new Component_MirrorSurface(), new Component_SpatialDeform() })
        {
            Assert.Equal("XForm", c.Category);
            Assert.Equal("Morph", c.SubCategory);
            Assert.Equal(24, c.Icon_24x24.Width);
            Assert.Equal(24, c.Icon_24x24.Height);
            // Assert.StartsWith takes the expected prefix first, so each help text must begin with
            // the component's description.
            Assert.StartsWith(c.Description, c.HelpText);
            // HashSet.Add returns false for a Guid it already holds, so two components sharing a
            // Guid fail here.
            Assert.True(guids.Add(c.ComponentGuid));
            // With no arguments every input stays empty and GetData sees only defaults such as the
            // Boolean's, so no component may output anything.
            Assert.Empty(Solve(c));
        }
        Assert.Contains("radius of influence is infinite", new Component_SpatialDeform().HelpText);
    }

    [Fact]
    public void BlendBoxTakesLowerCornersFromAAndUpperFromB()
    {
        var box = (GH_TwistedBox)Assert.Single(Solve(new Component_Create2SurfaceBox(),
            Square(0), new GH_Interval2D(0, 0.5, 0, 1), Square(10), new GH_Interval2D(0.5, 1, 0, 1)));
        // A gives x from 0 to 5 at z = 0 for u in [0, 0.5], and B gives x from 5 to 10 at z = 10
        // for u in [0.5, 1]. The corners run (u0,v0), (u1,v0), (u1,v1), (u0,v1).
        var expected = new[] { P(0, 0, 0), P(5, 0, 0), P(5, 10, 0), P(0, 10, 0), P(5, 0, 10), P(10, 0, 10), P(10, 10, 10), P(5, 10, 10) };
        for (int i = 0; i < 8; i++) Assert.True(expected[i].DistanceTo(box.Corner(i)) < 1e-9);

        var outside = new Component_Create2SurfaceBox();
        // A u interval reaching 1.5 leaves the domain, where OnSurface.PointAt returns null, so no
        // box is made and a warning is raised instead.
        Assert.Empty(Solve(outside, Square(0), new GH_Interval2D(0.5, 1.5, 0, 1), Square(10), new GH_Interval2D(0.5, 1, 0, 1)));
        Assert.Equal(new[] { "Warning: Not all domain corners could be evaluated" }, outside.RuntimeMessages);
    }

    [Fact]
    public void MirrorCurveReflectsThroughClosestPointOrTangentLine()
    {
        // The closest point to (2,3,0) is (2,0,0), inside the segment. Reflecting through it and
        // reflecting across the x axis both give (2,-3,0).
        AssertPoints(Assert.Single(Solve(new Component_MirrorCurve(), new GH_Point(P(2, 3, 0)), Line(), new GH_Boolean(false))), P(2, -3, 0));
        AssertPoints(Assert.Single(Solve(new Component_MirrorCurve(), new GH_Point(P(2, 3, 0)), Line(), new GH_Boolean(true))), P(2, -3, 0));
        // The closest point to (12,3,0) is clamped to the end (10,0,0), and the reflection through
        // that point is (20-12, -3, 0) = (8,-3,0).
        AssertPoints(Assert.Single(Solve(new Component_MirrorCurve(), new GH_Point(P(12, 3, 0)), Line(), new GH_Boolean(false))), P(8, -3, 0));
        // Across the tangent line, which is the whole x axis, only y and z change sign, giving
        // (12,-3,0).
        AssertPoints(Assert.Single(Solve(new Component_MirrorCurve(), new GH_Point(P(12, 3, 0)), Line(), new GH_Boolean(true))), P(12, -3, 0));
        // With the Boolean input left empty the result matches the true case, so the default is
        // the tangent-line mode.
        AssertPoints(Assert.Single(Solve(new Component_MirrorCurve(), new GH_Point(P(12, 3, 0)), Line())), P(12, -3, 0));

        var shape = new GH_Curve(new OnCurve(new[] { P(2, 3, 0), P(4, 5, 1) }));
        // Each point keeps x and has y and z negated, as in a reflection across the x axis:
        // (4,5,1) becomes (4,-5,-1).
        AssertPoints(Assert.Single(Solve(new Component_MirrorCurve(), shape, Line())), P(2, -3, 0), P(4, -5, -1));
        // The input curve is unchanged, so the component must mirror a copy rather than the curve
        // it was given.
        AssertPoints(shape, P(2, 3, 0), P(4, 5, 1));
    }

    [Fact]
    public void MirrorSurfaceReflectsThroughClosestPointOrTangentPlane()
    {
        // On the patch z = 0, the closest point to (2,3,5) is (2,3,0), inside the domain, so both
        // modes give (2,3,-5).
        AssertPoints(Assert.Single(Solve(new Component_MirrorSurface(), new GH_Point(P(2, 3, 5)), Square(0), new GH_Boolean(false))), P(2, 3, -5));
        AssertPoints(Assert.Single(Solve(new Component_MirrorSurface(), new GH_Point(P(2, 3, 5)), Square(0), new GH_Boolean(true))), P(2, 3, -5));
        // The point (12,5,3) lies beyond the edge x = 10, so its closest point clamps to (10,5,0),
        // and the reflection through it gives (8,5,-3).
        AssertPoints(Assert.Single(Solve(new Component_MirrorSurface(), new GH_Point(P(12, 5, 3)), Square(0), new GH_Boolean(false))), P(8, 5, -3));
        // The default again matches the tangent-plane mode: the plane z = 0 is crossed, so only z
        // flips, giving (12,5,-3).
        AssertPoints(Assert.Single(Solve(new Component_MirrorSurface(), new GH_Point(P(12, 5, 3)), Square(0))), P(12, 5, -3));

        // z = xy/20: (2.88, 5.85, 3.085) lies on the normal through (3.5, 6.2, 1.085), its closest point.
        var twisted = new GH_Surface(new OnSurface(P(0, 0, 0), P(10, 0, 0), P(10, 10, 5), P(0, 10, 0)));
        // Reflecting through the closest point gives 2 × (3.5, 6.2, 1.085) − (2.88, 5.85, 3.085) =
        // (4.12, 6.55, -0.915).
        AssertPoints(Assert.Single(Solve(new Component_MirrorSurface(), new GH_Point(P(2.88, 5.85, 3.085)), twisted, new GH_Boolean(false))), P(4.12, 6.55, -0.915));
    }

    [Fact]
    public void SpatialDeformBlendsForcesByInverseDistance()
    {
        // The pair with a null point is dropped; the force beyond the point count is ignored.
        var points = new object[] { new GH_Point(P(0, 0, 0)), null, new GH_Point(P(4, 0, 0)) };
        var forces = new object[] { new GH_Vector(new On3dVector(10, 0, 0)), new GH_Vector(new On3dVector(9, 9, 9)), new GH_Vector(new On3dVector(0, 0, 0)), new GH_Vector(new On3dVector(9, 9, 9)) };
        // (1,0,0) lies 1 from (0,0,0) and 3 from (4,0,0), giving weights 1 and 1/3. The blend is
        // (10·1 + 0·1/3) / (4/3) = 7.5 along x, which moves the point to 8.5.
        AssertPoints(Assert.Single(Solve(new Component_SpatialDeform(), new GH_Point(P(1, 0, 0)), points, forces)), P(8.5, 0, 0));
        // A point that sits exactly on a source point takes that point's force whole: (0,0,0) +
        // (10,0,0).
        AssertPoints(Assert.Single(Solve(new Component_SpatialDeform(), new GH_Point(P(0, 0, 0)), points, forces)), P(10, 0, 0));

        var up = new object[] { new GH_Vector(new On3dVector(0, 0, 5)) };
        // With a single point and force, every point gets the full force whatever its distance, so
        // both ends of the line rise by 5.
        AssertPoints(Assert.Single(Solve(new Component_SpatialDeform(), Line(), new object[] { new GH_Point(P(3, 3, 3)) }, up)), P(0, 0, 5), P(10, 0, 5));

        var unequal = new Component_SpatialDeform();
        // Two points against one force is fewer forces than points, so nothing is output and only
        // the warning below is raised.
        Assert.Empty(Solve(unequal, Line(), new object[] { new GH_Point(P(0, 0, 0)), new GH_Point(P(4, 0, 0)) }, up));
        Assert.Equal(new[] { "Warning: You must supply equal numbers of initial and target points." }, unequal.RuntimeMessages);
    }
}

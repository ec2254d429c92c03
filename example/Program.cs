// Does the host's part: creates the four components, lists them as the toolbar would, gives each a
// small input, solves it and prints its outputs and runtime messages.
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using RMA.OpenNURBS;
using SquishyXMorphs;

static class Program
{
    static On3dPoint P(double x, double y, double z) { return new On3dPoint(x, y, z); }

    /// <summary>
    /// Prints the component's listing, then puts argument i into input i, so arguments must follow
    /// the order in which the component registered its inputs. An object[] argument fills that
    /// input as a list and any other value becomes one item. Inputs past the last argument stay
    /// empty, so GetData falls back to their Default.
    /// </summary>
    static void Run(GH_Component component, params object[] inputs)
    {
        var icon = component.Icon_24x24;
        Console.WriteLine("{0} > {1}: {2} ({3}), {4}, icon {5}x{6}", component.Category, component.SubCategory,
            component.Name, component.NickName, component.Exposure, icon.Width, icon.Height);
        Console.WriteLine("  help: " + component.HelpText);
        for (int i = 0; i < inputs.Length; i++)
            if (inputs[i] is object[] list) component.Inputs[i].Data.AddRange(list);
            else component.Inputs[i].Data.Add(inputs[i]);
        component.Solve();
        foreach (var output in component.Outputs)
            foreach (var data in output.Data) Console.WriteLine("  {0}: {1}", output.Name, data);
        foreach (var message in component.RuntimeMessages) Console.WriteLine("  " + message);
    }

    static void Main()
    {
        var flat = new GH_Surface(new OnSurface(P(0, 0, 0), P(10, 0, 0), P(10, 10, 0), P(0, 10, 0)));
        // Corner (10,10) is lifted to z = 15, so this patch is not flat: it maps (u, v) to (10u,
        // 10v, 10 + 5uv).
        var twisted = new GH_Surface(new OnSurface(P(0, 0, 10), P(10, 0, 10), P(10, 10, 15), P(0, 10, 10)));
        var curve = new GH_Curve(new OnCurve(new[] { P(0, 0, 0), P(10, 0, 0), P(10, 10, 0) }));
        var shape = new GH_Curve(new OnCurve(new[] { P(2, 3, 0), P(4, 5, 1) }));

        // The lower corners come from the left half of the flat patch and the upper ones from the
        // right half of the twisted patch.
        Run(new Component_Create2SurfaceBox(), flat, new GH_Interval2D(0, 0.5, 0, 1), twisted, new GH_Interval2D(0.5, 1, 0, 1));
        // There is no third argument, so the mirror mode comes from the Boolean input's default.
        Run(new Component_MirrorCurve(), shape, curve);
        Run(new Component_MirrorSurface(), new GH_Point(P(4.5, 4.5, 13.25)), twisted);
        Run(new Component_SpatialDeform(), shape, new object[] { new GH_Point(P(0, 0, 0)), new GH_Point(P(4, 0, 0)) },
            new object[] { new GH_Vector(new On3dVector(10, 0, 0)), new GH_Vector(new On3dVector(0, 0, 0)) });
    }
}

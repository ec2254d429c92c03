// Stand-in for Grasshopper's early kernel (Grasshopper.Kernel): the members the components call, plus the
// host's part: it registers a component's parameters, takes input data, runs one solution and keeps
// what the component outputs and says. No data trees, no canvas.
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public enum GH_Exposure { primary, secondary }

    public enum GH_RuntimeMessageLevel { Warning }

    /// <summary>An input or output of a component and the data it holds.</summary>
    public class GH_Param
    {
        public string Name, NickName, Description;
        public bool List;
        /// <summary>What an input gives when the host puts no data in it.</summary>
        public object Default;
        public readonly List<object> Data = new List<object>();
    }

    /// <summary>A parameter carrying data of type T.</summary>
    public class GH_Param<T> : GH_Param { }

    public class GH_InputParamManager
    {
        private readonly List<GH_Param> m_params;
        internal GH_InputParamManager(List<GH_Param> inputs) { m_params = inputs; }

        private void Add(GH_Param param, string name, string nickname, string description, bool list, object value = null)
        {
            param.Name = name; param.NickName = nickname; param.Description = description; param.List = list; param.Default = value;
            m_params.Add(param);
        }

        public void Register_GeometryParam(string name, string nickname, string description, bool list) { Add(new GH_Param<IGH_GeometricGoo>(), name, nickname, description, list); }
        public void Register_CurveParam(string name, string nickname, string description, bool list) { Add(new GH_Param<GH_Curve>(), name, nickname, description, list); }
        public void Register_SurfaceParam(string name, string nickname, string description, bool list) { Add(new GH_Param<GH_Surface>(), name, nickname, description, list); }
        public void Register_2DIntervalParam(string name, string nickname, string description, bool list) { Add(new GH_Param<GH_Interval2D>(), name, nickname, description, list); }
        public void Register_PointParam(string name, string nickname, string description, bool list) { Add(new GH_Param<GH_Point>(), name, nickname, description, list); }
        public void Register_VectorParam(string name, string nickname, string description, bool list) { Add(new GH_Param<GH_Vector>(), name, nickname, description, list); }
        public void Register_BooleanParam(string name, string nickname, string description, bool value, bool list) { Add(new GH_Param<GH_Boolean>(), name, nickname, description, list, new GH_Boolean(value)); }
    }

    public class GH_OutputParamManager
    {
        private readonly List<GH_Param> m_params;
        internal GH_OutputParamManager(List<GH_Param> outputs) { m_params = outputs; }

        public void RegisterParam(GH_Param param, string name, string nickname, string description)
        {
            param.Name = name; param.NickName = nickname; param.Description = description;
            m_params.Add(param);
        }

        public void Register_GeometryParam(string name, string nickname, string description) { RegisterParam(new GH_Param<IGH_GeometricGoo>(), name, nickname, description); }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, out T destination);
        bool GetDataList<T>(int index, List<T> list);
        void SetData(int index, object data);
    }

    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component m_owner;
        internal GH_DataAccess(GH_Component owner) { m_owner = owner; }

        public bool GetData<T>(int index, out T destination)
        {
            GH_Param input = m_owner.Inputs[index];
            // Only the first item is read and SolveInstance runs once per Solve here, whereas
            // Grasshopper calls SolveInstance once for each item when an item input holds several.
            object item = input.Data.Count > 0 ? input.Data[0] : input.Default;
            destination = item is T ? (T)item : default(T);
            return item is T;
        }

        /// <summary>Adds the input's items of type T, nulls included.</summary>
        public bool GetDataList<T>(int index, List<T> list)
        {
            int count = list.Count;
            foreach (object item in m_owner.Inputs[index].Data)
                if (item == null || item is T) list.Add((T)item);
            return list.Count > count;
        }

        public void SetData(int index, object data) { m_owner.Outputs[index].Data.Add(data); }
    }

    public abstract class GH_Component
    {
        public readonly string Name, NickName, Description, Category, SubCategory;
        public readonly List<GH_Param> Inputs = new List<GH_Param>();
        public readonly List<GH_Param> Outputs = new List<GH_Param>();
        /// <summary>What the last solution said, each as "Level: text".</summary>
        public readonly List<string> RuntimeMessages = new List<string>();

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(Inputs));
            RegisterOutputParams(new GH_OutputParamManager(Outputs));
        }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        public abstract GH_Exposure Exposure { get; }
        public abstract Guid ComponentGuid { get; }
        protected abstract Bitmap Internal_Icon_24x24 { get; }
        protected virtual string HelpDescription { get { return Description; } }

        public Bitmap Icon_24x24 { get { return Internal_Icon_24x24; } }
        public string HelpText { get { return HelpDescription; } }

        protected void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) { RuntimeMessages.Add(level + ": " + text); }

        /// <summary>Runs one solution over the data in the inputs; the outputs and messages are those of this solution.</summary>
        public void Solve()
        {
            foreach (GH_Param output in Outputs) output.Data.Clear();
            RuntimeMessages.Clear();
            SolveInstance(new GH_DataAccess(this));
        }
    }
}

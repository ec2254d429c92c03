using System;
using System.Linq;
using RMA.OpenNURBS;

namespace SquishyXMorphs
{
    /// <summary>
    /// A box given by its eight corners: corners 0 to 3 run around the lower rectangle and corner
    /// k+4 sits over corner k, so the box can twist and taper.
    /// </summary>
    public class GH_TwistedBox
    {
        protected On3dPoint[] m_corners = new On3dPoint[8];

        #region Corners

        /// <summary>
        /// Gets the corner at the given index (0 to 7).
        /// </summary>
        public On3dPoint Corner(int index)
        {
            return m_corners[index];
        }

        /// <summary>
        /// Sets the corner at the given index (0 to 7).
        /// </summary>
        public void Corner(int index, On3dPoint point)
        {
            m_corners[index] = point;
        }

        #endregion

        public override string ToString()
        {
            return "Twisted Box " + String.Join(" ", m_corners.Select(c => c == null ? "(none)" : c.ToString()));
        }
    }
}

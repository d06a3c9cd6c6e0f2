// Stand-in for UnityEngine.RectOffset: left/right/top/bottom offsets (paddings, borders).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        /// <summary>
        /// Plain fields here; Unity's are properties.
        /// </summary>
        public int left;
        public int right;
        public int top;
        public int bottom;

        public override string ToString()
        {
            return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
        }
    }
}

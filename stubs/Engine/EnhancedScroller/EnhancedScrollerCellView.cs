// Stand-in for the EnhancedScroller package's cell view base class: what the scroller records on
// each view it shows.
using System;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>Views of prefabs with the same identifier are reused for one another.</summary>
        public string cellIdentifier;

        [NonSerialized]
        public int dataIndex;

        /// <summary>True while the view shows a cell; false once it is put away for reuse.</summary>
        [NonSerialized]
        public bool active;

        /// <summary>The prefab this view was made from (which spare views may stand for it).</summary>
        internal EnhancedScrollerCellView sourcePrefab;
    }
}

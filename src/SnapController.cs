/*
 * Turns off EnhancedScroller snapping while the user drags and turns it back on when the drag
 * ends, so snapping only acts after release.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.EventSystems;
 
[RequireComponent(typeof(EnhancedScroller))]
public class SnapController : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private EnhancedScroller scroller;
 
    private void Awake()
    {
        // RequireComponent guarantees an EnhancedScroller on this object, so this lookup has one
        // to find.
        scroller = GetComponent<EnhancedScroller>();
    }
 
    public void OnBeginDrag(PointerEventData data)
    {
        scroller.snapping = false;
    }
 
    public void OnEndDrag(PointerEventData data)
    {
        scroller.snapping = true;
    }
}

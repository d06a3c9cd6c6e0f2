/*
 * Watches a horizontal scrollbar every frame and fires the MatchCellView extra action once when
 * the scrollbar size drops to 0.89 or below. It arms again only after the size rises back above
 * that limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideAction : MonoBehaviour {

	public Scrollbar horizontalScrollbar;
	public ScrollRect sRect;

	bool showPrompt = false;
    float rightMinActionValLimit = 0.89f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // With sizes 0.95, 0.88, 0.85 and 0.9 in turn, the action fires at 0.88, stays latched at
        // 0.85, and re-arms at 0.9.
        if (horizontalScrollbar.size <= rightMinActionValLimit && !showPrompt){
            showPrompt = true;
            transform.GetComponent<MatchCellView>().OnClickExtraAction();

		}else if (horizontalScrollbar.size > rightMinActionValLimit){
            showPrompt = false;
        }
	}
}

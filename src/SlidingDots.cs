/*
 * Plays a loading animation that lights the child dots of a parent one at a time, repeated for a
 * given number of cycles. It then waits a delay and calls back. Each dot is coloured with the
 * active or inactive colour from GFConstants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SlidingDots : MonoBehaviour {

	public Transform dotsParent;

    public void StartDotsStrobeAnimation(float dotDuration, int cycles, float OnCompleteDelay, UnityAction OnComplete){
        StartCoroutine(DotsStrobeAnimation(dotDuration, cycles, OnCompleteDelay, OnComplete));
	}

	private IEnumerator DotsStrobeAnimation(float dotDuration, int cycles, float OnCompleteDelay, UnityAction OnComplete)
    {
		int cycleCount = 0;

		if (cycles < 0)
        {
			throw new ArgumentException("Must be at least one cycle", "cycles");
        }

		HideDots();

		// With 3 dots, 2 cycles and a duration of 0.33: lighting takes 0.99 s, a 0.33 s pause
		// hides the dots, another 0.99 s lights them again, and then OnCompleteDelay runs. Zero
		// cycles skips straight to that delay.
		while (cycleCount < cycles)
        {			
			foreach (Transform child in dotsParent)
            {
                // The wait only happens while this object is active, and a child without an Image
                // still costs a wait but isn't coloured.
                if (gameObject != null && gameObject.activeInHierarchy){

                    yield return new WaitForSeconds(dotDuration);
                    if (child.GetComponent<Image>() != null)
                    {
                        SetDotVisibleState(child.GetComponent<Image>(), true);
                    }
                }


			}

			cycleCount++;

			// Only hide the dots if we have more to do, keep the dots showing after they're done
			if (cycleCount < cycles)
            {
				yield return new WaitForSeconds(dotDuration);
				HideDots();
			}
		}

        // After the last cycle the dots stay lit through this delay and the callback.
        yield return new WaitForSeconds(OnCompleteDelay);

        if (OnComplete != null){
            OnComplete();
        }
	}

	private void HideDots()
    {
		foreach (Transform child in dotsParent)
        {
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                if (child.GetComponent<Image>() != null)
                {
                    SetDotVisibleState(child.GetComponent<Image>(), false);
                }
            }
            
		}
	}

	private void SetDotVisibleState(Image img, bool isActive)
    {
		img.color = isActive ? GFConstants.loading_dot_active_color : GFConstants.loading_dot_inactive_color;		
	}
}

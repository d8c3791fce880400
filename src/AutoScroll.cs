/*
 * Once StartScrolling is called, moves a ScrollRect from its top-right corner toward its
 * bottom-left over time. The scroll stops when the object is disabled, or when a controller stick
 * moves past a small dead zone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class AutoScroll : zfMonoBehaviourSingleton<AutoScroll> {

    public float CycleTime;
    private float timeCycled = 0f;

    private ScrollRect scrollRect;

	private bool cycle = false;

    public void StartScrolling()
    {
        scrollRect = this.GetComponent<ScrollRect>();
		cycle = true;
        timeCycled = 0f;
        scrollRect.normalizedPosition = new Vector2(1f, 1f);
    }

    void OnDisable()
    {
        cycle = false;
    }

	// Update is called once per frame
	void Update () {
	    if(cycle)
	    {
            // Time is added at half rate, so a full scroll takes twice CycleTime seconds. For
            // example, with CycleTime 5 it takes 10 seconds.
            timeCycled += Time.deltaTime / 2f;
            if (timeCycled > CycleTime)
	        {
                cycle = false;
	        }
            scrollRect.normalizedPosition = new Vector2(1f-(timeCycled / CycleTime), 1f - (timeCycled / CycleTime));
	    }

        if(InputTypeHelper.Controller)
        {
            // The 0.2 threshold ignores small stick drift, so only a deliberate move cancels the
            // auto scroll.
            if(Math.Abs(Input.GetAxis("Horizontal")) > 0.2f || Math.Abs(Input.GetAxis("Vertical")) > 0.2f)
            {
                OnMove();
            }
        }
	}

    public void OnMove()
    {
        cycle = false;
    }

}

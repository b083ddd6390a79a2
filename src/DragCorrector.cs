/*
 * Scales the EventSystem drag threshold with screen density, so a drag needs a similar physical
 * distance on different screens.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragCorrector : MonoBehaviour
{
	public int baseTH = 6;
	public int basePPI = 210;
	
	public int dragTH;

	// Use this for initialization
	void Start () 
	{
		// Integer math, e.g. at 420 dpi 6 * 420 / 210 = 12 pixels; a Screen.dpi of 0 gives a
		// threshold of 0.
		dragTH = baseTH * (int)Screen.dpi / basePPI;

		EventSystem es = GetComponent<EventSystem>();
		if (es)
        {
            es.pixelDragThreshold = dragTH;
        }
	}
}

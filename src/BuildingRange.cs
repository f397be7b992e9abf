/*
 * Resizes its own object into a flat marker: x and z get the given scale and y stays 0.1, so 4
 * gives (4, 0.1, 4).
 */
using UnityEngine;

public class BuildingRange : MonoBehaviour {

    [HideInInspector]
    public GameObject rangeDisplay;

	// Use this for initialization
	void Awake ()
    {
        rangeDisplay = this.transform.gameObject;
	}
	
	public void UpdateRange (float scale)
    {
        rangeDisplay = this.gameObject;
        rangeDisplay.transform.localScale = new Vector3(scale, 0.1f, scale);
    }

}

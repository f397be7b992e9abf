using UnityEngine;

/// <summary>
/// Sits on each star image of the level end panel. A star is complete when the level's stars reach
/// its ID, so the three stars carry IDs 1, 2 and 3.
/// </summary>
public class StarHandler : MonoBehaviour {

    public int StarID;
}

using UnityEngine;

/// <summary>
/// Sits on each star image of the level end panel. A star is complete when the level's stars are
/// more than its ID, so the three stars carry IDs 0, 1 and 2.
/// </summary>
public class StarHandler : MonoBehaviour {

    public int StarID;
}

// A small replacement for the FlipWebApps.BeautifulTransitions asset, not the asset itself: it shows
// and hides at once where the asset animates. In Unity the asset sits in Assets/ beside the scripts,
// so these files are compiled together with them.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FlipWebApps.BeautifulTransitions.Scripts.DisplayItem
{
    public static class DisplayItemHelper
    {
        public static IEnumerator SetActiveAnimated(GameObject gameObject, bool show)
        {
            gameObject.SetActive(show);
            yield break;
        }

        /// <summary>Showing pauses the game; hiding sets the given time scale back. Runs even while paused.</summary>
        public static IEnumerator SetActiveAnimationPause(GameObject gameObject, bool show, float timeScale)
        {
            gameObject.SetActive(show);
            Time.timeScale = show ? 0 : timeScale;
            yield break;
        }
    }
}

namespace FlipWebApps.BeautifulTransitions.Scripts.Transitions
{
    public static class TransitionHelper
    {
        public static void TransitionIn(GameObject gameObject) => gameObject.SetActive(true);

        public static void TransitionOut(GameObject gameObject) => gameObject.SetActive(false);
    }

    /// <summary>Sits on the object tagged TM.</summary>
    public class TransitionManager : MonoBehaviour
    {
        public void TransitionOutAndLoadScene(string sceneName) => SceneManager.LoadScene(sceneName);
    }
}

namespace FlipWebApps.BeautifulTransitions.Scripts.TextAnimations
{
}

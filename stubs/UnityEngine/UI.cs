// Stand-in for Unity's UI, event system and scene manager, not Unity's code: widgets hold their
// values; the host calls the handlers that buttons and event triggers would call.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1;
        private float current;
        /// <summary>
        /// Setting the value only clamps it to the range, while Unity's slider also raises
        /// onValueChanged and can round to whole numbers.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Scrollbar : Selectable
    {
        private float current;
        /// <summary>
        /// Setting the value only clamps it to 0..1, with no onValueChanged event as Unity raises.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class EventTrigger : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return active; }

        /// <summary>The scene loads at the end of this frame.</summary>
        public static void LoadScene(string sceneName) { World.loads.Add(new AsyncOperation { scene = sceneName, progress = 0.9f }); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            World.loads.Add(op);
            return op;
        }
    }
}

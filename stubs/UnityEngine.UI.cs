// Stand-in for the Unity engine: UI controls, the event system and scene management. Not Unity's code.
// The controls hold their state; the console host plays the touches and wires their events.

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    // Keeps its value between minValue and maxValue, as Unity's slider does.
    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1f;
        float current;

        public float value
        {
            get { return current; }
            set { current = System.Math.Min(maxValue, System.Math.Max(minValue, value)); }
        }
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    // While disabled, no touch reaches the UI.
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public Vector2 delta;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // A load happens at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoadAsync(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

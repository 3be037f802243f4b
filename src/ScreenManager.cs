/*
 * Keeps one ScreenManager alive across scene loads and switches UI screens by name. SetActive
 * hides every direct child of a named parent, activates the matching child and records it on the
 * static Instance. The first instance also keeps the device awake and fullscreen. On Start a
 * splash is shown once per run, and lifeTime seconds later LifeTime loads the trigger as a scene
 * or shows it as a screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScreenManager : MonoBehaviour {
  public static ScreenManager Instance = null;

  public bool isSplash = true;
	public float lifeTime = 4f;
  private string currentScreen;
  public string canvas;
  public string splash;
  public string trigger;
  public bool triggerIsScene;
  public static bool SplashShown;

  public string CurrentScreen {
    get { return currentScreen; }
    set { currentScreen = value; }
  }

  void Awake() {
    if (Instance) {
      Destroy(gameObject);
      // A later copy destroys itself but still shows its trigger screen, so the splash is not
      // repeated.
      SetActive(canvas, trigger);
    }
    else {
    	DontDestroyOnLoad(this.gameObject);
      Instance = this;
      // Keeps the screen on.
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
      Screen.fullScreen = true;
    }
	}

	void Start() {
    if (isSplash && !SplashShown) {
      SetActive(canvas, splash);
      Invoke("LifeTime", lifeTime);
    }
  }

  void LifeTime() {
    // A null or empty trigger switches nothing, but SplashShown is still set.
    if (triggerIsScene && trigger != null && trigger != string.Empty && trigger.Length > 0) {
      SceneManager.LoadScene(trigger);
    }
    else if (!triggerIsScene && trigger != null && trigger != string.Empty && trigger.Length > 0){
      SetActive(canvas, trigger);
    }

    SplashShown = true;
  }

  private static void HideAllChildren(string parentName) {
    int numChilds = GameObject.Find(parentName).transform.childCount;
    for (int i = 0; i<numChilds; i++) {
      // GameObject.Find only finds active objects, so the parent must be active and uniquely
      // named.
      var child = GameObject.Find(parentName).transform.GetChild(i);
      child.gameObject.SetActive(false);
    }
  }

  public static GameObject GetChild(string parentName, string childName) {
    int numChilds = GameObject.Find(parentName).transform.childCount;
    for(int i = 0 ; i < numChilds; i++) {
      var child = GameObject.Find(parentName).transform.GetChild(i);
      // Only direct children are searched, and the first exact name match wins.
      if (childName == child.name) { return child.gameObject; }
    }

    Debug.LogError("Invalid name for parent or for : " + childName + ".");
    return null;
  }

  public static GameObject SetActive (string parent, string child) {
    HideAllChildren(parent);

    var childGameObject = GetChild(parent, child);
    // If the child is not found, GetChild returns null and this line throws, with all siblings
    // already hidden.
    childGameObject.SetActive(true);
    Instance.currentScreen = child;
    return childGameObject;
  }

  public static GameObject SetActive(string panel) {
    return SetActive("Canvas", panel);
  }
}

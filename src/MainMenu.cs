using UnityEngine;

/// <summary>
/// The menu scene's state; entering a level starts the loading screen.
/// </summary>
public class MainMenu : MonoBehaviour {
    public enum State { Main, Levels }

    public static MainMenu Instance { get; private set; }

    public State state = State.Main;

    void Awake() {
        Instance = this;
    }

    public void LoadLevel(int level) {
        Loader.instance.load(level);
    }
}

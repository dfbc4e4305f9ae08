/*
 * Loads scenes by name, fading through SceneTransitionManager when one exists and loading directly
 * otherwise, and can quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {
    public static SceneLoader Instance;

    /// <summary>
    /// Only the first instance claims the static slot; later ones keep running but are not
    /// reachable through Instance.
    /// </summary>
    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    private void OnDestroy() {
        if (Instance == this) {
            Instance = null;
        }
    }

    public void LoadScene(string name) {
        SceneManager.LoadScene(name);
    }

    public void LoadSceneWithTransition(string name) {
        if (SceneTransitionManager.Instance != null) {
            Debug.Log("Loading scene with transition: " + name);
            SceneTransitionManager.Instance.FadeInToNextScene(name);
        } else {
            LoadScene(name);
        }
    }

    public void ExitGame() {
        Application.Quit();
    }
}

/*
 * Runs a persistent full-screen overlay that fades in and out between scenes on unscaled time, so
 * it also works while the game is paused. Only one fade runs at a time: SetActive and
 * FadeInToNextScene ignore calls while FadeCoroutine is set, and each coroutine clears it when
 * done. FadeInToScene leaves the overlay opaque and loads the next scene. OnSceneLoaded then sees
 * the container still active and, after a second, calls InitialFadeOut, which refreshes the menu
 * team display and fades the overlay out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class SceneTransitionManager : MonoBehaviour
{
    public static SceneTransitionManager Instance;
    [SerializeField] private GameObject Container;
    [SerializeField] private Image Icon;
    [SerializeField] private Image Pattern;
    [SerializeField] private Image[] Images;
    [SerializeField] private TextMeshProUGUI[] Text;
    /// <summary>
    /// Alpha change per real second: a value of 1 makes a fade last about one second, and 2 makes
    /// it last about half a second.
    /// </summary>
    [SerializeField] private float fadeRate = 1f; // Velocidad del fade (en unidades de opacidad por segundo)
    private Coroutine FadeCoroutine;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Only the instance that persists subscribes, so scene loads trigger a single
            // fade-out.
            SceneManager.sceneLoaded += OnSceneLoaded;
        } else if (Instance != this)
        {
            Destroy(gameObject);
            Debug.LogWarning("Duplicado eliminado del objeto: '" + gameObject.name + "'", gameObject);
        }
        else
        {
            // Reached only when Instance already refers to this object.
            if (Container.activeSelf)
                Invoke("InitialFadeOut", 1f);
        }
    }
    
    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
        
        // Duplicates also run this; removing a handler that was never added has no effect.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Update()
    {
        ManageAnimations();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (Container.activeSelf)
            Invoke("InitialFadeOut", 1f);
    }

    private void ManageAnimations()
    {
        // The icon turns 60 degrees per real second, and the pattern scrolls by (0.2, 0.1) per
        // real second, both still moving while paused.
        if (Icon.enabled)
            Icon.transform.Rotate(new Vector3(0, 0, -60f * Time.unscaledDeltaTime));

        if (Pattern.enabled)
            Pattern.material.SetTextureOffset("_MainTex", Pattern.material.GetTextureOffset("_MainTex") + Time.unscaledDeltaTime * (new Vector2(0.2f, 0.1f)));
    }

    public void SetActive(bool active)
    {
        // Si ya hay una transición en curso, ignorar nuevas llamadas hasta que termine
        if (FadeCoroutine != null)
        {
            return;
        }

        if (active)
            FadeCoroutine = StartCoroutine(FadeIn());
        else
            FadeCoroutine = StartCoroutine(FadeOut());
    }

    public void FadeInToNextScene(string name)
    {
        // Si ya hay una transición en curso, ignorar nuevas llamadas hasta que termine
        if (FadeCoroutine != null)
        {
            return;
        }

        Debug.Log("Fade in to next scene: " + name);
        FadeCoroutine = StartCoroutine(FadeInToScene(name));
    }

    /// <summary>
    /// Changes only alpha, and only on entries that exist and are enabled, so hidden elements stay
    /// as they were.
    /// </summary>
    private void SetOpacity(float opacity)
    {
        foreach (var t in Images)
        {
            if (t != null && t.enabled)
            {
                Color c = t.color;
                c.a = opacity;
                t.color = c;
            }
        }

        foreach (var t in Text)
        {
            if (t != null && t.enabled)
            {
                Color c = t.color;
                c.a = opacity;
                t.color = c;
            }
        }
    }

    /// <summary>
    /// Before fading out, hides TeamPanel's first child and redraws the menu team, so the menu
    /// appears with current data.
    /// </summary>
    private void InitialFadeOut()
    {
        if (TeamPanel.Instance != null)
        {
            TeamPanel.Instance.transform.GetChild(0).gameObject.SetActive(false);

            if (MenuTeamDisplay.Instance != null)
                MenuTeamDisplay.Instance.UpdateDisplay();
        }

        SetActive(false);
        Debug.Log("Initial Fade Out");
    }

    // Función de corrutina para hacer fade in del menú
    private IEnumerator FadeIn()
    {
        Container.SetActive(true);

        float opacity = 0f;
        // The loop stops once opacity reaches 1, and the line after it sets exactly 1, since the
        // last step may overshoot or fall short.
        while (opacity < 1f)
        {
            SetOpacity(opacity);
            opacity += fadeRate * Time.unscaledDeltaTime;
            yield return null;
        }
        
        SetOpacity(1f);
        // Clearing this lets the next SetActive or FadeInToNextScene call start a new transition.
        FadeCoroutine = null;
    }

    // Función de corrutina para hacer fade out del menú
    IEnumerator FadeOut()
    {
        // Activated first so the fade shows even if the container was hidden; it is deactivated
        // only after reaching 0.
        Container.SetActive(true);

        float opacity = 1f;
        
        while (opacity > 0f)
        {
            SetOpacity(opacity);
            opacity -= fadeRate * Time.unscaledDeltaTime;
            yield return null;
        }

        SetOpacity(0f);
        FadeCoroutine = null;
        Container.SetActive(false);
    }

    // Función de corrutina para hacer fade in del menú para cargar una escena después
    private IEnumerator FadeInToScene(string name)
    {
        Container.SetActive(true);

        float opacity = 0f;
        while (opacity < 1f)
        {
            SetOpacity(opacity);
            opacity += fadeRate * Time.unscaledDeltaTime;
            yield return null;
        }
        
        SetOpacity(1f);
        // Time scale is reset before waiting, because WaitForSeconds uses scaled time and would
        // never finish at a time scale of 0.
        Time.timeScale = 1f;
        yield return new WaitForSeconds(1);

        // Cleared before loading, with the overlay left active and opaque, so OnSceneLoaded in the
        // new scene can start the fade-out.
        FadeCoroutine = null;
        SceneLoader.Instance.LoadScene(name);
    }

}

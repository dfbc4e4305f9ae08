/*
 * Main menu singleton that wires its two buttons in Start. The team button opens the team panel
 * through UIManager. The play button loads the "Game" scene, with a transition when a SceneLoader
 * exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMainMenu : MonoBehaviour
{
    #region Variables
    public static UIMainMenu Instance;
    public TeamPanel teamPanel;
    [SerializeField] private GameObject teamPanelGO;

    [SerializeField] private Button teamButton;
    [SerializeField] private Button playButton;
    #endregion

    #region AwakeAndDestroy
    private void Awake()
    {
        // The first instance keeps the reference and later copies destroy their whole GameObject.
        // Unlike UIManager, it is not kept across scene loads, and OnDestroy clears the reference
        // so a reloaded menu can claim it.
        if (Instance == null)
        {
            Instance = this;
            return;
        }

        if (Instance != this)
        {
            Destroy(this.gameObject);
            Debug.LogWarning(
                "Duplicado eliminado del objeto: '" + this.gameObject.name + "'",
                this.gameObject
            );
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
    #endregion

    private void Start()
    {
        StartButtons();
    }

    private void StartButtons()
    {
        // Clearing listeners first keeps a repeated call from stacking duplicate handlers.
        teamButton.onClick.RemoveAllListeners();
        teamButton.onClick.AddListener(() => UIManager.Instance.OpenPanel(teamPanelGO));


        // A missing play button is skipped.
        if (playButton != null)
        {
            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(() =>
            {
                StartMatch();
            });
        }
    }

    private void StartMatch()
    {
        // Without a SceneLoader, falls back to a plain scene load with no transition.
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.LoadSceneWithTransition("Game");
        }
        else
        {
            SceneManager.LoadScene("Game");
        }
    }
}

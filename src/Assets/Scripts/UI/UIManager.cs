/*
 * Persistent singleton that opens and closes panels by toggling their active state.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    #region Variables
    public static UIManager Instance; // Instancia única de UIManager
    #endregion

    #region AwakeAndDestroy
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Kept across scene loads so menus in later scenes reach the same instance; a
            // duplicate that wakes in a reloaded scene destroys its own GameObject.
            DontDestroyOnLoad(this.gameObject);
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

    #region ManejoDePaneles
    /// <summary>
    /// Only activates the given object and hides nothing else, so several panels can be open at
    /// once.
    /// </summary>
    public void OpenPanel(GameObject panelGO)
    {
        panelGO.SetActive(true);
    }

    public void ClosePanel(GameObject panelGO)
    {
        panelGO.SetActive(false);
    }
    #endregion
}

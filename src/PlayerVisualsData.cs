using UnityEngine;

// Crea menú en Asset/Create, en Game Data/Player Visuals Data
[CreateAssetMenu(fileName = "NewPlayerVisualsData", menuName = "Game Data/Player Visuals Data")]
public class PlayerVisualsData : ScriptableObject { // Scriptable Object: deposito de datos que se visualizan en editor como assets que se pueden usar en cualquier parte del juego
														// Juego/Postura | Texturas/Cortes del sprite de un personaje
    public CustomAnimation[] playerAnimations;          // Añadir en Inspector (array de animaciones)
    /// <summary>
    /// Nothing in this class ties skins to animations by index or requires either array to be
    /// non-empty.
    /// </summary>
    public PlayerSkin[] playerSkins;                    // Añadir en Inspector (array de skins)
}

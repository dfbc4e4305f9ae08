using UnityEngine;

public class TiempoCancha : MonoBehaviour
{
    public bool jugando; // El partido está en juego
}

using UnityEngine;

public class Temporizador : MonoBehaviour
{
    public MeterScript MeterScrip; // Medidor de carga de la habilidad
    [SerializeField] private float tiempoCarga = 10f; // Segundos para cargar el medidor

    void Update()
    {
        SetMeterValue(MeterScrip.Value + Time.deltaTime / tiempoCarga);
    }

    public void SetMeterValue(float value)
    {
        MeterScrip.Value = Mathf.Clamp(value, 0f, 1f);
    }
}

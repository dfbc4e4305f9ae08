/*
 * Keeps the BGM and SFX mixer levels, two sliders and PlayerPrefs in step: LoadVolume applies the
 * saved 0–100 values (75 if none) to sliders and mixer, then listens for slider changes, each
 * converted to decibels, applied and saved.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class Settings : MonoBehaviour {
    [Header("Ajustes")]
    [SerializeField] private AudioMixer mainMixer;

    [Header("BGM")]
    [SerializeField] private Slider bgmSld;
    [Header("SFX")]
    [SerializeField] private Slider sfxSld;

    private void Start() {
        LoadVolume();
    }

    public void LoadVolume() {
        float bgmVolume = PlayerPrefs.HasKey("BGMVolume") ? PlayerPrefs.GetFloat("BGMVolume") : 75f;
        float sfxVolume = PlayerPrefs.HasKey("SFXVolume") ? PlayerPrefs.GetFloat("SFXVolume") : 75f;

        bgmSld.value = bgmVolume;
        sfxSld.value = sfxVolume;

        SetBGMVolume(bgmVolume);
        SetSFXVolume(sfxVolume);

        bgmSld.onValueChanged.AddListener(SetBGMVolume);
        sfxSld.onValueChanged.AddListener(SetSFXVolume);
    }

    private float GetDecibels(float value) {
        // 100 gives 0 dB, 50 about -6 dB and 10 gives -20 dB; zero or below becomes -80 dB,
        // avoiding Log10(0).
        return value > 0f ? 20f * Mathf.Log10(value / 100f) : -80f;
    }
    private void SetBGMVolume(float value) {
        mainMixer.SetFloat("BGM", GetDecibels(value));
        PlayerPrefs.SetFloat("BGMVolume", value);
        PlayerPrefs.Save();
    }

    private void SetSFXVolume(float value) {
        mainMixer.SetFloat("SFX", GetDecibels(value));
        PlayerPrefs.SetFloat("SFXVolume", value);
        PlayerPrefs.Save();
    }
}

/*
 * Pops up a message that scales and fades linearly from the start values to the end values over
 * its duration, measured in real time, then destroys its own GameObject. SetInitialData sets the
 * text and the curve; without it, the defaults run for 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuddenMsg : MonoBehaviour
{
    private float duration = 2f;
    private float timeLeft = 2f;
    private float initialScale = 1f;
    private float finalScale = 2f;
    private float initialOpacity = 1f;
    private float finalOpacity = 0f;
    private Text text;

    public void SetInitialData(string msg, float duration, float initialScale = 1, float finalScale = 2, float initialOpacity = 1, float finalOpacity = 0)
    {
        // The Text is looked up on first use, so SetInitialData may run before Update.
        if (text == null && TryGetComponent<Text>(out Text t))
            text = t;
        
        text.text = msg;
        this.duration = duration;
        // timeLeft restarts with the new duration, so calling this again replays the animation
        // from the start.
        this.timeLeft = duration;
        this.initialScale = initialScale;
        this.finalScale = finalScale;
        this.initialOpacity = initialOpacity;
        this.finalOpacity = finalOpacity;
    }

    void Update()
    {
        if (text == null && TryGetComponent<Text>(out Text t))
            text = t;

        // Progress runs from 0 toward 1: with duration 2 and timeLeft 0.5 it is 0.75, giving scale
        // 1.75 and opacity 0.25 with the defaults. The duration must be non-zero.
        float progress = (duration - timeLeft) / duration;
        transform.localScale = (initialScale + progress * (finalScale - initialScale)) * new Vector3(1, 1, 1);
        text.color = new Color(text.color.r, text.color.g, text.color.b, initialOpacity + progress * (finalOpacity - initialOpacity));

        // Unscaled time keeps the message animating while the game is paused.
        timeLeft -= Time.unscaledDeltaTime;

        if (timeLeft <= 0f)
            Destroy(gameObject);
    }
}

/*
 * Plays frame-based sprite animations taken from the character's visual data. Each frame is
 * written to a SpriteRenderer or, if there is none, to a UI Image. PlayAnimation either switches
 * animations at once or, while a loop with a loopTo point is running, queues the request.
 * UpdateAnimation then jumps past the loop section, plays the remaining frames and hands over
 * through EndLoopPlayAnimation. The frame index selects a sprite from the chosen skin.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CustomAnimator : MonoBehaviour
{
    public PlayerCharacter character;
    public int frame;
    private float frameTimer;
    private float playSpeed = 1;
    public CustomAnimation currentAnimation;
    private string nextAnimation;
    private int skin;
    private SpriteRenderer sr;
    private Image img;

    void Start()
    {
        // A SpriteRenderer takes priority, and the Image is only looked up when there is none. The
        // one that is found also decides which clock advances the animation.
        if (TryGetComponent(out SpriteRenderer spRendererAux))
        {
            sr = spRendererAux;
        }
        else if (TryGetComponent(out Image imgAux))
        {
            img = imgAux;
        }
        // When the parent is a SoccerPlayer, its character is used and Idle starts. Otherwise,
        // character has to be assigned from outside before anything plays.
        if (transform.parent != null && transform.parent.TryGetComponent(out SoccerPlayer player))
        {
            character = player.character;
            PlayAnimation("Idle");
        }
    }

    public void PlayAnimation(string newAnimation)
    {
        // Because && binds tighter than ||, this returns when the name matches the current
        // animation or is already queued.
        if (currentAnimation != null && newAnimation == currentAnimation.name || nextAnimation == newAnimation)
        {
            return;
        }
        // A looping animation whose loopTo lies inside its duration is not cut off. The new name
        // is queued so that UpdateAnimation can play the frames after loopTo first.
        if (currentAnimation != null && currentAnimation.loop && currentAnimation.loopTo > 0 && currentAnimation.duration > currentAnimation.loopTo)
        {
            nextAnimation = newAnimation;
            return;
        }
        // Only the first animation with a matching name is used. An unknown name leaves the
        // current animation running.
        CustomAnimation[] animationAux = character.playerVisualsData.playerAnimations.Where(x => x.name == newAnimation).ToArray();

        if (animationAux.Length > 0)
        {
            currentAnimation = animationAux[0];
            frameTimer = 0;
        }
    }

    public void EndLoopPlayAnimation()
    {
        CustomAnimation[] animationAux = character.playerVisualsData.playerAnimations.Where(x => x.name == nextAnimation).ToArray();

        if (animationAux.Length > 0)
        {
            currentAnimation = animationAux[0];
            frameTimer = 0; 
        }
        else
        {
            // If the queued name matches nothing, the first animation in the list is used instead.
            currentAnimation = character.playerVisualsData.playerAnimations[0];
            frameTimer = 0; 
        }
        nextAnimation = "";
    }

    public void SetSkin(int skin)
    {
        if (transform.parent != null && transform.parent.TryGetComponent(out SoccerPlayer player))
        {
            character = player.character;
        }
        this.skin = skin;
    }

    void Update()
    {
        if (character != null && currentAnimation != null && currentAnimation.name != "")
        {
            UpdateAnimation();
        }
    }


    void UpdateAnimation()
    {
        // Clamping fps to the range 1 to 60 keeps each frame between 1/60 s and 1 s long and
        // avoids division by zero.
        float frameDuration = 1f / Mathf.Clamp(currentAnimation.fps, 1, 60);
        float totalDuration = currentAnimation.duration * frameDuration;
        // Example for a queued switch with fps 10, duration 10 and loopTo 6: the timer jumps to
        // 0.6, frames 6 to 9 play, and once the timer passes 1.0 the queued animation starts.
        if (nextAnimation != null && nextAnimation != "")
        {
            float minTime = currentAnimation.loopTo * frameDuration;
            if (frameTimer < minTime)
            {
                frameTimer = minTime;
            }
        }

        int elapsedFrames = (int)(frameTimer / frameDuration);
        // Sin loop, al terminar se queda en el último frame
        frame = currentAnimation.initialFrame + (currentAnimation.loop ? elapsedFrames % currentAnimation.duration : Mathf.Min(elapsedFrames, currentAnimation.duration - 1));

        if (currentAnimation.loop)
        {
            // World sprites follow scaled time, while UI images use unscaled time and keep
            // animating when the time scale is 0.
            frameTimer += sr != null ? Time.deltaTime : Time.unscaledDeltaTime;
            if (nextAnimation == null || nextAnimation == "")
            {
                if (currentAnimation.loopTo > 0) totalDuration = currentAnimation.loopTo * frameDuration;
                if (frameTimer >= totalDuration)
                {
                    // Example with fps 10, loopTo 6 and loopFrom 2: at a timer of 0.63 it becomes
                    // 0.03 + 0.2 = 0.23, so playback resumes at relative frame 2.
                    frameTimer %= totalDuration;
                    frameTimer += currentAnimation.loopFrom * frameDuration;
                }
            }
            else if (frameTimer > totalDuration)
            {
                EndLoopPlayAnimation();
            }
        }
        else
        {
            // A non-looping timer stops growing at the total duration, so the last frame stays on
            // screen.
            if (frameTimer < totalDuration)
                frameTimer += sr != null ? Time.deltaTime : Time.unscaledDeltaTime;
        }

        if (sr != null)
        {
            // The frame is clamped to the current skin's sprite array, so a frame range longer
            // than the skin shows its last sprite.
            sr.sprite = character.playerVisualsData.playerSkins[skin].sprites[Mathf.Clamp(frame, 0, character.playerVisualsData.playerSkins[skin].sprites.Length - 1)];
        }
        else if (img != null)
        {
            img.sprite = character.playerVisualsData.playerSkins[skin].sprites[Mathf.Clamp(frame, 0, character.playerVisualsData.playerSkins[skin].sprites.Length - 1)];
        }
    }
}

[System.Serializable]
public class CustomAnimation
{
    /// <summary>
    /// This is the key that PlayAnimation and EndLoopPlayAnimation compare against. An empty name
    /// stops Update from animating.
    /// </summary>
    public string name;
    public int initialFrame;
    public int duration; // en frames
    public float fps;
    [Header("Loop settings")]
    public bool loop;
    public int loopFrom; // en frames
    public int loopTo; // en frames
}

[System.Serializable]
public class PlayerSkin
{
    public Sprite[] sprites;
}

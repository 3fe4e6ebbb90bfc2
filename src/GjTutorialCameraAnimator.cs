/*
 * Plays one named legacy animation on every child camera, forwards or backwards. It samples the
 * clip by hand each frame at four times unscaled time. Once a clip passes its end, that camera
 * snaps to a fixed orthographic size and viewport.
 */
using UnityEngine;

/// <summary>
/// A class that makes it easy to play the anim on multiple cameras.
/// </summary>
public class GjTutorialCameraAnimator : MonoBehaviour
{
    private enum Mode
    {
        none,
        forwards,
        backwards,
    }

    Mode mode = Mode.none;
    Animation[] anims;

    string animName = "TutorialCameraAnim";

    float timer = 0f;

    void Start()
    {
        anims = GetComponentsInChildren<Animation>();
    }

    public void PlayTutorialCameraAnim(bool forwards)
    {
        mode = forwards ? Mode.forwards : Mode.backwards;
        // Resetting the timer means a call made mid-play starts over from the chosen end.
        timer = 0;
    }

    void Update()
    {
        if (mode == Mode.none)
            return;

        bool finished = false;

        // At four times unscaled time, a 2 s clip takes 0.5 s and ignores timeScale.
        timer += Time.unscaledDeltaTime * 4.0f;

        foreach (Animation anim in anims)
        {
            anim[animName].speed = (mode == Mode.forwards) ? 1.0f : -1.0f;

            // Play, setting the time, Sample and Stop pose the camera at the chosen time without
            // letting the animation advance on its own.
            anim.Play();

            float duration = anim[animName].length;
            float percentage = timer/duration;
            if (mode == Mode.forwards)
            {
                anim[animName].normalizedTime = Mathf.Clamp01(percentage);
            }
            else
            {
                anim[animName].normalizedTime = Mathf.Clamp01(1 - percentage);
            }

            anim.Sample();
            anim.Stop();

            // Each camera finishes by its own clip length; mode returns to none once any clip has
            // passed its end.
            if (percentage > 1)
            {
                finished = true;

                Camera cam = anim.GetComponent<Camera>();
                
                // Forwards ends at size 280 in the upper 80% of the screen; backwards ends at 320
                // over the full screen.
                cam.orthographicSize = (mode == Mode.forwards) ? 280 : 320;
                cam.rect = new Rect(0, mode == Mode.forwards ? 0.2f : 0.0f, 1, mode == Mode.forwards ? 0.8f : 1.0f);
            }
        }

        if (finished)
            mode = Mode.none;
    }
}

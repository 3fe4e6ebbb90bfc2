/*
 * Plays footstep clips through one AudioSource with PlayOneShot, typically when animation events
 * call it. Each call takes soundClips2 while the super_size_invincible power-up is set and
 * soundClips1 otherwise. A clip is chosen at random, in sequence with a cursor shared by both
 * lists, by explicit index, or by the index, name and volume that an AnimationEvent carries.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationDrivenFootSteps : MonoBehaviour {
    private int currSoundIndex;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private bool loop; // true if we have to restart the sequence when last sound is played

    [SerializeField]
    private bool random; // if true plays a random sound
    [SerializeField]
    private float volumeScale = 1f;

    public List<AudioClip> soundClips1 = new List<AudioClip>();
    public List<AudioClip> soundClips2 = new List<AudioClip>();

    public void PlaySound() {
        List<AudioClip> clipList = GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.super_size_invincible) ?
            soundClips2 : soundClips1;

        if(random) {
            int index = Random.Range(0, clipList.Count);
            audioSource.PlayOneShot(clipList[index], volumeScale);
        }
        else {
            if(currSoundIndex >= 0 && currSoundIndex < clipList.Count) {
                audioSource.PlayOneShot(clipList[currSoundIndex], volumeScale);
                ++currSoundIndex;

                // Without loop the cursor stays at Count after the last clip, and every later
                // sequential call plays nothing.
                if(loop && currSoundIndex >= clipList.Count) {
                    currSoundIndex = 0;
                }
            }
        }
    }

    public void PlaySpecificSound(int index) {
        // This always reads soundClips1, whatever the power-up state is.
        if(index < soundClips1.Count) {
            audioSource.PlayOneShot(soundClips1[index], volumeScale);
        }
    }

    // this allows us to pass parameters to the call
    // int parameter = sound index
    // string parameter = sound name
    // float parameter = volume scale
    public void PlaySpecificSoundParams(AnimationEvent animEvent) {
        List<AudioClip> clipList = GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.super_size_invincible) ?
            soundClips2 : soundClips1;

        int index = animEvent.intParameter;
        string name = animEvent.stringParameter;
        float volume = animEvent.floatParameter;

        // A non-empty name that matches a clip overrides intParameter; if no clip matches,
        // intParameter is kept.
        if(!string.IsNullOrEmpty(name)) {
            for(int i = 0; i < clipList.Count; ++i) {
                if(clipList[i].name == name) {
                    index = i;
                    break;
                }
            }
        }

        // The volume comes only from floatParameter; volumeScale is not applied here.
        audioSource.PlayOneShot(clipList[index], volume);
    }
}

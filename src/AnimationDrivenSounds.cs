using UnityEngine;
using System.Collections.Generic;

public class AnimationDrivenSounds : MonoBehaviour
{
    private int currSoundIndex;
    
    [SerializeField]
    private AudioSource audioSource;
    
    [SerializeField]
    private bool loop; // true if we have to restart the sequence when last sound is played
    
    [SerializeField]
    private bool random; // if true plays a random sound
    [SerializeField]
    private float volumeScale = 1f;
    
    public List<AudioClip> introSoundClips = new List<AudioClip>();

    public void PlaySound()
    {
        if (random)
        {
            int index = Random.Range(0, introSoundClips.Count);
            audioSource.PlayOneShot( introSoundClips[index], volumeScale );
        }
        else
        {
            if( currSoundIndex >= 0 && currSoundIndex < introSoundClips.Count )
            {
                audioSource.PlayOneShot( introSoundClips[currSoundIndex], volumeScale );
                ++currSoundIndex;
                
                if( loop && currSoundIndex >= introSoundClips.Count )
                {
                    currSoundIndex = 0;
                }
            }
        }
    }
    
    public void PlaySpecificSound(int index)
    {
        if (index < introSoundClips.Count)
        {
            audioSource.PlayOneShot(introSoundClips[index], volumeScale);
        }
    }
    
    // this allows us to pass parameters to the call
	// int parameter = sound index
	// string parameter = sound name
	// float parameter = volume scale
    public void PlaySpecificSoundParams(AnimationEvent animEvent)
    {
        int index = animEvent.intParameter;
		string name = animEvent.stringParameter;
		float volume = animEvent.floatParameter;
		
		if (!string.IsNullOrEmpty(name))
		{
			for ( int i = 0; i < introSoundClips.Count; ++i )
			{
				if ( introSoundClips[i].name == name )
				{
					index = i;
					break;
				}
			}
		}
        
        audioSource.PlayOneShot(introSoundClips[index], volume);
    }

}

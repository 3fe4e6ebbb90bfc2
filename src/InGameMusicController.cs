/*
 * Drives in-game music on one AudioSource. It plays a restart clip at start and on save-me, and a
 * death clip on death. Whenever the source falls silent in the run state, Update picks the next
 * loop: basic loop 0 first, then the least-played basic loops, with occasional special loops in
 * between.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameMusicController : MonoBehaviour
{
    /// <summary>
    /// This static switch is shared by every instance; when it is false, clips are still assigned
    /// but never started.
    /// </summary>
    public static bool ingameMusicON = true;
    
    public AudioClip mus_restart;
    
    public List<AudioClip> mus_basicLoops;
    public List<AudioClip> mus_specialLoops;
    public AudioClip mus_death;
    
    private int[] mus_basicLoopsCount;
    
    public AudioSource source;
    private bool playingBasicLoop;

    void Start()
    {
        source.clip = mus_restart;
        
        if (ingameMusicON)
            source.Play();
        
        // Each basic loop gets one play counter, starting at zero; restart and death do not reset
        // them.
        mus_basicLoopsCount = new int[ mus_basicLoops.Count ];

        GjGameManager.Instance.OnSaveMe += StartGameMusic;
        GjGameManager.Instance.OnDeath += PlayDeathMusic;
    }

    void OnDestroy()
    {
        // The unsubscribe is guarded because Instance may be null by the time this object is
        // destroyed.
        if (GjGameManager.Instance != null)
        {
            GjGameManager.Instance.OnSaveMe -= StartGameMusic;
            GjGameManager.Instance.OnDeath -= PlayDeathMusic;
        }
    }
    
    void Update()
    {
        if ( GjGameManager.Instance.CurrentGameState == GjGameManager.GjGameState.eStateRun && 
            ( !source.isPlaying ) )
        {
            List<int> indexToDisc = new List<int>();
            int min = int.MaxValue;
            
            for ( int i = 0; i < mus_basicLoopsCount.Length; ++i )
            {
                if ( mus_basicLoopsCount[i] < min )
                {
                    indexToDisc.Clear();
                    indexToDisc.Add(i);
                    min = mus_basicLoopsCount[i];
                }
                else if ( mus_basicLoopsCount[i] == min )
                {
                    indexToDisc.Add(i);
                }
            }
            
            // Random.value >= 0.7 gives roughly a 30% chance of a special loop, and only right
            // after a basic loop.
            if ( playingBasicLoop &&
                 Random.value >= 0.7f )
            {
                source.clip = mus_specialLoops[ Random.Range(0, mus_specialLoops.Count) ];
                playingBasicLoop = false;
            }
            else if ( !playingBasicLoop )
            {
                // After the restart clip, the death clip or a special loop, the next clip is
                // always basic loop 0.
                source.clip = mus_basicLoops[0];
                playingBasicLoop = true;
                ++mus_basicLoopsCount[0];
            }
            else
            {
                // Picks at random among the least-played loops; for example, counts [2,1,1] give
                // the candidates {1,2}.
                int index = indexToDisc[ Random.Range(0, indexToDisc.Count) ];

                source.clip = mus_basicLoops[index];
                
                playingBasicLoop = true;
                ++mus_basicLoopsCount[index];
            }
            
            if (ingameMusicON)
                source.Play();
        }
    }
    
    private void StartGameMusic()
    {
        source.clip = mus_restart;
        playingBasicLoop = false;
        
        if (ingameMusicON)
            source.Play();
    }

    private void PlayDeathMusic()
    {
        source.clip = mus_death;
        playingBasicLoop = false;
        
        if (ingameMusicON)
            source.Play();
    }
}

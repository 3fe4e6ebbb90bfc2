/*
 * Gates the spawning of animated background props. A type passes only once its timer has run past
 * its respawn time and a random roll falls under its probability; the timer then restarts. Specs
 * come from the inspector and are indexed by type in Awake, while timers for every enum value
 * advance each Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimBGManager : MonoBehaviour {
   
    [System.Serializable]
    public class AnimBGSpec
    {
        [Range(0, 1)]
        [SerializeField] public float m_probability;
        [SerializeField] public float m_respawnTime;
    };

    [System.Serializable]
    public class AnimBGTypeSpec
    {
        [SerializeField] public AnimBGTypes m_type;
        [SerializeField] public AnimBGSpec m_spec;
    }
    [SerializeField] AnimBGTypeSpec[] m_animBGSpecs;

    public enum AnimBGTypes
    {
        FlashSign,
        Patient,
        FaultyLight,
        Orc
    }
    float[] m_timers;
    Dictionary<AnimBGTypes, AnimBGTypeSpec> m_dict = new Dictionary<AnimBGTypes,AnimBGTypeSpec>();

    void Awake() {
        m_timers = new float[System.Enum.GetValues(typeof(AnimBGTypes)).Length];

        for(int i = 0;i<m_animBGSpecs.Length;i++) {
            var spec = m_animBGSpecs[i];
            // Dictionary.Add throws if the array holds a duplicate type.
            m_dict.Add(spec.m_type, spec);
        }
    }

    public bool CanSpawn(AnimBGTypes type) {
        // A type with no spec throws KeyNotFoundException here.
        var spec = m_dict[type];
        if(m_timers[(int)type] > spec.m_spec.m_respawnTime && Random.Range(0f,1f) < spec.m_spec.m_probability) {
            m_timers[(int)type] = 0;
            return true;
        }
        return false;
    }

    void Update() {
        for(int i = 0;i<m_timers.Length;i++) {
            m_timers[i] += Time.deltaTime;
        }
    }

}

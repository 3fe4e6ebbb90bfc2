/*
 * Tracks active power-ups as bits of a PowerUpFlags mask, together with a count of the sections
 * each one has run. Set starts a flag with a zero count. OnMarketHit advances the count of every
 * active flag on each section marker, unsets those past their configured duration and returns
 * them. The class also exposes serialized magnet and slow-time tuning values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PowerUps {
    [SerializeField]
    private PowerUpDuration[] m_powerUpDurations;

    private PowerUpFlags m_flags;

    [SerializeField]
    private float m_magnetRange = 300f;
    [SerializeField]
    private float m_magnetSpeed = 10f;
    [SerializeField]
    private float m_magnetAcceleration = 3f;
    [SerializeField]
    private float m_slowTimeScale = 0.75f;

    // number of sections each active power up has been running for
    private Dictionary<PowerUpFlags, int> m_numSectionsUsed = new Dictionary<PowerUpFlags, int>();

    public float slowTimeScale { get { return m_slowTimeScale; } }
    public float magnetSpeed { get { return m_magnetSpeed; } }
    public float magnetAcceleration { get { return m_magnetAcceleration; } }
    /// <summary>
    /// The range is squared so callers can compare it with squared distances without a square root;
    /// the default 300 gives 90000.
    /// </summary>
    public float sqrMagnetRange { get { return m_magnetRange * m_magnetRange; } }

    public void Set(PowerUpFlags flag) {
        m_flags |= flag;
        // This restarts the count even if the flag was already active, which extends its run.
        m_numSectionsUsed[flag] = 0;
        GjDebug.Log("FLAGS: SET " + flag.ToString());
        Print();
    }

    public void Unset(PowerUpFlags flag) {
        m_flags &= ~flag;
        GjDebug.Log("FLAGS: UNSET " + flag.ToString());
        Print();
    }

    public void Clear() {
        m_flags = PowerUpFlags.none;

        // The keys are copied first so the dictionary is not written while its key collection is
        // being enumerated; counts are zeroed, not removed.
        foreach(PowerUpFlags key in new List<PowerUpFlags>(m_numSectionsUsed.Keys)) {
            m_numSectionsUsed[key] = 0;
        }

        GjDebug.Log("FLAGS: CLEAR");
        Print();
    }

    public static bool IsSet(PowerUpFlags flags, PowerUpFlags flagToCheck) {
        // Returns true only when every bit of flagToCheck is set; for none (zero) it is always
        // true, which is why the loops skip none.
        return (flags & flagToCheck) == flagToCheck;
    }

    public bool IsSet(PowerUpFlags flag) {
        return (m_flags & flag) == flag;
    }

    void Print() {
        PrintFlags(m_flags);
    }

    public static void PrintFlags(PowerUpFlags flags) {
        string output = "FLAGS: ";

        foreach(PowerUpFlags flag in System.Enum.GetValues(typeof(PowerUpFlags))) {
            if(flag != PowerUpFlags.none && IsSet(flags, flag)) {
                output = output + flag.ToString() + "|";
            }
        }

        GjDebug.Log(output);
    }

    public bool AnyFlagSet() {
        foreach(PowerUpFlags flag in System.Enum.GetValues(typeof(PowerUpFlags))) {
            if(flag != PowerUpFlags.none && IsSet(flag)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The first matching entry wins; a flag with no entry gets 0, so it expires on the first
    /// marker after Set.
    /// </summary>
    int GetDurationForPowerUpType(PowerUpFlags flagToCheck) {
        for(int i = 0; i < m_powerUpDurations.Length; ++i) {
            PowerUpDuration duration = m_powerUpDurations[i];

            if(duration.flag == flagToCheck) {
                return duration.numSections;
            }
        }

        return 0;
    }

    // called on each section marker: expires power ups that ran out and returns them
    public PowerUpFlags OnMarketHit() {
        PowerUpFlags expiredFlags = PowerUpFlags.none;

        foreach(PowerUpFlags flag in System.Enum.GetValues(typeof(PowerUpFlags))) {
            if(flag == PowerUpFlags.none) {
                continue;
            }

            if(IsSet(flag)) {
                m_numSectionsUsed[flag]++;

                // With a duration of 2, the count goes 1, 2, then 3 on the third marker, which
                // exceeds 2 and unsets the flag.
                if(m_numSectionsUsed[flag] > GetDurationForPowerUpType(flag)) {
                    Unset(flag);
                    expiredFlags |= flag;
                }
            }
        }

        return expiredFlags;
    }
}

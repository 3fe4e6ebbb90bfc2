/*
 * Extension helpers: component lookups that walk up the transform hierarchy, a flag test, a string
 * hash and a coin flip.
 */
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Recurses parent by parent and returns the nearest match, or null once it passes the root.
    /// </summary>
    public static T FindInYourselfAndParents<T>(this Transform trans) where T : MonoBehaviour
    {
        T item = trans.GetComponent<T>();

        if(item != null)
            return item;

        if(trans.parent != null)
            return FindInYourselfAndParents<T>(trans.parent);

        return null;
    }

    public static T FindInParents<T>(this Transform trans) where T : MonoBehaviour
    {
        if(trans.parent != null)
            return FindInYourselfAndParents<T>(trans.parent);

        return null;
    }

    public static bool IsObjFlagEnabled(this ObjectFlags flags, ObjectFlags flagToTest)
    {
        // True only if every bit of flagToTest is set; e.g. testing real|fantasy against flags
        // holding just real gives false.
        return (flags & flagToTest) == flagToTest;
    }

    /// <summary>
    /// Mixes each UTF-16 char in with add, shift and xor steps, relying on uint wraparound, then
    /// applies a final round of mixing to the whole value.
    /// </summary>
    public static uint Hash(this string toBeHashed)
    {
        uint hash = 0;
        char[] chars = toBeHashed.ToCharArray();

        for(int i = 0; i < chars.Length; i++)
        {
            hash += chars[i];
            hash += hash << 10;
            hash ^= hash >> 6;
        }

        hash += hash << 3;
        hash ^= hash >> 11;
        hash += hash << 15;

        return hash;
    }

    public static bool RandomBool()
    {
        // Values above 0.5 return true, so the odds are close to even.
        return Random.Range(0.0f, 1.0f) > 0.5f;
    }
}

/*
 * A GjSpawner subtype that adds no members or behaviour of its own.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GjAnimatedBGSpawner : GjSpawner 
{
}

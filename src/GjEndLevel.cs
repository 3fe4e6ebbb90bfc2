/*
 * Ends the level when the real-world player enters this trigger: scrolling stops and the level
 * results menu opens. Other colliders are ignored.
 */
using UnityEngine;

public class GjEndLevel : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        var playerGO = GjPlayerController.instance.playerWhite.gameObject;
        var playerFantasyGO = GjPlayerController.instance.playerBlack.gameObject;

        if (other.gameObject == playerGO){
	    GjParallax.Instance.ShouldScroll = false;
            UIManager.Instance.SetState(GjGuiStateType.levelResults_menu);
        }
    }
}

/*
 * Spawns pooled particle effects at this object's position. A Poof is placed in the world under
 * the parallax obstacles root. Optionally, a CollectEnergy effect is moved onto the UI root at the
 * matching screen position, but only while the in-game menu object exists.
 */
using UnityEngine;

public class PoofSpawner : MonoBehaviour
{
    public void PlayPoof(bool withEnergy = true)
    {
        GameObject obj = GjPoolManager.instance.GetObject("Particles", "Poof");

        if (obj != null)
        {            
            // Setting the world position before parenting keeps the puff where it appeared while
            // it then scrolls along with the obstacles.
            obj.transform.position = this.transform.position;
            obj.transform.parent = GjParallax.Instance.ObstaclesRoot;
        }


        if (withEnergy)
        {
            GameObject obj2 = GjPoolManager.instance.GetObject("Particles", "CollectEnergy");
            if (obj2 != null)
            {                
                if (UIManager.Instance == null)
                {
                    return;
                }
                GameObject go = UIManager.Instance.GetMenuFromStateType(GjGuiStateType.ingame);
                if(go != null)
                {
                    obj2.transform.position = this.transform.position;

                    // Subtracting half the screen size turns the screen point into pixels from the
                    // centre, with z zeroed; e.g. on 1920x1080 a point at (1200, 700) becomes
                    // local (240, 160) under the UI root.
                    Vector3 screenPoint = Camera.main.WorldToScreenPoint(this.transform.position);
                    float width = Screen.width;
                    float height = Screen.height;


                    obj2.transform.parent = UIManager.Instance.transform;
                    obj2.transform.localScale = Vector3.one;                    
                    obj2.transform.localPosition = screenPoint - new Vector3(width/2.0f, height / 2.0f, screenPoint.z);                    
                }
                

            }
        }
    }
}

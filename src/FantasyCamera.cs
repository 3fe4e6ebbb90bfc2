/*
 * Camera component that renders a vertically mirrored view and moves the black player's health bar
 * when it is switched on or off. Setting IsEnabled runs Enable or Disable at once, and Awake
 * applies the serialized starting value. Each frame the render callbacks flip the projection and
 * reverse backface culling only for this camera's render.
 */
using UnityEngine;

public class FantasyCamera : MonoBehaviour
{
    public Camera fantasyCamera;

    [SerializeField]
    bool m_isEnabled;
    public bool IsEnabled
    {
        get { return m_isEnabled; }
        set
        {
            m_isEnabled = value;
            if (value)
                Enable();
            else
                Disable();
        }
    }

    void Awake()
    {
      fantasyCamera = GetComponent<Camera>();
      // The camera starts off and is only turned on through Enable, so the serialized flag decides
      // whether it renders from the first frame.
      fantasyCamera.enabled = false;

      if (IsEnabled)
          Enable();
    }

    void Enable()
    {
        fantasyCamera.enabled = true;

        Transform hbTransform = GjPlayerController.instance.playerBlack.m_healthBar.transform.parent;
        Vector3 pos           = hbTransform.localPosition;
        // The health bar's parent keeps its x and z and only its local y changes: -40 while this
        // camera is on, -280 while it is off.
        hbTransform.transform.localPosition = new Vector3(pos.x, -40, pos.z);
    }

    void Disable()
    {
        fantasyCamera.enabled = false;

        Transform hbTransform = GjPlayerController.instance.playerBlack.m_healthBar.transform.parent;
        Vector3 pos           = hbTransform.localPosition;
        hbTransform.transform.localPosition = new Vector3(pos.x, -280, pos.z);
    }

    void OnPreCull()
    {
        GetComponent<Camera>().ResetWorldToCameraMatrix();
        GetComponent<Camera>().ResetProjectionMatrix();
        // Scaling y by -1 mirrors the image upside down; the matrices are reset first so the flip
        // is applied to a fresh projection each frame instead of compounding.
        GetComponent<Camera>().projectionMatrix = GetComponent<Camera>().projectionMatrix * Matrix4x4.Scale(new Vector3(1, -1, 1));
    }
    
    void OnPreRender()
    {
        // The mirrored projection reverses triangle winding, so culling is inverted for this
        // render and restored in OnPostRender so other cameras are unaffected.
        GL.SetRevertBackfacing(true);
    }
    
    void OnPostRender()
    {
        GL.SetRevertBackfacing(false);
    }
}

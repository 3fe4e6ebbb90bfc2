// Stand-in for the NGUI plug-in's widgets: they keep colour, alpha, text and texture; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    private Color m_color = Color.white;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public float alpha
    {
        get { return m_color.a; }
        set { m_color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

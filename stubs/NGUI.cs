// Stand-in for NGUI, the UI plug-in: its widgets keep the values the game sets; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIGrid : MonoBehaviour
{
    /// <summary>
    /// Nothing acts on this here; NGUI repositions the grid on its next update.
    /// </summary>
    public bool repositionNow;
}

public class UIButton : MonoBehaviour { }

public class UIRoot : MonoBehaviour
{
    public bool fitWidth;
    public bool fitHeight;
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset;
}

public class UITweener : MonoBehaviour
{
    public float delay;
    public float tweenFactor;

    /// <summary>
    /// NGUI also applies the start value.
    /// </summary>
    public void ResetToBeginning() { tweenFactor = 0f; }

    public void PlayForward() { enabled = true; }
}

public static class NGUIMath
{
    /// <summary>0xRRGGBBAA to a colour.</summary>
    public static Color HexToColor(uint value)
    {
        return new Color(((value >> 24) & 0xff) / 255f, ((value >> 16) & 0xff) / 255f, ((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f);
    }
}

using UnityEngine;

/// <summary>The player card on the lobby's home menu.</summary>
public class HomePlayerInfoController : MonoBehaviour
{
    public UILabel nameLabel;
}

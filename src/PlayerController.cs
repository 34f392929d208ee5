using UnityEngine;

/// <summary>The kicker in a game; currentScore is the score of the game being played.</summary>
public class PlayerController : MonoBehaviour
{
    public int currentScore;
}

using UnityEngine;

/// <summary>The computer rival of the multi game, as strong as the player's progress.</summary>
public class MultiAIManager : MonoBehaviour
{
    private static MultiAIManager _instance;
    public static MultiAIManager Instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject container = new GameObject("MultiAIManager");
                _instance = container.AddComponent<MultiAIManager>();
                DontDestroyOnLoad(container);
            }

            return _instance;
        }
    }

    /// <summary>One level for each stage group the player has reached.</summary>
    public int aiLevel;

    public void Initialize()
    {
        aiLevel = Common.mainUserInfo.currentStageIndex / Common.maxStageCountPerGroup;
    }
}

using UnityEngine;

public static class UIHelper
{
    /// <summary>Rewinds the object's tweeners (and its children's, when asked) and plays them forward.</summary>
    public static void ResetForwardTweener(GameObject target, bool includeChildren = false)
    {
        UITweener[] tweeners = includeChildren ? target.GetComponentsInChildren<UITweener>(true) : target.GetComponents<UITweener>();

        foreach (UITweener tweener in tweeners)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }
}

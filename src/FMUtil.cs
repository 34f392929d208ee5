/*
 * Small helpers. One replays every tween under an object after a delay, one tests a JSON object
 * for a key, and one formats integers with group separators.
 */
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Util
{
    public static class FMUtil
    {
        /// <summary>Replays every tweener on the object and its children after the given delay.</summary>
        public static void ResetTweener(GameObject target, float delay = 0f)
        {
            foreach (UITweener tweener in target.GetComponentsInChildren<UITweener>(true))
            {
                tweener.delay = delay;
            }

            global::UIHelper.ResetForwardTweener(target, true);
        }

        public static bool JsonDataContainsKey(JsonData jsonData, string key)
        {
            // Returns false for null and for JSON that is not an object, such as an array, so Keys
            // is read only on objects.
            return jsonData != null && jsonData.IsObject && jsonData.Keys.Contains(key);
        }

        public static string FormatComma(int value)
        {
            // For example, 1234567 gives "1,234,567" and 0 gives "0"; the separator follows the
            // current culture.
            return value.ToString("#,##0");
        }
    }
}

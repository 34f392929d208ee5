// Stand-in for iTween, the tweening plug-in, and its iTweenPath: MoveTo really moves the object
// along the path, in straight steps from node to node, over "time" seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Vector3[] path;
    float duration;
    float elapsed;
    bool ignoreTimeScale;
    string onComplete;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        // Only path, time, ignoretimescale and oncomplete are read here; other keys such as
        // easetype and delay are ignored, whereas iTween applies them.
        tween.path = (Vector3[])args["path"];
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        tween.onComplete = args["oncomplete"] as string;
    }

    void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / duration);
        transform.position = PointOnPath(t);

        if (t < 1f)
            return;
        if (onComplete != null)
            gameObject.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
        Destroy(this);
    }

    Vector3 PointOnPath(float t)
    {
        float total = 0f;
        for (int i = 1; i < path.Length; i++)
            total += Vector3.Distance(path[i - 1], path[i]);

        float left = total * t;
        for (int i = 1; i < path.Length; i++)
        {
            float segment = Vector3.Distance(path[i - 1], path[i]);
            if (left <= segment && segment > 0f)
                return Vector3.Lerp(path[i - 1], path[i], left / segment);
            left -= segment;
        }
        return path[path.Length - 1];
    }
}

public class iTweenPath : MonoBehaviour
{
    static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    public string pathName = string.Empty;
    public List<Vector3> nodes = new List<Vector3>();

    void OnEnable()
    {
        paths[pathName.ToLower()] = this;
    }

    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath found;
        if (paths.TryGetValue(requestedName.ToLower(), out found) && found)
            return found.nodes.ToArray();
        Debug.LogError("No path with that name exists! " + requestedName);
        return null;
    }
}

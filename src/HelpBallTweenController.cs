/*
 * Repeatedly plays a ball along the "SlowKickPath" iTween path on unscaled time: every 2.8 seconds
 * it snaps back to its own path's first node and restarts a 2-second move.
 */
using UnityEngine;

public class HelpBallTweenController : MonoBehaviour {

    Vector3 oriPosition;

    float startTime;

    private void OnEnable()
    {
        iTweenPath tweenPath = gameObject.transform.GetComponent<iTweenPath>();
        if (tweenPath == null)
        {
            return;
        }
        
        oriPosition = tweenPath.nodes[0];
        // Backdating by 2.2 seconds makes the first replay start 0.6 seconds after enabling.
        startTime = Time.unscaledTime - 2.2f;
        gameObject.transform.position = oriPosition;
    }

    private void Update()
    {
        if (startTime + 2.8f < Time.unscaledTime)
        {
            OnRestartAni();
            startTime = Time.unscaledTime;
        }
    }

    void OnRestartAni()
    {
        iTween oldAni = gameObject.GetComponent<iTween>();
        if (null != oldAni)
        {
            Destroy(oldAni);
        }
        
        gameObject.transform.position = oriPosition;
        // The 2-second move within a 2.8-second cycle leaves about 0.8 seconds of rest.
        iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath("SlowKickPath"), "time", 2f, "easetype", iTween.EaseType.linear
                , "ignoretimescale", true, "oncomplete", "OnEndAni"));
    }
}

/*
 * Hides this panel by itself after it stays active longer than Common.LoadingWaitingTime, firing a
 * one-shot close callback first.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class LoadingTopPanel : MonoBehaviour
{
    private float showLoadingTimer = 0f;

    public Action closeCallback;

    void Awake()
    {
        UIHelper.ResetForwardTweener(this.gameObject, true);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        if (gameObject.activeInHierarchy)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed timestep.
            showLoadingTimer += Time.deltaTime;

            if (showLoadingTimer > Common.LoadingWaitingTime)
            {
                if (closeCallback != null)
                {
                    closeCallback();
                    closeCallback = null;
                }

                gameObject.SetActive(false);
                showLoadingTimer = 0.0f;
            }
        }
    }

    void OnDisable()
    {
        // Resetting here covers hides by other code too, so each activation starts a fresh
        // countdown without a stale callback.
        showLoadingTimer = 0.0f;
        closeCallback = null;
    }
}

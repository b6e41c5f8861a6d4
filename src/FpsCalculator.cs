/*
 * Measures the average frame rate once started. StartFPSCalculator resets the counters, and each
 * Update then adds one frame and its deltaTime. After frameWindow frames the rounded average goes
 * to GameManager.SetDynamicSettings a single time. With the default 30 frames at 1/20 s each, that
 * is 30 / 1.5 = 20.
 */
using System;
using UnityEngine;

public class FpsCalculator : MonoBehaviour
{
    public static FpsCalculator instance;

    // The number of frames that the average is taken over.
    public int frameWindow = 30;

    private bool _measuring;
    private int _frames;
    private float _seconds;

    private void Awake()
    {
        instance = this;
    }

    public void StartFPSCalculator()
    {
        _measuring = true;
        _frames = 0;
        _seconds = 0;
    }

    private void Update()
    {
        if (!_measuring)
            return;

        _frames++;
        _seconds += Time.deltaTime;
        if (_frames < frameWindow)
            return;

        _measuring = false;
        GameManager.Instance.SetDynamicSettings((int)Math.Round(_frames / _seconds));
    }
}

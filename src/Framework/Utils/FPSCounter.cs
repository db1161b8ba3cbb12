/*
 * Shows the average frame rate in a Text, refreshed every half second of scaled time. Each frame
 * adds its own rate to a running sum. When the interval runs out, the sum divided by the frame
 * count is written, and the counters reset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace H.Framework.Utils
{
    public class FPSCounter : MonoBehaviour
    {
        [SerializeField]
        private Text fpsCounterText;

        private float updateInterval = 0.5f;
        private float accum;  
        private int frames;   
        private float timeLeft;

        private void Awake()
        {
            Destroy(this.gameObject);
        }

        private void Start()
        {
            timeLeft = updateInterval;
        }

        private void Update()
        {
            CountFPS();
        }

        private void CountFPS()
        {
            timeLeft -= Time.deltaTime;

            // This frame's rate, capped at the target frame rate; with timeScale 1 and a 0.02 s
            // frame it is 50, which is kept when the target is 60.
            float fps = Mathf.Min(Application.targetFrameRate, Time.timeScale/Time.deltaTime);

            // Update interval
            accum += fps;
            ++frames;

            // Interval ended - update GUI text and start new interval
            if (timeLeft <= 0.0)
            {
                // display two fractional digits (f2 format)
                float measuredFPS = accum / frames;
                fpsCounterText.text = string.Format("FPS: {0:f2}", measuredFPS);

                timeLeft = updateInterval;
                accum = 0.0f;
                frames = 0;
            }
        }
    }
}

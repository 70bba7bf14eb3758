/*
 * Sets vSync to every second vertical blank and pauses or resumes game time.
 */
using UnityEngine;

public class TimeController : MonoBehaviour
{
    private void Start()
    {
        QualitySettings.vSyncCount = 2;
    }

    public void SetPaused(bool paused)
    {
        Time.timeScale = paused ? 0 : 1;
    }
}

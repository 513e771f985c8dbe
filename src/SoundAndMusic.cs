using UnityEngine;

public class SoundAndMusic : Singleton<SoundAndMusic>
{
    void Start()
    {
        // Caps rendering at 50 frames per second once this object starts.
        Application.targetFrameRate = 50;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

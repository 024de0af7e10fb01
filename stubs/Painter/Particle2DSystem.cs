// Stand-in for the painting toolkit's Particle2DSystem (a 2D particle effect): it emits nothing and
// keeps whether it plays.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public bool isPlaying;

    public void Play()
    {
        isPlaying = true;
    }

    public void Stop(bool clear)
    {
        isPlaying = false;
    }
}

// Stand-in for the JSAM audio manager: there is no audio device here, so a sound is logged by name.
using System;
using UnityEngine;

namespace JSAM
{
    public static class AudioManager
    {
        public static void PlaySound(Enum sound) => Debug.Log("Sound: " + sound);
    }
}

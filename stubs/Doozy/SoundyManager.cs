// Stands in for Doozy UI (Doozy.Engine.Soundy): SoundyManager's mute switch.
using UnityEngine;

namespace Doozy.Engine.Soundy
{
    public class SoundyManager : MonoBehaviour
    {
        static SoundyManager()
        {
            UnityEngine.StandIn.Engine.Resetting += () => AllSoundsMuted = false;
        }

        // Stand-in only: whether the sounds played through Soundy are muted.
        public static bool AllSoundsMuted { get; private set; }

        public static void MuteAllSounds()
        {
            AllSoundsMuted = true;
        }

        public static void UnmuteAllSounds()
        {
            AllSoundsMuted = false;
        }
    }
}

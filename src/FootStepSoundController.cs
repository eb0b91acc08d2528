/*
 * A plain class, not a component, that plays footstep clips through a pool of audio sources in
 * round-robin order. Step starts its scan at whichAudio, uses the first idle source and advances
 * the start point by one. It returns false when every source is busy or no array was given.
 */
using UnityEngine;

internal class FootStepSoundController
    {

        public AudioSource[] audioSources;
        public Vector3 lastPos;
        public int whichAudio;
        public Transform trans;
        public int lastClipIndex = -1;
        public float originalVolume = 1.0f;
        public bool footGrounded = false;
        public FootStepSoundController(Transform t, AudioSource[] sources)
        {
            trans = t;
            audioSources = sources;
            if (sources.Length > 0)
            {
                // The first source's volume is recorded as the reference volume. With an empty
                // array, the default of 1 is kept.
                originalVolume = sources[0].volume;
            }

        }

        public bool Step(AudioClip clip, float volume)
        {
            bool canPlaySound = false;
            int idx = 0;
            if (audioSources == null)
            {
                return false;
            }
            for (int i = 0; i < audioSources.Length; i++)
            {
                // Example with 3 sources and whichAudio at 1: if source 1 is busy and source 2 is
                // idle, idx becomes 2 and whichAudio becomes 2.
                idx = (i + whichAudio) % audioSources.Length;
                if (!audioSources[idx].isPlaying)
                {
                    canPlaySound = true;
                    whichAudio += 1;
                    whichAudio %= audioSources.Length;
                    break;
                }
            }


            if (canPlaySound)
            {
                audioSources[idx].clip = clip;
                audioSources[idx].PlayOneShot(clip, volume);
                // The position is recorded only when a clip actually plays.
                lastPos = trans.position;
            }
            else
            {
                Debug.LogWarning("AdvancedFootstepSystem: Out of available audio sources, consider adding more Foot Audio Objects");
            }
            return canPlaySound;
        }

    }

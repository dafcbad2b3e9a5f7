// Stand-in for Unity's AudioClip and AudioSource: no sound, only the play state.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        readonly Func<byte[]> source;

        // source gives the sound file's bytes once they are there (null before).
        internal AudioClip(string name, Func<byte[]> source)
        {
            this.name = name;
            this.source = source;
        }

        // Ready once the download is done; the sound itself is not decoded.
        public bool isReadyToPlay => source() != null;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        bool playing;

        // Playing from Play until Stop.
        public bool isPlaying => playing && clip != null;

        // Starts the clip from its beginning; a clip that is not loaded yet does not start.
        public void Play()
        {
            playing = clip != null && clip.isReadyToPlay;
        }

        public void Stop() => playing = false;

        // Not kept as play state; printed so a user hears it.
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && clip.isReadyToPlay) Host.Log("audio: one shot " + clip.name);
        }
    }
}

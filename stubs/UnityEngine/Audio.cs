// Stand-in for the Unity engine: audio. Nothing is heard; a source keeps the clip it plays until it is stopped.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>A clip of that name; its samples are not kept.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }
}

// Stand-in for the Unity engine (UnityEngine): audio sources, clips and movie textures. No sound is made; playback
// is kept as a position in game time (Time.deltaTime) so isPlaying/time behave as in the game.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        float len;

        internal AudioClip(string Name, float Length)
        {
            name = Name;
            len = Length;
        }

        public float length { get { return len; } }
    }

    public class AudioSource : Behaviour
    {
        AudioClip source;
        float position;
        bool playing;
        public bool loop;
        public bool playOnAwake = true;
        public float minDistance = 1;

        public AudioClip clip
        {
            get { return source; }
            set
            {
                source = value;
                playing = false;
                position = 0;
            }
        }

        public bool isPlaying { get { return playing; } }

        public float time
        {
            get { return position; }
            set { position = source == null ? 0 : Mathf.Clamp(value, 0, source.length); }
        }

        // As in Unity: a paused source resumes where it was, a playing one restarts; a disabled source does not play.
        public void Play()
        {
            if (source == null || !enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (playing)
            {
                position = 0;
            }
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            position = 0;
        }

        internal override void OnEngineFrame()
        {
            if (!playing)
            {
                return;
            }
            position += Time.deltaTime;
            if (position >= source.length)
            {
                if (loop && source.length > 0)
                {
                    position %= source.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    // Played in game time: the elapsed time is measured from Time.time at Play, kept across Pause.
    public class MovieTexture : Texture
    {
        float duration;
        float startTime, elapsed;
        bool playing;

        internal MovieTexture(string Name, int Width, int Height, float Duration)
        {
            name = Name;
            this.Width = Width;
            this.Height = Height;
            duration = Duration;
        }

        public bool isPlaying
        {
            get
            {
                if (playing && Time.time - startTime >= duration)
                {
                    playing = false;
                    elapsed = 0;
                }
                return playing;
            }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                startTime = Time.time - elapsed;
                playing = true;
            }
        }

        public void Pause()
        {
            if (isPlaying)
            {
                elapsed = Time.time - startTime;
                playing = false;
            }
        }

        public void Stop()
        {
            playing = false;
            elapsed = 0;
        }
    }
}

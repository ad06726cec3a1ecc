// Stand-in for Unity's audio and video: AudioClip (a length), AudioSource (plays a clip: isPlaying until the
// clip's length has run, at its pitch), AudioListener, MovieTexture (a duration; isPlaying until it has run).
// Nothing is heard or shown.

namespace UnityEngine
{
    using System;
    using System.Text;

    public sealed class AudioClip : Object
    {
        [SerializeField] internal float m_Length;

        public float length
        {
            get { return m_Length; }
        }

        /// <summary>
        /// channels and stream are ignored and no sample data is kept; only the name and a length
        /// of lengthSamples divided by frequency are stored (44100 samples at 44100 Hz give 1
        /// second, and a frequency of 0 gives 0), whereas Unity allocates the clip's samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }

        internal static AudioClip Blank(string name, float length)
        {
            return new AudioClip { name = name, m_Length = length };
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        /// <summary>
        /// Stored but without effect, since nothing is heard in this stub, whereas Unity's volume
        /// sets loudness.
        /// </summary>
        public float volume = 1f;
        public float pitch = 1f;
        [NonSerialized] private float playStart = float.NaN;
        [NonSerialized] private float playLength;
        [NonSerialized] private float pausedAt = float.NaN;

        public bool isPlaying
        {
            get
            {
                if (float.IsNaN(playStart) || !float.IsNaN(pausedAt))
                {
                    return false;
                }
                return loop || Time.unscaledTime < playStart + playLength;
            }
        }

        public float time
        {
            get
            {
                if (float.IsNaN(playStart))
                {
                    return 0f;
                }
                float t = ((float.IsNaN(pausedAt) ? Time.unscaledTime : pausedAt) - playStart) * Math.Abs(pitch);
                float len = Object.IsAlive(clip) ? clip.length : 0f;
                return loop && len > 0f ? t % len : Math.Min(t, len);
            }
            set
            {
                float p = Math.Max(0.0001f, Math.Abs(pitch));
                float len = Object.IsAlive(clip) ? clip.length : 0f;
                if (!float.IsNaN(playStart))
                {
                    playStart = Time.unscaledTime - value / p;
                    playLength = len / p;
                }
            }
        }

        public void Play()
        {
            Play(0UL);
        }

        public void Play(ulong delay)
        {
            float p = Math.Max(0.0001f, Math.Abs(pitch));
            playStart = Time.unscaledTime + delay / 44100f;
            playLength = (Object.IsAlive(clip) ? clip.length : 0f) / p + delay / 44100f;
            pausedAt = float.NaN;
        }

        public void PlayDelayed(float delay)
        {
            float p = Math.Max(0.0001f, Math.Abs(pitch));
            playStart = Time.unscaledTime;
            playLength = delay + (Object.IsAlive(clip) ? clip.length : 0f) / p;
            pausedAt = float.NaN;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            PlayOneShot(oneShot, 1f);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            float len = Object.IsAlive(oneShot) ? oneShot.length : 0f;
            if (!isPlaying)
            {
                playStart = Time.unscaledTime;
                playLength = len;
                pausedAt = float.NaN;
            }
            else if (!loop)
            {
                playLength = Math.Max(playLength, Time.unscaledTime - playStart + len);
            }
        }

        internal override void EngineAwake()
        {
            if (playOnAwake && enabled && Object.IsAlive(clip))
            {
                Play();
            }
        }

        public void Stop()
        {
            playStart = float.NaN;
            pausedAt = float.NaN;
        }
    }

    public sealed class MovieTexture : Texture
    {
        [SerializeField] internal float m_Duration;
        public bool loop;
        [NonSerialized] private float playStart = float.NaN;
        [NonSerialized] private float pausedAt = float.NaN;
        [NonSerialized] private AudioClip m_Audio;

        /// <summary>
        /// Width and height start at 1280 by 720 here and change only if Probe finds a Theora
        /// header with a nonzero size, whereas Unity reads them from the movie.
        /// </summary>
        public MovieTexture()
        {
            m_Width = 1280;
            m_Height = 720;
        }

        internal MovieTexture(string name, float duration) : this()
        {
            this.name = name;
            m_Duration = duration;
        }

        [NonSerialized] internal WWW source;
        [NonSerialized] private bool probed;

        // A video without an Ogg stream that tells its length counts as this long.
        internal const float UnknownDuration = 10f;

        public float duration
        {
            get
            {
                Probe();
                return m_Duration;
            }
        }

        public override int width
        {
            get
            {
                Probe();
                return m_Width;
            }
        }

        public override int height
        {
            get
            {
                Probe();
                return m_Height;
            }
        }

        public bool isReadyToPlay
        {
            get { return source == null || (source.isDone && source.error == null); }
        }

        private void Probe()
        {
            if (probed || source == null)
            {
                return;
            }
            probed = true;
            if (source.error != null)
            {
                return;
            }
            float d;
            int w, h;
            if (OggInfo(source.bytes, out d, out w, out h))
            {
                m_Duration = d;
                if (w > 0 && h > 0)
                {
                    m_Width = w;
                    m_Height = h;
                }
            }
            else if (m_Duration <= 0f)
            {
                m_Duration = UnknownDuration;
            }
        }

        // Reads an Ogg file's Theora (or Vorbis) identification header and its last granule position.
        internal static bool OggInfo(byte[] b, out float duration, out int width, out int height)
        {
            duration = 0f;
            width = height = 0;
            uint theoraSerial = 0, vorbisSerial = 0;
            bool hasTheora = false, hasVorbis = false;
            int shift = 0;
            double fps = 0, rate = 0;
            long lastTheora = -1, lastVorbis = -1;
            int pos = 0;
            while (pos + 27 <= b.Length && b[pos] == 'O' && b[pos + 1] == 'g' && b[pos + 2] == 'g' && b[pos + 3] == 'S')
            {
                long granule = BitConverter.ToInt64(b, pos + 6);
                uint serial = BitConverter.ToUInt32(b, pos + 14);
                int segments = b[pos + 26];
                int body = pos + 27 + segments;
                int length = 0;
                for (int i = 0; i < segments && pos + 27 + i < b.Length; i++)
                {
                    length += b[pos + 27 + i];
                }
                if (body + 42 <= b.Length && b[body] == 0x80 && Encoding.ASCII.GetString(b, body + 1, 6) == "theora")
                {
                    hasTheora = true;
                    theoraSerial = serial;
                    width = (b[body + 14] << 16) | (b[body + 15] << 8) | b[body + 16];
                    height = (b[body + 17] << 16) | (b[body + 18] << 8) | b[body + 19];
                    uint frn = (uint)((b[body + 22] << 24) | (b[body + 23] << 16) | (b[body + 24] << 8) | b[body + 25]);
                    uint frd = (uint)((b[body + 26] << 24) | (b[body + 27] << 16) | (b[body + 28] << 8) | b[body + 29]);
                    fps = frd == 0 ? 0 : (double)frn / frd;
                    shift = ((b[body + 40] & 0x03) << 3) | (b[body + 41] >> 5);
                }
                else if (body + 16 <= b.Length && b[body] == 0x01 && Encoding.ASCII.GetString(b, body + 1, 6) == "vorbis")
                {
                    hasVorbis = true;
                    vorbisSerial = serial;
                    rate = BitConverter.ToUInt32(b, body + 12);
                }
                if (granule >= 0)
                {
                    if (hasTheora && serial == theoraSerial)
                    {
                        lastTheora = granule;
                    }
                    else if (hasVorbis && serial == vorbisSerial)
                    {
                        lastVorbis = granule;
                    }
                }
                pos = body + length;
            }
            if (hasTheora && lastTheora >= 0 && fps > 0)
            {
                long frames = (lastTheora >> shift) + (lastTheora & ((1L << shift) - 1));
                duration = (float)(frames / fps);
                return true;
            }
            if (hasVorbis && lastVorbis >= 0 && rate > 0)
            {
                duration = (float)(lastVorbis / rate);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike Unity, which gives the movie's own audio track, this returns a silent clip built
        /// once with the movie's name and duration.
        /// </summary>
        public AudioClip audioClip
        {
            get
            {
                if (ReferenceEquals(m_Audio, null))
                {
                    m_Audio = AudioClip.Blank(name, duration);
                }
                return m_Audio;
            }
        }

        public bool isPlaying
        {
            get { return !float.IsNaN(playStart) && float.IsNaN(pausedAt) && (loop || Time.unscaledTime < playStart + duration); }
        }

        public void Play()
        {
            if (!float.IsNaN(pausedAt))
            {
                playStart += Time.unscaledTime - pausedAt;
                pausedAt = float.NaN;
            }
            else if (!isPlaying)
            {
                playStart = Time.unscaledTime;
            }
        }

        public void Stop()
        {
            playStart = float.NaN;
            pausedAt = float.NaN;
        }
    }
}

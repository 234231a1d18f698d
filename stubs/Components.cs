// Stand-in for Unity's audio, animation and effect components (UnityEngine: AudioClip, AudioSource, Animator,
// ParticleSystem, LineRenderer). Nothing is heard or drawn; each keeps the state the scripts read back.
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioClip : Object {
        public float length { get; private set; }

        // A silent clip of lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour {
        private bool playing;
        private double playStart;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1;
        public float volume { get; set; } = 1;

        // From Play until Stop, or until a clip that does not loop has run its length.
        public bool isPlaying => playing && clip != null && (loop || EngineLoop.time - playStart < clip.length);

        public void Play() {
            playing = true;
            playStart = EngineLoop.time;
        }

        public void Stop() {
            playing = false;
        }
    }

    public class Animator : Behaviour {
        private readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string name) {
            triggers.Add(name);
        }

        // Tells whether that trigger was set.
        public bool GetBool(string name) => triggers.Contains(name);
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }
    }

    public class LineRenderer : Component {
        private readonly Vector3[] positions = new Vector3[2];

        public bool enabled { get; set; } = true;

        public void SetPosition(int index, Vector3 position) {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index) => positions[index];
    }
}

// Stand-in for Unity's UnityEngine.AudioSource: plain headless replacement; plays silently for the clip's length and prints.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        AudioClip _clip;
        float _volume = 1f;
        bool _playing;
        float _startTime;

        public bool loop { get; set; }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        // As in Unity, a new clip stops the one playing.
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (value != _clip)
                    _playing = false;
                _clip = value;
            }
        }

        public bool isPlaying
        {
            get { return _playing && _clip != null && (loop || Time.time < _startTime + _clip.length); }
        }

        public void Play()
        {
            if (_clip == null)
                return;
            _playing = true;
            _startTime = Time.time;
            Console.WriteLine("[sound] play " + _clip.name);
        }

        public void Stop()
        {
            if (isPlaying)
                Console.WriteLine("[sound] stop " + _clip.name);
            _playing = false;
        }
    }
}

/*
 * Wraps Unity AudioSources as named, typed entries and groups them in a serialized library that
 * SoundManager looks up by name or by type. Each Audio records its source's starting volume as
 * MaxVolume. Fades scale against that value, and Stop puts it back. Because maxVolume is not
 * serialized, Init must run on the library after loading; until then, deserialized entries report
 * a MaxVolume of 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Audio
{
    [System.Serializable]
    public class Audio
    {
        [SerializeField]
        private string name;

        [SerializeField]
        private Type type;

        [SerializeField]
        private AudioSource source;

        /// <summary>
        /// Not serialized, so only the constructor and Init set it.
        /// </summary>
        private float maxVolume;

        public Audio(Type type, AudioSource source)
        {
            this.type = type;
            this.source = source;

            maxVolume = source.volume;
        }

        public void Init()
        {
            maxVolume = source.volume;
        }
        /// <summary>
        /// Does nothing while the source is already playing, so repeated calls never restart a
        /// clip; ForcePlay restarts it.
        /// </summary>
        public void Play()
        {
            if (!source.isPlaying)
            {
                source.Play();
            }
        }
        public void ForcePlay()
        {
            source.Play();
        }
        public void Pause()
        {
            if(source.isPlaying)
            {
                source.Pause();
            }
        }
        public void Resume()
        {
            source.UnPause();
        }
        /// <summary>
        /// Putting the volume back undoes a fade-out that left it at or below 0, so the next Play
        /// is audible.
        /// </summary>
        public void Stop()
        {
            source.Stop();
            source.volume = maxVolume;
        }

        public string Name { get { return name; } }
        public Type Type { get { return type; } }
        public float Pitch { get { return source.pitch; } set { source.pitch = value; } }
        public float MaxVolume { get { return maxVolume; } }
        public float Volume { get { return source.volume; } set { source.volume = value; } }
        public bool IsPlaying { get { return source.isPlaying; } }
    }

    [System.Serializable]
    public class AudioLibrary
    {
        [SerializeField]
        private Audio[] audioLibrary;

        public AudioLibrary()
        {
        }

        public void Init()
        {
            for (int i = 0; i < audioLibrary.Length; ++i)
            {
                audioLibrary[i].Init();
            }
        }

        public Audio this[string name] { get { return GetAudioWithName(name); } }

        /// <summary>
        /// Linear scan that returns the first entry whose Name matches. With duplicate names the
        /// later entries are never reached, and an unknown name yields null.
        /// </summary>
        public Audio GetAudioWithName(string audioName)
        {
            int i = 0;
            while ((i < audioLibrary.Length) && (audioLibrary[i].Name != audioName))
            {
                i++;
            }

            if (i < audioLibrary.Length)
            {
                return audioLibrary[i];
            }

            else
            {
                return null;
            }
        }
        /// <summary>
        /// Builds a new list on each call; it is empty when no entry has the type.
        /// </summary>
        public List<Audio> GetAllAudioOfType(Type type)
        {
            List<Audio> audioList = new List<Audio>();
            for(int i = 0; i < audioLibrary.Length; ++i)
            {
                if (audioLibrary[i].Type == type)
                {
                    audioList.Add(audioLibrary[i]);
                }
            }

            return audioList;
        }
        /// <summary>
        /// Pause affects only entries that are playing, while ResumeAllOfType calls UnPause on
        /// every matching entry regardless.
        /// </summary>
        public void PauseAllOfType(Type type)
        {
            for(int i = 0; i < audioLibrary.Length; ++i)
            {
                if (audioLibrary[i].Type == type)
                {
                    audioLibrary[i].Pause();
                }
            }
        }
        public void ResumeAllOfType(Type type)
        {
            for (int i = 0; i < audioLibrary.Length; ++i)
            {
                if (audioLibrary[i].Type == type)
                {
                    audioLibrary[i].Resume();
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// One clip of a sound and the volume it plays at.
    /// </summary>
    [Serializable]
    public class AudioItem
    {
        public AudioClip clip;
        public float volume = 1f;
    }

    /// <summary>
    /// The game's sounds by AudioIDs; a sound may have several clips to pick from.
    /// </summary>
    public class AudioBank : MonoBehaviour
    {
        [Serializable]
        public class AudioEntry
        {
            public AudioIDs ID;
            public List<AudioItem> Items;
        }

        public AudioEntry[] Audios;

        /// <summary>
        /// Null for an id that has no clips.
        /// </summary>
        public List<AudioItem> this[AudioIDs id]
        {
            get
            {
                var entry = Array.Find(Audios, x => x.ID == id);
                return entry == null ? null : entry.Items;
            }
        }
    }
}

using System;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// The game's sprites by ImageIDs.
    /// </summary>
    public class ImagesBank : MonoBehaviour
    {
        [Serializable]
        public class ImageItem
        {
            public ImageIDs ID;
            public Sprite Image;
        }

        public ImageItem[] Images;

        /// <summary>
        /// Null for an id that has no sprite.
        /// </summary>
        public Sprite this[ImageIDs id]
        {
            get
            {
                var item = Array.Find(Images, x => x.ID == id);
                return item == null ? null : item.Image;
            }
        }
    }
}

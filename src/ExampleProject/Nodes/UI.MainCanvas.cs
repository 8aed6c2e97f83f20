using UnityEngine;

namespace ExampleProject.Nodes
{
    public partial class UI
    {
        private Canvas mainCanvas;

        /// <summary>
        /// The world-space canvas the forms are placed on. Made on first use as a child of this
        /// node, so it is kept across scene loads with the node.
        /// </summary>
        private Canvas MainCanvas
        {
            get
            {
                if (mainCanvas == null)
                {
                    mainCanvas = new GameObject("MainCanvas").AddComponent<Canvas>();
                    mainCanvas.renderMode = RenderMode.WorldSpace;
                    mainCanvas.transform.SetParent(transform, false);
                }
                return mainCanvas;
            }
        }
    }
}

using EasyStartPack.NodeSystem;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// The menu scene's geometry: where the characters stand for choosing. Registers itself with
    /// the UI node once the scene is loaded.
    /// </summary>
    public class GeometryMainMenu : MonoBehaviour
    {
        public Transform[] UICharacterSpawnPoints;

        private void Start()
        {
            NodesController.GetExistingNode<Nodes.UI>().RegisterGeometryMainMenu(this);
        }
    }
}

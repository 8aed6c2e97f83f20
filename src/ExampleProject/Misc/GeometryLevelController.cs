using EasyStartPack.NodeSystem;
using ExampleProject.Nodes;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// A level scene's geometry: spawn points and areas, camera points and the interactable
    /// canvas. Registers itself with GamePlayNode and the UI node once the scene is loaded.
    /// </summary>
    public class GeometryLevelController : MonoBehaviour
    {
        public Transform PlayerSpawnTransform;
        public BoxCollider[] SpawnAreas;
        public Transform CameraEndLevelPoint;
        public Transform FixedCameraPosition;
        public Transform[] FixedCameraPositionsSet;
        public Transform[] TransformsToRotateToCamera;
        public Transform[] TransformsToRotateFromCamera;
        public Canvas InteractableCanvas;

        private void Start()
        {
            NodesController.GetExistingNode<GamePlayNode>().RegisterMe(this);
            NodesController.GetExistingNode<Nodes.UI>().RegisterGeometryLevel(this);
        }
    }
}

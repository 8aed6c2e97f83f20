// Stand-in for the trial package's game-centre panel: an empty component, only found and destroyed.
using UnityEngine;

public class GameCenterPanelScript : MonoBehaviour
{
}

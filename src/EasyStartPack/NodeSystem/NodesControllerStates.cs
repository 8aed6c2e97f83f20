/*
 * Declares two states, UIOnly and GameSession, with default values zero and one.
 */
namespace EasyStartPack.NodeSystem
{
    enum NodesControllerStates { UIOnly, GameSession }
}

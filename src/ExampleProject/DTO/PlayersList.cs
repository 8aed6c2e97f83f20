/*
 * Maps unsigned integer ids to names; the dictionary field starts as null.
 */
using System.Collections.Generic;

namespace ExampleProject.DTO
{
    public struct PlayersList
    {
        public Dictionary<uint, string> Players;
    }
}

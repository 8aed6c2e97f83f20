using System;
using System.Collections.Generic;
using EasyStartPack.NodeSystem;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using ExampleProject.Nodes;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// The room's packet channel, made through the network ("Prefabs/GameSynchronizer"). A packet
    /// sent reaches every player of the room, the sender included, on a later frame. Received
    /// packets wait in order until the receiver is ready for them.
    /// </summary>
    public class GameSynchronizer : MonoBehaviour
    {
        private readonly Queue<KeyValuePair<OpCodes, byte[]>> received = new Queue<KeyValuePair<OpCodes, byte[]>>();

        internal Action<OpCodes, byte[]> OnDataReceived;
        internal Func<bool> OnDataReceiverReadyStateNeeded;

        internal bool IsMine
        {
            get { return GetComponent<PhotonView>().isMine; }
        }

        internal void Send(OpCodes opCode, iPacket packet)
        {
            GetComponent<PhotonView>().RPC("Receive", PhotonTargets.All, (int)opCode, packet.GetAsStream());
        }

        [PunRPC]
        private void Receive(int opCode, byte[] data)
        {
            received.Enqueue(new KeyValuePair<OpCodes, byte[]>((OpCodes)opCode, data));
            Deliver();
        }

        /// <summary>
        /// Registers after GamePlayNode has set up the level, which happens in the same frame as
        /// this object is made.
        /// </summary>
        private void Start()
        {
            NodesController.GetExistingNode<GamePlayNode>().RegisterMe(this);
        }

        private void Update()
        {
            Deliver();
        }

        private void Deliver()
        {
            while (received.Count > 0 && OnDataReceived != null && OnDataReceiverReadyStateNeeded())
            {
                var packet = received.Dequeue();
                OnDataReceived(packet.Key, packet.Value);
            }
        }
    }
}

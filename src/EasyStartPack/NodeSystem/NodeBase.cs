using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyStartPack.NodeSystem
{
    /// <summary>
    /// Base of every node. The readiness flags are checked at Start and then once per frame;
    /// once they all hold, Initialize runs exactly once and the actions deferred until then run
    /// in the order they were queued.
    /// </summary>
    public abstract class NodeBase : MonoBehaviour
    {
        private readonly Queue<Action> afterInitialization = new Queue<Action>();

        /// <summary>
        /// True from the moment Initialize starts, so work done inside Initialize already sees
        /// the node as initialized.
        /// </summary>
        protected bool IsInitialized { get; private set; }

        /// <summary>
        /// Every entry must be true before Initialize runs. An empty array is ready at once.
        /// </summary>
        protected abstract bool[] EverythingIsReadyForInit();

        protected abstract void Initialize();

        /// <summary>
        /// Runs the action at once on an initialized node, otherwise right after Initialize.
        /// </summary>
        protected void ExecuteAfterInitialization(Action action)
        {
            if (IsInitialized)
                action();
            else
                afterInitialization.Enqueue(action);
        }

        private void Start()
        {
            TryInitialize();
        }

        private void Update()
        {
            TryInitialize();
        }

        private void TryInitialize()
        {
            if (IsInitialized || Array.Exists(EverythingIsReadyForInit(), ready => !ready))
                return;

            IsInitialized = true;
            Initialize();
            while (afterInitialization.Count > 0)
                afterInitialization.Dequeue()();
        }

        protected virtual void OnDestroy()
        {
            NodesController.Unregister(this);
        }
    }
}

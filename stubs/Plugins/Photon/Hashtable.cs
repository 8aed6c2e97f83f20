// Stand-in for ExitGames.Client.Photon (Photon3Unity3D): the Hashtable of properties and the
// OperationResponse type that PUN's callbacks name.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table: a Dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable()
        {
        }

        internal Hashtable(IDictionary<object, object> copyFrom) : base(copyFrom)
        {
        }

        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }

        /// <summary>Sets every entry of the other table here; a null value removes the key, as Photon does for properties.</summary>
        internal void MergeProperties(Hashtable other)
        {
            if (other == null)
                return;
            foreach (var pair in other)
            {
                if (pair.Value == null)
                    Remove(pair.Key);
                else
                    base[pair.Key] = pair.Value;
            }
        }
    }

    /// <summary>The answer to an operation; only named by the IPunCallbacks.OnWebRpcResponse callback.</summary>
    public class OperationResponse
    {
    }
}

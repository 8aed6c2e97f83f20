// Stand-in for PUN's PhotonView, PhotonTargets and the [PunRPC] attribute: the network identity
// of an object made by PhotonNetwork.Instantiate, and RPCs to the same object on every peer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

/// <summary>Who gets an RPC. The stand-in delivers both through the server on a later frame.</summary>
public enum PhotonTargets
{
    All = 0,
    AllViaServer = 5
}

/// <summary>Given by PhotonNetwork.Instantiate to the object it makes; owned by the local actor.</summary>
public class PhotonView : MonoBehaviour
{
    public int viewID { get; internal set; }

    public PhotonPlayer owner { get; internal set; }

    /// <summary>True on the copy owned by this client.</summary>
    public bool isMine
    {
        get { return owner != null && owner.isLocal; }
    }

    /// <summary>
    /// Calls the method marked [PunRPC] with this name on the components of this object, on every
    /// peer of the room including this one. Only this process is a peer, so it is the local object,
    /// on a later frame and in send order, as the server passes it on. Arrays are copied when sent.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, parameters);
    }

    /// <summary>Runs an RPC that arrived: the method may take a PhotonMessageInfo after the sent parameters.</summary>
    internal void ExecuteRpc(string methodName, object[] parameters, PhotonPlayer sender)
    {
        bool found = false;
        foreach (var behaviour in GetComponents<MonoBehaviour>())
        {
            MethodInfo method = null;
            object[] arguments = null;
            foreach (var candidate in RpcMethods(behaviour.GetType(), methodName))
            {
                var declared = candidate.GetParameters();
                if (declared.Length == parameters.Length)
                    arguments = parameters;
                else if (declared.Length == parameters.Length + 1 && declared[declared.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                    arguments = parameters.Concat(new object[] { new PhotonMessageInfo(sender, this) }).ToArray();
                else
                    continue;
                method = candidate;
                break;
            }
            if (method == null)
                continue;
            found = true;
            try
            {
                method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("PhotonView with ID " + viewID + ": RPC \"" + methodName + "\" got parameters of the wrong type. " + e.Message);
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes " + parameters.Length + " parameter(s)!");
    }

    private static IEnumerable<MethodInfo> RpcMethods(Type type, string methodName)
    {
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true))
                    yield return method;
    }
}

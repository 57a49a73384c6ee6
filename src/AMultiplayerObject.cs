using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Multiplayer object
/// </summary>
public abstract class AMultiplayerObject : MonoBehaviour
{
    /// <summary>
    /// Synchronization time step
    /// </summary>
    protected const float TIME_STEP = 0.5f;

    /// <summary>
    /// ID of player that owns this object
    /// </summary>
    public int OwnerId;

    /// <summary>
    /// ID of this object (if it is mine, otherwise it gets ID from owner)
    /// </summary>
    public int objectId = -1;

    /// <summary>
    /// Gets object ID
    /// </summary>
    public int ObjectId
    {
        get
        {
            // A negative ID means unassigned, so reading the property draws a new ID from the game
            // on first access. A remote object must receive its ID before it is read.
            if (objectId < 0)
                objectId = GameManager.Instance.server.MultiplayerGame.GetNewObjectId();
            return objectId;
        }
        set
        {
            objectId = value;
        }
    }

    /// <summary>
    /// Gets whether this object has to be synchronized
    /// </summary>
    public abstract bool Synchronize { get; }

    /// <summary>
    /// Gets whether it is my object
    /// </summary>
    public bool IsMyObject
    {
        get
        {
            return OwnerId == GameManager.Instance.server.MultiplayerGame.PlayerId;
        }
    }

    /// <summary>
    /// Instantiates multiplayer object
    /// </summary>
    /// <param name="gameObjectName">Game object name</param>
    /// <param name="componentType">Component type name</param>
    /// <returns>Instantiated multiplayer object</returns>
    public static AMultiplayerObject InstantiateMultiplayerObject(string gameObjectName, string componentType)
    {
        GameObject gameObject = new GameObject(gameObjectName);
        return InstantiateMultiplayerObject(gameObject, componentType);
    }

    /// <summary>
    /// Instantiates multiplayer object
    /// </summary>
    /// <param name="gameObject">Game object</param>
    /// <param name="componentType">Component type name</param>
    /// <returns>Instantiated multiplayer object</returns>
    public static AMultiplayerObject InstantiateMultiplayerObject(GameObject gameObject, string componentType)
    {
        // This returns null if the named type is not an AMultiplayerObject, and the next line
        // would then throw.
        AMultiplayerObject multiplayerObject = gameObject.AddComponent(componentType) as AMultiplayerObject;
        multiplayerObject.OwnerId = GameManager.Instance.server.MultiplayerGame.PlayerId;
        // The server is told about the object before it is tracked locally. Reading ObjectId here
        // allocates the ID.
        GameManager.Instance.server.MultiplayerGame.InstantiateObject(multiplayerObject.ObjectId, componentType);
        GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Add(multiplayerObject);
        return multiplayerObject;
    }

    /// <summary>
    /// Start
    /// </summary>
    protected virtual void Start()
    {
        // Only the owner streams state, while other clients receive it through SynchObject.
        if (IsMyObject)
            StartCoroutine(Sync());
    }

    /// <summary>
    /// Performs remote procedure call
    /// </summary>
    /// <param name="functionName">Function name</param>
    /// <param name="parameters">RPC parameters</param>
    public void RPC(string functionName, object[] parameters)
    {
        Type t = this.GetType();
        MethodInfo[] methods = t.GetMethods();

        // Overloads are matched by name and argument count. Then each argument's runtime type must
        // equal the parameter type exactly, so a null argument throws and a subtype is rejected.
        foreach (MethodInfo mi in methods.Where(m => m.Name.Equals(functionName) && IsRemoteCallable(m) && m.GetParameters().Length == parameters.Length))
        {
            ParameterInfo[] pars = mi.GetParameters();
            bool performInvoke = true;
            for (int i = 0; i < parameters.Length; ++i)
            {
                performInvoke = performInvoke && pars[i].ParameterType.Equals(parameters[i].GetType());
                if (!performInvoke)
                    break;
            }

            if (performInvoke)
                mi.Invoke(this, parameters);
        }
    }

    /// <summary>
    /// Gets whether method may be called through RPC (declared by a multiplayer object type, not an accessor or RPC dispatch itself)
    /// </summary>
    /// <param name="method">Method</param>
    /// <returns>True if method may be called</returns>
    private static bool IsRemoteCallable(MethodInfo method)
    {
        // The filter limits RPC to methods declared on multiplayer object types. It excludes
        // property accessors and the dispatch methods, so remote calls cannot recurse into RPC.
        return method.DeclaringType != null
            && typeof(AMultiplayerObject).IsAssignableFrom(method.DeclaringType)
            && !method.IsSpecialName
            && method.Name != "RPC"
            && method.Name != "CallRemoteFunction";
    }

    /// <summary>
    /// Calls remote function
    /// </summary>
    /// <param name="functionName">Function name</param>
    /// <param name="parameters">Function parameters</param>
    public void CallRemoteFunction(string functionName, params object[] parameters)
    {
        // The call is sent to the remote peers and also applied locally, so every client runs it.
        GameManager.Instance.server.MultiplayerGame.RPC(OwnerId, ObjectId, functionName, parameters);
        this.RPC(functionName, parameters);
    }

    /// <summary>
    /// On destory
    /// </summary>
    protected virtual void OnDestroy()
    {
        // Destroying the local object always notifies the server, whether or not this client owns
        // it.
        GameManager.Instance.server.MultiplayerGame.DestroyObject(OwnerId, ObjectId);
    }

    /// <summary>
    /// Gets data to synchronization.
    /// </summary>
    /// <returns>Parameters to synchronize</returns>
    protected abstract object[] GetDataToSynchronization();

    /// <summary>
    /// Synchronizes object
    /// </summary>
    /// <returns>Synchronization coroutine</returns>
    protected IEnumerator Sync()
    {
        // This loop sends one snapshot every TIME_STEP (0.5 s, about two per second) until
        // Synchronize turns false.
        while (this.Synchronize)
        {
            object[] data = GetDataToSynchronization();

            GameManager.Instance.server.MultiplayerGame.SynchObject(this.ObjectId, data);
            yield return new WaitForSeconds(AMultiplayerObject.TIME_STEP);
        }
    }

    /// <summary>
    /// Remotely destroes object
    /// </summary>
    public abstract void RemoteDestroy();

    /// <summary>
    /// Synchronizes object
    /// </summary>
    /// <param name="synchParameters">Synchronization parameters</param>
    public abstract void SynchObject(object[] synchParameters);

    /// <summary>
    /// Assigns owner and ID
    /// </summary>
    /// <param name="ownerId">Owner ID</param>
    /// <param name="objectId">Object ID</param>
    public void AssignOwnerAndId(int ownerId, int objectId)
    {
        this.OwnerId = ownerId;
        this.ObjectId = objectId;
    }

    /// <summary>
    /// Sets owner to this player
    /// </summary>
    public void SetOwnerToPlayer()
    {
        int oldOwnerId = this.OwnerId;
        // The old ID is read before being reset because the previous owner is addressed by its old
        // owner and ID pair.
        int oldId = this.ObjectId;
        this.OwnerId = GameManager.Instance.server.MultiplayerGame.PlayerId;
        // The reset makes the ObjectId read on the next line draw a fresh ID under the new owner.
        this.objectId = -1;
        GameManager.Instance.server.MultiplayerGame.RPC(oldOwnerId, oldId, "AssignOwnerAndId", new object[] { this.OwnerId, this.ObjectId });
        if (IsMyObject)
            StartCoroutine(Sync());
        Debug.Log(String.Format("Switching object {0}:{1} to {2}:{3}", oldOwnerId, oldId, this.OwnerId, this.ObjectId));
    }
}

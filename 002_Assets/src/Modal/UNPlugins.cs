/*
 * Routes plugin callbacks back to Unity objects. Callers get a SenderData naming the object,
 * method and id a reply should go to. For any receiver other than the manager itself, the reply is
 * aimed at this manager's UNPlugin_CallbackRelay, with the real receiver, method and id packed
 * into the id as JSON. The relay parses the reply, finds the receiver by path and sends it the
 * result keyed by its id; the manager is a lazily created singleton kept across scene loads.
 */
using UnityEngine;
using UnityJson;

public class UNPlugins : MonoBehaviour
{
	/// <summary>
	/// Creates a manager on first access if none exists; AddComponent runs the new component's
	/// Awake, which also registers it and marks it to survive loads.
	/// </summary>
	public static UNPlugins Instance
	{
		get
		{
			if (sm_instance == null)
			{
                DebugUtils.LogDebug("Auto creating Unit Native Plugins Manager!");

				GameObject pluginsInitObj = new GameObject("PluginsManagerInstance(Auto)");
				sm_instance = pluginsInitObj.AddComponent<UNPlugins>();
			}

			DebugUtils.FatalAssert(sm_instance != null, "Unity Native Plugins Manager instance requested, but does not exist!");
			return sm_instance;
		}
	}

    /// <summary>
    /// Builds an absolute path from the top of the hierarchy down, e.g. Button under Panel under
    /// Canvas gives "/Canvas/Panel/Button", a form GameObject.Find accepts.
    /// </summary>
    public static string GetPathToGameObject(GameObject receiver)
	{ 
        DebugUtils.FatalAssert(receiver != null, "Can't establish path to non existing object!");

        string objParent = "/" + receiver.name;
        for (Transform trans = receiver.transform.parent;
             trans != null;
             trans = trans.parent)
        {
            objParent = string.Format("/{0}{1}", trans.name, objParent);
        }

        return objParent;
	}

    public static SenderData GetSenderData(string callbackMethod, string callId)
    {
        return GetSenderDataEX(Instance.gameObject.name, callbackMethod, callId);
    }

    /// <summary>
    /// The manager itself gets a direct SenderData; any other object is addressed by path through
    /// the relay.
    /// </summary>
    public static SenderData GetSenderData(GameObject receiver, string callbackMethod, string callerId)
    {
        if (receiver == Instance.gameObject)
        {
            return GetSenderData(callbackMethod, callerId);
        }

        return GetSenderData(GetPathToGameObject(receiver), callbackMethod, callerId);
    }

    /// <summary>
    /// The id is a JSON fragment that starts after a quote and ends before one, so a reply using it
    /// as a member name, e.g. "&lt;id&gt;":5, reads "SenderData":{...}, "result":5, which is what
    /// the relay parses.
    /// </summary>
    static SenderData GetSenderData(string callbackObjectName, string callbackMethod, string callerId)
	{
        return GetSenderDataEX(
            Instance.gameObject.name,
			"UNPlugin_CallbackRelay",
			string.Format("SenderData\":{{\"receiver\":\"{0}\", \"method\":\"{1}\", \"id\":\"{2}\"}}, \"result", callbackObjectName, callbackMethod, callerId));
	}

    static SenderData GetSenderDataEX(string receiver, string callbackMethod, string callerId)
    {
        return new SenderData()
        {
            UnitySenderObject = receiver,
            UnityCallerID = callerId,
            UnityCalbackMessage = callbackMethod
        };
    }

	/// <summary>
	/// Needs a JSON object holding a result member and a SenderData object with receiver, method
	/// and id; anything missing is dropped silently, except an unfound receiver, which logs a
	/// warning.
	/// </summary>
	void UNPlugin_CallbackRelay(string message)
	{
		DebugUtils.LogDebug ("Received plugin callback message: '{0}'", message);
        UJReader sr = new UJReader(new System.IO.StringReader(message));
        UJEntity res = UJDocument.Create(sr);

        if (res != null && res.ContentType == UJContentType.UJObject)
        {
            UJObject ujobj = res as UJObject;

            UJEntity sender;
            if (ujobj.Properties.TryGetValue("SenderData", out sender) && sender.ContentType == UJContentType.UJObject)
            {
                UJObject senderObj = sender as UJObject;
                UJEntity result;

                UJEntity receiver;
                if (ujobj.Properties.TryGetValue("result", out result) && senderObj.Properties.TryGetValue("receiver", out receiver))
				{

                    GameObject receiverG = GameObject.Find(receiver.ToString());
                    if (receiverG != null)
                    {
                        UJEntity method, callerId;
                        if (senderObj.Properties.TryGetValue("method", out method) &&
						    senderObj.Properties.TryGetValue("id", out callerId))
                        {
						    // Rebuilds a one-member object, e.g. id 7 with result [1,2] gives
						    // {"7":[1,2]}; RequireReceiver makes Unity report an error if no
						    // script has the method.
						    string jsonStrng = string.Format("{{\"{0}\":{1}{2}", callerId, result.ToJsonString(), "}");
						    receiverG.SendMessage(method.ToString(), jsonStrng, SendMessageOptions.RequireReceiver);
					    }           
				    } else {
						DebugUtils.LogWarn("Cannot find receiver: {0}", receiver);
					}
                }
            } 
         }
	}    

	void Awake()
	{
		// A duplicate removes only this component, leaving its GameObject; the first instance
		// stays registered.
		if (sm_instance != null && sm_instance != this)
		{
			DebugUtils.LogError("{0}: Another instance of UNPlugins already exists!!!", name);
			Destroy(this);
			return;
		} else {
			sm_instance = this;
			GameObject.DontDestroyOnLoad(gameObject);
		}
	}

	static UNPlugins sm_instance = null;
}

// SenderData - where a native plug-in sends its answer: the receiving object, the message to call, the call's id
public class SenderData
{
	public string UnitySenderObject;
	public string UnityCallerID;
	public string UnityCalbackMessage;
}

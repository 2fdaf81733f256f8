/*
 * Scene-persistent singleton that keeps one pending tweet callback: ShowComposer only stores the
 * callback, and tweetComposerCallback invokes it once and clears it. CanTweet is a plain settable
 * flag.
 */
using System;

using UnityEngine;

namespace Elvevik.Social
{
public class Twitter : MonoSingleton<Twitter>
{
	private Action<bool> m_resultCallback;
	
	public bool CanTweet { get; set; }

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Awake()
	{

	}

	public void ShowComposer(string message, Action<bool> resultCallback)
	{	
		ShowComposer(message, null, null, resultCallback);
	}
	
	public void ShowComposer(string message, string url, Action<bool> resultCallback)
	{
		ShowComposer(message, url, null, resultCallback);
	}

	public void ShowComposer(string message, string url, string imagePath, Action<bool> resultCallback)
	{
		// A second call before completion overwrites the earlier callback, which then never fires.
		m_resultCallback = resultCallback;
	}
		
	private void tweetComposerCallback(bool success)
	{
		if(m_resultCallback != null)
		{
			m_resultCallback(success);
			m_resultCallback = null;
		}
	}

	void OnDestroy()
	{

	}
}
}

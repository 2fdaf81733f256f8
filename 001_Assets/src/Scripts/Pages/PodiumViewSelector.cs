/*
 * Switches every camera in Controllers between preset views (default, loading, intro, custom, or
 * one per collection). It does this by handing each camera a frame provider, with or without a
 * transition, and fades the UI panels of collection frames in and out to match. The view methods
 * record which collection frame is current and queue fade-ups and fade-downs. Update then drives
 * each queued fade from the first camera's InterpTime and removes finished fades, deactivating
 * frames that faded out. The intro view also registers camera fades, which Update keeps in step
 * with that same InterpTime until one reaches 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PodiumViewSelector : MonoBehaviour
{

	#region Views

	[SerializeField]
	public List<CameraController> Controllers = new List<CameraController>();
	
	[SerializeField]
	private CameraFrameProvider m_defaultProvider;
	
	[SerializeField]
	private CameraFrameProvider m_loadingProvider;

	[SerializeField]
	private CameraFrameProvider m_introProvider;

	[SerializeField]
	private CollectionFrameController[] m_collectionFrameControllers;
	
	[SerializeField] 
	private CameraController.Transition m_transition;

	[SerializeField] 
	private CameraController.Transition m_panelTransition;

	[SerializeField]
	private CameraController.Transition m_loadTransition;

	[SerializeField]
	private CameraController.Transition m_introTransition;

	/// <summary>
	/// The collection frame now shown, or null after the default, loading or custom views;
	/// ToCollectionView compares against it to skip reselecting the same collection.
	/// </summary>
	private CollectionFrameController m_currentCollectionController;
	/// <summary>
	/// Pending collection fades, at most one per frame controller, because Fade reuses an entry
	/// found by GetFadeFromFrame instead of adding another.
	/// </summary>
	private List<CollectionFadeController> m_fadeControllers = new List<CollectionFadeController>();
	

	public void SetDefaultProvider(CameraFrameProvider provider)
	{
		m_defaultProvider = provider;
	}

	public void SetLoadingProvider(CameraFrameProvider provider)
	{
		m_loadingProvider = provider;
	}

	/// <summary>
	/// When leaving a collection, its frame is deactivated at once only if that collection has a
	/// non-empty model resource; otherwise it stays active and fades down. With instant true,
	/// providers switch without a transition.
	/// </summary>
	public void ToDefaultView(bool instant)
	{
		if (m_currentCollectionController)
		{
			var collection = CollectionContext.TeamCollections.QueryCollectionByID(m_currentCollectionController.CollectionID);
			if (collection && !collection.ModelResource.IsEmpty)
			{
				m_currentCollectionController.gameObject.SetActive(false);
			}
			FadeDown(m_currentCollectionController);
		}
		m_currentCollectionController = null;
		foreach (var controller in Controllers)
		{
			if (instant)
			{
				controller.SetFrameProvider(m_defaultProvider);
			}
			else
			{
				controller.SetFrameProvider(m_defaultProvider, m_transition);
			}
			controller.camera.enabled = true;
		}
	}

	public void ToDefaultView()
	{
		ToDefaultView(false);
	}

	public void ToLoadingView()
	{
		ToLoadingView(false);
	}

	public void ToLoadingView(bool instant)
	{
		// With no current collection this only finishes existing fade-outs, since Fade ignores
		// null.
		FadeDown(m_currentCollectionController);
		m_currentCollectionController = null;
		foreach (var controller in Controllers)
		{
			if (instant)
			{
				controller.SetFrameProvider(m_loadingProvider);
			}
			else
			{
				controller.SetFrameProvider(m_loadingProvider, m_loadTransition);
			}
		}
	}
	
	/// <summary>
	/// The intro provider is set first and then the default provider with the intro transition, so
	/// cameras travel from the intro frame to the default one. Each camera's CameraFade is reset to
	/// a black fade-in at interpolation 0 and collected so Update can advance it.
	/// </summary>
	public void ToIntroView()
	{
		foreach (var controller in Controllers)
		{
			controller.SetFrameProvider(m_introProvider);
			controller.SetFrameProvider(m_defaultProvider, m_introTransition);	//if instant is off, transition bewteen providers
			controller.camera.enabled = true;
			
			//turn on fade
			var fader = controller.GetComponent<CameraFade>();
			fader.FadeInColor = Color.black;
			fader.FadeInBoundry = m_introFadeInBoundry;
			fader.FadeOutBoundry = 1f;
			fader.InterpValue = 0f;
			m_cameraFaders.Add(fader);
		}
	}
	
	/// <summary>
	/// Works like ToLoadingView but with a caller-supplied provider and the general transition.
	/// </summary>
	public void ToCustomView(CameraFrameProvider customProvider, bool instant = false)
	{
		FadeDown(m_currentCollectionController);
		m_currentCollectionController = null;
		foreach (var controller in Controllers)
		{
			if (instant)
			{
				controller.SetFrameProvider(customProvider);
			}
			else
			{
				controller.SetFrameProvider(customProvider, m_transition);
			}
		}
	}
	
	/// <summary>
	/// The frame controller is matched by CollectionID, and the Assert reports a missing match.
	/// Selecting the frame already shown changes nothing. Otherwise the new frame fades up and the
	/// previous one fades down. It is then activated before RefreshContents, and every camera
	/// transitions to its provider.
	/// </summary>
	public void ToCollectionView(Collection selectedCollection)
	{
		var previousController = m_currentCollectionController;
		m_currentCollectionController = Array.Find(
			m_collectionFrameControllers, 
			controller => string.Equals(controller.CollectionID, selectedCollection.CollectionID));
		
		DebugUtils.Assert(m_currentCollectionController != null, 
			String.Format("missing frame controller for collection: {0}", selectedCollection.CollectionID));

		if (previousController == m_currentCollectionController)
		{
			//if somehow we are attempting to switch to the current collection,
			return;
		}

		//Fade up the collection we are about to display
		FadeUp(m_currentCollectionController);
		//Fade down the collection we are fading away from
		if (previousController != null)
		{
			var oldCollection = CollectionContext.TeamCollections.QueryCollectionByID(previousController.CollectionID);
			// The previous frame is switched off at once only when moving from a collection with a
			// model to one without.
			if (oldCollection && !oldCollection.ModelResource.IsEmpty && selectedCollection.ModelResource.IsEmpty)
			{
				//This is a turn-off for collections that have a full tutorial configured for them. They should be able to
				//remain in the scene if they have no user display properties configured for them, so this code will have to change
				//it is a bandage on a special case that will only really exist at the start of the game / during tests.
				previousController.gameObject.SetActive(false);
			}
			FadeDown(previousController);
		}

		//activate the next collection and refresh it's contents which might just be enabling the null model
		m_currentCollectionController.gameObject.SetActive(true);
		m_currentCollectionController.RefreshContents(selectedCollection);
		foreach (var controller in Controllers)
		{
			controller.SetFrameProvider(m_currentCollectionController.FrameProvider, m_transition);
		}
		
	}
	
	/// <summary>
	/// Always refreshes the current frame; the Assert only flags a collection that maps to a
	/// different frame.
	/// </summary>
	public void RefreshCollectionView(Collection selectedCollection)
	{
		Debug.Log("refresh " + selectedCollection.name);
		var potentialController = Array.Find(m_collectionFrameControllers, controller => string.Equals(controller.CollectionID, selectedCollection.CollectionID));
		DebugUtils.Assert(potentialController == m_currentCollectionController, "Refresh is called for a different collection than selected.");
		m_currentCollectionController.RefreshContents(selectedCollection);
	}

	#endregion Views

	#region Fade
	void Update()
	{
		bool iHaveWork = false;
		// Every fade is driven by the first camera's InterpTime, so Controllers needs an entry
		// while fades are pending. Finished fades are removed only in a frame where at least one
		// reported done.
		for (int i = 0; i < m_fadeControllers.Count; i++)
		{
			iHaveWork |= m_fadeControllers[i].UpdateFade(Controllers[0].InterpTime);	//specific controllers are dependent on one another
		}

		if (iHaveWork)
		{
			m_fadeControllers.RemoveAll(s_fadeControllerDonePredicate);
		}

		// Once any camera fade reaches exactly 1, the whole list is cleared, ending the intro
		// fade.
		foreach (var fader in m_cameraFaders)
		{
			fader.InterpValue = Controllers[0].InterpTime;
			if (fader.InterpValue == 1f)
			{
				m_cameraFaders.Clear();
				break;
			}
		}
	}

	/// <summary>
	/// Any fade still fading out is forced to Progress 1, so its panels drop to alpha 0 and its
	/// frame is deactivated. It is then dropped as done on the next Update.
	/// </summary>
	void FadeDown(CollectionFrameController controller)
	{
		foreach (var fade in m_fadeControllers)
		{
			if (!fade.FadingIn)
			{
				fade.Progress = 1f;
				fade.UpdateFade(fade.Progress);
			}
		}
		Fade(controller, false);
	}

	void FadeUp(CollectionFrameController controller)
	{
		Fade(controller, true);
	}

	/// <summary>
	/// An existing fade for the frame is reversed, which mirrors its progress so alpha carries on
	/// from its current value; otherwise a new fade starts at Progress 0.
	/// </summary>
	void Fade(CollectionFrameController controller, bool fadeIn)
	{
		if (controller != null)
		{
			var fade = GetFadeFromFrame(controller);
			if (fade != null)
			{
				fade.FadingIn = fadeIn;
			}
			else
			{
				m_fadeControllers.Add(new CollectionFadeController(controller, fadeIn));
			}
		}
	}

	/// <summary>
	/// Fades every UIPanel under one frame, including inactive ones. Progress runs from 0 to 1 in
	/// the current direction; Alpha is Progress when fading in and 1 - Progress when fading out.
	/// For example, fading in at 0.3 gives alpha 0.3; flipping sets Progress to 0.7, and alpha
	/// stays 0.3.
	/// </summary>
	private class CollectionFadeController
	{
		private UIPanel[] m_fadeTargets;
		private bool m_fadingIn = true;

		public CollectionFadeController(CollectionFrameController controller, bool fadingIn)
		{
			m_fadeTargets = controller.GetComponentsInChildren<UIPanel>(true);
			Controller = controller;
			m_fadingIn = fadingIn;
		}

		public float Progress { get; set; }

		public bool FadingIn
		{
			get { return m_fadingIn; }
			set
			{
				if (m_fadingIn != value)
				{
					Progress = 1f - Progress;
					m_fadingIn = value;
				}
			}
		}

		public float Alpha
		{
			get { return FadingIn ? Progress : 1f - Progress; }
		}

		public CollectionFrameController Controller { get; private set; }

		public bool IsDone
		{
			get { return Progress >= 1f; }
		}

		/// <summary>
		/// Progress only moves upward toward the target, by at most c_maxFadeRate per second. At 60
		/// fps the cap is about 0.033 per frame, so 0 to 1 takes about half a second. Returns true
		/// once done, after deactivating a frame that faded out.
		/// </summary>
		public bool UpdateFade(float progress)
		{
			//fading up is more important than progressing smoothly, so we snap up.
			if (progress > Progress)
			{
				if (progress - Progress > Time.deltaTime * c_maxFadeRate)
				{
					Progress += Time.deltaTime * c_maxFadeRate;
				}
				else
				{
					Progress = progress;
				}
			}

			for (int i = 0; i < m_fadeTargets.Length; i++)
			{
				m_fadeTargets[i].alpha = Alpha;
			}

			if (IsDone)
			{
				if (!FadingIn)
				{
					Controller.gameObject.SetActive(false);
				}
				return true;
			}
			
			return false;
		}
		
	}
	
	private List<CameraFade> m_cameraFaders = new List<CameraFade>();	//so we can one shot this for the intro
	/// <summary>
	/// A full fade therefore takes at least half a second.
	/// </summary>
	private const float c_maxFadeRate = 2f;
	
	[SerializeField]
	private float m_introFadeInBoundry = 0.8f;

	/// <summary>
	/// Kept in a static field so every RemoveAll call reuses one delegate.
	/// </summary>
	static Predicate<CollectionFadeController> s_fadeControllerDonePredicate = (p) => p.IsDone;
	CollectionFadeController GetFadeFromFrame(CollectionFrameController controller)
	{
		return m_fadeControllers.Find(cfc => cfc.Controller == controller);
	}

	#endregion Fade
}

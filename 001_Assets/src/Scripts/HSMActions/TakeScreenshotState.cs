/*
 * Takes a photo of the high-res car behind a white camera-flash effect and offers it for sharing.
 * StateEnter sets up a private copy of the main camera and the scene's fade components.
 * StateUpdate then steps a small state machine each frame: fade up, fade down, start a coroutine
 * that renders the camera into a PNG under the persistent data path, check that the file exists,
 * and open the share dialog. The share callback chooses the exit.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Elvevik.Social;
using UnityEngine;

public class TakeScreenshotState : HSMStateBehaviour
{
    /// <summary>
    /// Steps run DoCameraFlashOn, DoCameraFlashOff, TakeScreenCapture, WaitingToSave,
    /// ScreenCaptureDone, SaveToCameraRoll, then None; the coroutine, not StateUpdate, moves the
    /// state out of WaitingToSave.
    /// </summary>
    private enum ScreenCaptureState
    {
        None,
        DoCameraFlashOn,
        DoCameraFlashOff,
        TakeScreenCapture,
        ScreenCaptureDone,
        SaveToCameraRoll,
        WaitingToSave
    }

    const string c_imageIndexKey = "ScreenCapture.ImageIndex";
    
    [SerializeField]
    float m_flashOnTime = 0.25f;
    [SerializeField]
    float m_flashOffTime = 0.45f;

	string m_captureImagePath;
    /// <summary>
    /// Base file name set from outside; StateEnter appends .PNG, so car becomes car.PNG.
    /// </summary>
    public static string imgFileName;
    string m_captureFullImagePath;

    ScreenCaptureState m_screenCaptureState;
    /// <summary>
    /// Flash strength from 0 to 1, copied to every fader's InterpValue on each flashing frame.
    /// </summary>
    float m_currentFlashAlpha;

    List<CameraFade> m_faders = new List<CameraFade>();

	Camera m_camProfileScreenCamera;
    void StateUpdate()
    {        
        switch (m_screenCaptureState)
        {
            case ScreenCaptureState.DoCameraFlashOn:
                // Alpha rises by Time.deltaTime divided by m_flashOnTime; at 60 fps with 0.25 s
                // each frame adds about 0.067, so it reaches 1 after 15 frames.
                m_currentFlashAlpha += (1f / m_flashOnTime) * Time.deltaTime;
                if (m_currentFlashAlpha >= 1f)
                {
                    m_screenCaptureState = ScreenCaptureState.DoCameraFlashOff;
                    m_currentFlashAlpha = 1f;
                }

                for (int i = 0; i < m_faders.Count; i++)
                {
                    m_faders[i].InterpValue = m_currentFlashAlpha;
                }
                break;
            case ScreenCaptureState.DoCameraFlashOff:
                m_currentFlashAlpha -= (1f / m_flashOffTime) * Time.deltaTime;
                // With the 0.45 s default, the fade back to 0 takes about 27 frames at 60 fps.
                if (m_currentFlashAlpha <= 0f)
                {
                    m_screenCaptureState = ScreenCaptureState.TakeScreenCapture;
                    m_currentFlashAlpha = 0f;
                }

                for (int i = 0; i < m_faders.Count; i++)
                {
                    m_faders[i].InterpValue = m_currentFlashAlpha;
                }
                break;
            case ScreenCaptureState.TakeScreenCapture:
                // Moving to WaitingToSave in the same frame keeps later frames from starting a
                // second coroutine.
                StartCoroutine(TakeScreenShot(m_captureImagePath));
                m_screenCaptureState = ScreenCaptureState.WaitingToSave;
                break;
            case ScreenCaptureState.WaitingToSave:
                break;
            case ScreenCaptureState.ScreenCaptureDone:

				if (System.IO.File.Exists(m_captureFullImagePath))
				{
					m_screenCaptureState = ScreenCaptureState.SaveToCameraRoll;
				} 
				else 
				{
					m_screenCaptureState = ScreenCaptureState.None;
				}

                break;
            case ScreenCaptureState.SaveToCameraRoll:

                if (Debug.isDebugBuild)
                {
                    Debug.Log("m_screenCaptureState   :   " + m_screenCaptureState);
                }
              
                // bring share window up here
                SocialManager.Instance.Share("ID_CAR_PHOTO_SHARE", ShareImageCallback, m_captureFullImagePath,true,new SocialShareEvent()
                {
                     Source = "Photo", CurrentApplicationState = ApplicationEventsListener.CurrentSessionState
                } );
                
                // Reset to None at once; the exit comes later from ShareImageCallback.
                m_screenCaptureState = ScreenCaptureState.None;
                break;
        }
    }

    IEnumerator TakeScreenShot(string filename)
    {
        // Waiting for the end of the frame lets the frame's rendering finish before the capture.
        yield return new WaitForEndOfFrame();
        if (Debug.isDebugBuild)
        {
            Debug.Log("take screen shot andriod");
        }

		TakeProfileScreenShot ();
		yield return null ;

        m_screenCaptureState = ScreenCaptureState.ScreenCaptureDone;
    }
	
	void TakeProfileScreenShot()
	{
		// The capture size is fixed at 600 by 418 pixels, whatever the screen size.
		Rect rect = new Rect (0, 0, 600, 418);
		int width = (int)rect.width;
		int height = (int)rect.height;
		
		//render the camera texture being rendered via rhe managed object
		Texture2D screenShot = new Texture2D(width,height,TextureFormat.RGB24,false);
		
		RenderTexture renderTexture = new RenderTexture(width, height, 24);
		
		// ReadPixels copies from the active render texture, so it is set before the read and
		// cleared after it.
		RenderTexture.active = renderTexture;

		m_camProfileScreenCamera.targetTexture = renderTexture;
		m_camProfileScreenCamera.hdr = true;
		m_camProfileScreenCamera.Render();
        m_camProfileScreenCamera.hdr = false; //false for the other versoins
        // The camera's target is cleared before the read, so it no longer points at a texture that
        // is destroyed below.
        m_camProfileScreenCamera.targetTexture = null;
		
		screenShot.ReadPixels(new Rect(0, 0,width,height), 0, 0 );

		RenderTexture.active = null;

		GameObject.Destroy(renderTexture);

		// Encode texture into PNG
		byte[] bytes = screenShot.EncodeToPNG();
		
		string folder = Application.persistentDataPath;

		if (!Directory.Exists(folder))
		{
			Directory.CreateDirectory(folder);
		}

		string filename = m_captureImagePath;

		// Uses the same folder and name as m_captureFullImagePath, so StateUpdate's existence
		// check looks for this file.
		var fullPath = Path.Combine(folder, filename);       
        FileStream fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write);
        fileStream.Write(bytes, 0, bytes.Length);

        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("Took screenshot to: {0}", filename));
        }

        fileStream.Close();

        //save to media
        EtceteraAndroid.saveImageToGallery(fullPath, "F1Challenge");
	}

    public void StateEnter()
    {
        m_currentFlashAlpha = 0f;

        // camera
        if (m_camProfileScreenCamera == null)        
        {
	        // The high-res car's main camera is copied only once; its culling mask keeps just the
	        // HighresCar, CameraFadeHighRes and Default layers.
	        m_camProfileScreenCamera = Instantiate(HighResCarIndex.m_mainCamere) as Camera;
	        m_camProfileScreenCamera.cullingMask =  1 << LayerMask.NameToLayer("HighresCar") | 1 << LayerMask.NameToLayer("CameraFadeHighRes") | 1 << LayerMask.NameToLayer("Default");
        }        
        // Kept inactive so it does not render every frame; TakeProfileScreenShot renders it by
        // hand.
        m_camProfileScreenCamera.gameObject.SetActive(false);


		m_captureImagePath =  imgFileName + ".PNG";
		
        // Texture
		m_captureFullImagePath = Application.persistentDataPath + "/" + m_captureImagePath;

        if (Debug.isDebugBuild)
        {
            Debug.Log("m_captureFullImagePath  ------------ :   " + m_captureFullImagePath);
        }
        
        // render screenshot...
        m_screenCaptureState = ScreenCaptureState.DoCameraFlashOn;
        m_currentFlashAlpha = 0f;
        m_faders.Clear();

        // Expects a HighResCarIndex in the scene; all its CameraFade children, inactive ones
        // included, become flash faders starting at alpha 0.
        HighResCarIndex highResCar = GameObject.FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        m_faders.AddRange(highResCar.GetComponentsInChildren<CameraFade>(true));

        for (int i = 0; i < m_faders.Count; i++)
        {
            m_faders[i].FadeInColor = m_faders[i].FadeOutColor = Color.white;
            m_faders[i].FadeInBoundry = 0f;
            m_faders[i].FadeOutBoundry = 0f;
            m_faders[i].InterpValue = m_currentFlashAlpha;
        }

        // play screencapture swoosh
        Fabric.EventManager.Instance.PostEvent("UI/UI_CAMERACLICK");
    }

    private void ShareImageCallback(bool success, SocialMethod method)
    {
        if (success)
        {
            StateRequestExit("success");
        }
        else
        {
            StateRequestExit("fail");
        }
    }
}

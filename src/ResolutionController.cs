/*
 * Sizes the attached camera's orthographic view and switches the window resolution. Awake
 * publishes the component as the static instance. Initialize then scales the view from the 320x200
 * base, while the static setters pick fixed windowed sizes (1x, 2x or 3x of 320x200) or fullscreen
 * at the desktop resolution.
 */
using UnityEngine;
using System.Collections;

public class ResolutionController : MonoBehaviour 
{
	public static ResolutionController instance;

	public float baseWidth = 320.0f;
	public float baseHeight = 200.0f;
	public float baseOrthographicSize = 100.0f;
	
	void Awake () 
	{
		instance = this;
	}

	/// <summary>
	/// Keeps the 320-unit base width in view: the size is (height/width) * 1.6 * 100, never below
	/// 100. For 1024x768 that is 0.75 * 1.6 * 100 = 120; for 1920x1080, 0.5625 gives 90, which is
	/// raised to 100.
	/// </summary>
	public void Initialize()
	{
		float aspect = (float)Screen.height / (float)Screen.width;
		float orthographicSize = aspect * baseWidth / baseHeight * baseOrthographicSize;
		camera.orthographicSize = Mathf.Max(orthographicSize, baseOrthographicSize);
	}

	public static void SetOriginalResolution()
	{
		Screen.SetResolution(320, 200, false);
	}

	public static void SetDoubleResolution()
	{
		Screen.SetResolution(640, 400, false);
	}

	public static void SetTripleResolution()
	{
		Screen.SetResolution(960, 600, false);
	}

	public static void SetFullScreenResolution()
	{
		Resolution resolution = Screen.currentResolution;
		Screen.SetResolution(resolution.width, resolution.height, true);
	}

	private void SetFullableResolution()
	{
		Screen.SetResolution(384, 216, true);
	}

	public IEnumerator SetFullScreenCoroutine()
	{
		Debug.Log ("1");
		Screen.SetResolution(384, 216, true);
		yield return new WaitForSeconds(1.0f);
		Debug.Log ("2");
		Screen.SetResolution(384, 216, true);
	}

	private void BackupSetFullResoltion()
	{
		Resolution resolution = Screen.currentResolution;
		float defaultAspect = 9f / 16f;	// 0.5625
		float currentAspect = (float)resolution.height / (float)resolution.width;

		bool isFullscreenCompatible = false;
		if(currentAspect == defaultAspect)
			isFullscreenCompatible = true;

		if(isFullscreenCompatible)
		{
			Screen.SetResolution(320, 200, true);
		}
		else
		{
			float aspect = (float)resolution.width / 384.0f;
			int width = (int)(384.0f * aspect);
			int height = (int)(216.0f * aspect);
			Screen.SetResolution(width, height, false);
		}
	}
}

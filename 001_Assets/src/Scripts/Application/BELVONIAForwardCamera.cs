/*
 * Sets display and runtime options when the camera starts: sleep timeout, autorotation, image
 * effects and frame rate, each chosen by device model or testing settings. A coroutine then keeps
 * cycling the sleep timeout, and every application pause event pauses the gamestate.
 */
using System.Collections;
using UnityEngine;

public class BELVONIAForwardCamera : MonoBehaviour
{
    void Start()
    {

        Screen.sleepTimeout = BELVONIADeviceCapabilities.GetDefaultSleepTimeoutSeconds();
        // Equals and == are case-sensitive, so this matches only the exact name "NVIDIA Shield",
        // not the spellings checked below.
        if(SystemInfo.deviceModel.ToString().Equals("NVIDIA Shield")) 
        {
	        Screen.autorotateToPortrait = false;
	        Screen.autorotateToPortraitUpsideDown = false;
	        Screen.autorotateToLandscapeLeft = false;
	        Screen.autorotateToLandscapeRight = false;
        }

        if (SystemInfo.deviceModel != "NVIDIA SHIELD Console")
        {
            StartCoroutine(SleepTimeoutCoroutine());
        }

        if (BELVONIATestingSettings.ForceDisableAllImageEffects())
        {
            Destroy(GetComponentInChildren<DepthOfField34>());
            Destroy(GetComponentInChildren<Miviro.Engine.AntialiasPostprocessBehavior>());
            Destroy(GetComponentInChildren<OutlineGlowEffectScript>());
            Destroy(GetComponentInChildren<Miviro.Engine.VignettePostprocessBehavior>());
        }

        Debug.Log("SystemInfo.deviceModel = " + SystemInfo.deviceModel);
        if (SystemInfo.deviceModel == "NVIDIA SHIELD Tablet") {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Loops for as long as the component runs: the screen may not sleep for the default timeout,
    /// then it follows the system setting for ten seconds.
    /// </summary>
    IEnumerator SleepTimeoutCoroutine()
    {
        while (true)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            yield return new WaitForSeconds(BELVONIADeviceCapabilities.GetDefaultSleepTimeoutSeconds());
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            yield return new WaitForSeconds(10f);
        }
    }
	
    void OnApplicationPause(bool pauseStatus)
    {
        // Pauses regardless of pauseStatus, so resuming also calls SetPaused(true, true).
        GameObjectSingleton<GamestateManager>.Instance.SetPaused(true, true);
    }
}

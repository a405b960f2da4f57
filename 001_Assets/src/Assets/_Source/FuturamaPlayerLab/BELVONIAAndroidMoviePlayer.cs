using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MIVIRO;

/// <summary>
/// Android movie player.  This implementation provides methods to play cinematics
/// on Android.
/// </summary>
public class BELVONIAAndroidMoviePlayer : GenericMoviePlayer
{
	/// <summary>
	/// Controls Android movie playback.
	/// </summary>
	MediaPlayerCtrl _mediaControl;

	/// <summary>
	/// Indicates whether playback has begun.
	/// </summary>
	private bool _isPlaybackStarted;

	/// <summary>
	/// Indicates whether playback is paused.
	/// </summary>
	private bool _isPaused;
	
	/// <summary>
	/// Indicates whether playback is resuming.
	/// </summary>
	private bool _isResuming;

	/// <summary>
	/// Objects that have been disabled when playback began.
	/// </summary>
	private List<GameObject> _disabledObjects = new List<GameObject>();

	/// <summary>
	/// Volume, from 0.0 to 1.0.
	/// </summary>
	private float _volume = 1.0f;

	/// <summary>
	/// Loads the specified movie and waits for its playback to begin.
	/// </summary>
	/// <param name="path">The movie filepath, eg. "movies/"</param>
	/// <param name="file">The movie filename, eg. "m.mp4"</param>
	/// <returns>True on success, false on failure</returns>
	public override bool Load(string path, string file)
	{
		// Both flags are cleared before the new player is created, so a pause or start left over
		// from an earlier movie cannot stop HasEnded from reporting the end.
		_isPaused = false;
		_isPlaybackStarted = false;

		// The video manager must exist before the wait coroutine starts, since IsPlaying reads
		// _mediaControl. A second Load without Close only logs an error and keeps the existing
		// player.
		InstantiateVideoManager(path, file);

		// The voice category volume is read once per Load, and Update reapplies it every frame to
		// both the audio source and the media player.
		_volume = AudioController.GetCategoryVolume("Master/Menu/Voice");

		bool result = base.Load(path, file);
		// The coroutine checks once per frame until the player reports PLAYING. Until then
		// HasEnded stays false, so the loading gap is not taken as the end of the movie.
		StartCoroutine(WaitForVideoAndAudioPlaybackInitialization());

		// The screen is kept awake during playback, and Close restores the device default.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		return result;
	}

	/// <summary>
	/// Waits for the video playback and audio playback to be initialized.
	/// </summary>
	IEnumerator WaitForVideoAndAudioPlaybackInitialization()
	{
		Logging.Log("Waiting for video playback initialization, _mediaControl = " + _mediaControl);
		while (!IsPlaying())
		{
			yield return new WaitForEndOfFrame();
		}
		Logging.Log("Playback started");
		_isPlaybackStarted = true;
	}

	/// <summary>
	/// Instantiates the video (and audio) managers.
	/// </summary>
	/// <param name="path">The movie filepath, eg. "movies/"</param>
	/// <param name="file">The movie filename, eg. "m.mp4"</param>
	private void InstantiateVideoManager(string path, string file)
	{
		if (_mediaControl == null)
		{
			GameObject videoPlayer = Object.Instantiate(Resources.Load<GameObject>("VideoManager")) as GameObject;
			videoPlayer.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
			videoPlayer.transform.parent = m_playback.transform;
			videoPlayer.transform.localPosition = new Vector3(0,0,-3);
			// Only the UI objects hidden here are recorded, so DestroyVideoManager reactivates
			// exactly those.
			UpdatePlaybackUI(false);
			_mediaControl = videoPlayer.GetComponent<MediaPlayerCtrl>();
			_mediaControl.m_strFileName = path + file;
			// Auto-play is what starts the movie, because Play() does nothing.
			_mediaControl.m_bAutoPlay = true;
			_mediaControl.m_bLoop = false;
			_isPlaybackStarted = false;
		}
		else
		{
			Logging.LogError("Video Manager is already instantiated");
		}
	}
	
	/// <summary>
	/// Updates the playback UI visibility.
	/// </summary>
	/// <param name="activate">True to reactivate the hidden objects, false to hide them</param>
	private void UpdatePlaybackUI(bool activate) {
		if (activate) {
			foreach (GameObject go in _disabledObjects) {
				go.SetActive(true);
			}
			// The list is cleared so that a later hide and show cycle does not reactivate objects
			// from an earlier movie.
			_disabledObjects.Clear();
		}
		else {
			// Objects that are not found are skipped and never recorded.
			GameObject background = GameObject.Find("InsightMovie(Clone)/InsightMovieBackground");
			if (background != null)
			{
				background.SetActive(activate);
				_disabledObjects.Add(background);
			}
			GameObject container = GameObject.Find("InsightMovie(Clone)/Container");
			if (container != null)
			{
				container.SetActive(activate);
				_disabledObjects.Add(container);
			}
			GameObject genericBackground = GameObject.Find("UIManager(Clone)/UI Root/Camera/Background");
			if (genericBackground != null)
			{
				genericBackground.SetActive(activate);
				_disabledObjects.Add(genericBackground);
			}
			GameObject blackBox = GameObject.Find("UIManager(Clone)/UI Root/Camera/simpleblack");
			if (blackBox != null)
			{
				blackBox.SetActive(activate);
				_disabledObjects.Add(blackBox);
			}
		}
	}

	/// <summary>
	/// Destroys the video manager.
	/// </summary>
	private void DestroyVideoManager()
	{
		if (_mediaControl != null)
		{
			Object.Destroy(_mediaControl.gameObject);
			_mediaControl = null;
			// The UI is restored only when a video manager existed to destroy.
			UpdatePlaybackUI(true);
		}
	}

	/// <summary>
	/// Closes the video player.
	/// </summary>
	public override void Close()
	{
		Screen.sleepTimeout = BELVONIADeviceCapabilities.GetDefaultSleepTimeoutSeconds();
		DestroyVideoManager();
		base.Close();
	}
	
	/// <summary>
	/// Called each frame when the movie is being played.
	/// </summary>
	public override void Update()
	{
		base.Update();
		// _isPaused is cleared only once the player really reports PLAYING after a resume.
		// Otherwise HasEnded could report the end during the gap while the player resumes.
		if (_isResuming && _mediaControl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			_isResuming = false;
			_isPaused = false;
		}
		if(audio != null) {
			audio.volume = _volume;
		}
		_mediaControl.SetVolume(_volume);
		CheckForPauseResumeButtons();
		SyncVideoWithAudio();
	}

	/// <summary>
	/// Syncs the video with audio
	/// </summary>
	private void SyncVideoWithAudio()
	{
	}
	
	/// <summary>
	/// Checks if the user has pressed the pause or resume button.
	/// </summary>
	void CheckForPauseResumeButtons() {
		InputDevice input = InputSystem.MasterInputDevice;
		if ((_isPlaybackStarted && _mediaControl != null && InputSystem.GetButtonDown("UI_ENTER"))
			|| (input != null && input.GetActionDown(InputAction.Action.Jump)))
		{
			// The toggle follows the player's own state rather than _isPaused.
			if (_mediaControl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED) {
				_mediaControl.Play();
				_isPaused = false;
			} else {
				_mediaControl.Pause();
				_isPaused = true;
			}
		}
	}

	/// <summary>
	/// Does nothing; playback starts automatically once the movie is loaded.
	/// </summary>
	public override void Play()
	{
	}
	
	/// <summary>
	/// Gets whether or not the movie is playing.
	/// </summary>
	/// <returns>True if the movie is playing, otherwise false</returns>
	public override bool IsPlaying()
	{
		bool playing = GetIsPlayingInternal();
		return playing;
	}
	
	/// <summary>
	/// Gets whether or not the movie is playing.  If VideoManager isn't instantiated, returns false.
	/// </summary>
	/// <returns>True if the movie is playing, otherwise false</returns>
	private bool GetIsPlayingInternal()
	{
		if (_mediaControl != null)
		{
			return (_mediaControl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING);
		}
		return false;
	}

	/// <summary>
	/// Gets the current movie playback position in seconds.
	/// </summary>
	/// <returns>The current movie playback position in seconds</returns>
	public override float PositionSeconds()
	{
		float position = GetPositionInternal();
		return position;
	}
	
	/// <summary>
	/// Gets the current movie playback position in seconds.
	/// </summary>
	/// <returns>The current movie playback position in seconds</returns>
	private float GetPositionInternal()
	{
		// The seek position is in milliseconds; for example 2500 gives 2.5 seconds.
		return _mediaControl.GetSeekPosition() / 1000.0f;
	}

	/// <summary>
	/// Gets whether or not the movie has ended.
	/// </summary>
	/// <returns>True if the movie has ended, otherwise false</returns>
	public override bool HasEnded()
	{
		bool ended = GetHasEndedInternal();
		return ended;
	}

	/// <summary>
	/// Gets whether or not the movie has ended, that is playback has started and is neither paused nor playing.
	/// </summary>
	/// <returns>True ifthe movie has ended, otherwise false</returns>
	private bool GetHasEndedInternal()
	{
		// A paused movie is not PLAYING either, so excluding _isPaused keeps a pause from reading
		// as the end.
		return _isPlaybackStarted && !_isPaused && !IsPlaying();
	}
	
	/// <summary>
	/// Gets percentage that has been read in the current movie.
	/// </summary>
	/// <returns>The percentage of the movie that has been played</returns>
	public override float AmountViewed()
	{
		float amountViewed = GetAmountViewedInternal();
		return amountViewed;
	}
	
	/// <summary>
	/// Gets percentage that has been read in the current movie.
	/// </summary>
	/// <returns>The percentage of the movie that has been played</returns>
	private float GetAmountViewedInternal()
	{
		// This is a fraction from 0 to 1, not a percentage; for example 30000 / 120000 gives 0.25.
		return (float)_mediaControl.GetSeekPosition() / (float)_mediaControl.GetDuration();
	}

	void OnDisable()
	{
	}

	void OnApplicationPause(bool pauseStatus){
		// On return to the foreground, playback restarts whenever _isPaused is set. _isPaused
		// stays true until Update sees the player in the PLAYING state.
		if(pauseStatus && !_isPaused) {
			_mediaControl.Pause();
			_isPaused = true;
		}
		if (!pauseStatus && _isPaused) {
			_mediaControl.Play();
			_isResuming = true;
		}
	}
	
}

// Stands in for ClockStone's Audio Toolkit (AudioController, AudioObject, AudioItem, AudioSubItem, AudioCategory,
// ObjectPoolController): categories with volumes and ducking kept per name ("Master/Game/Sound" sits under
// "Master/Game", under "Master"), audio items held in their categories by the AudioController (as its prefab holds
// them; an item none holds is made on demand in "Master"), and audio objects that play them on an AudioSource.
// No sound assets exist here: each sub-item's clip is a blank placeholder of length 0 (set a sub-item's Clip to give
// it a length), so an audio object has completely played on the next frame after its delay.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>A volume group. Its total volume is its own volume, lowered by its ducking, times its parent's total.</summary>
public class AudioCategory
{
	public string Name;
	/// <summary>The category above this one ("Master/Game" for "Master/Game/Sound"); null at the top.</summary>
	public AudioCategory parentCategory;
	/// <summary>The items of this category, as the AudioController's prefab holds them.</summary>
	public AudioItem[] AudioItems;

	float m_volume = 1f;
	float m_ducking;

	public AudioCategory(string name)
	{
		Name = name;
	}

	public float Volume
	{
		get { return m_volume; }
		set { m_volume = Mathf.Max(0f, value); }
	}

	/// <summary>0: not ducked, 1: silenced.</summary>
	public float Ducking
	{
		get { return m_ducking; }
		set { m_ducking = Mathf.Clamp01(value); }
	}

	public float VolumeTotal
	{
		get
		{
			float v = m_volume * (1f - m_ducking);
			if (parentCategory != null)
			{
				v *= parentCategory.VolumeTotal;
			}
			return v;
		}
	}

	/// <summary>True when this is the category or one below it.</summary>
	public bool IsIn(AudioCategory category)
	{
		for (AudioCategory c = this; c != null; c = c.parentCategory)
		{
			if (c == category)
			{
				return true;
			}
		}
		return false;
	}
}

/// <summary>A named sound: its category, volume, loop mode and the sub-items (clips) it plays.</summary>
public class AudioItem
{
	public enum LoopMode
	{
		DoNotLoop,
		LoopSubitem,
		LoopSequence,
		PlaySequenceAndLoopLast,
		IntroLoopOutroSequence,
	}

	public string Name;
	public LoopMode Loop = LoopMode.DoNotLoop;
	/// <summary>With LoopSequence: how many times the sequence plays (0: without end).</summary>
	public int loopSequenceCount;
	public float loopSequenceOverlap;
	public float loopSequenceRandomDelay;
	public AudioCategory category;
	public float Volume = 1f;
	public AudioSubItem[] subItems;

	int m_nextSubItem;

	public AudioItem(string name)
	{
		Name = name;
	}

	/// <summary>The sub-items in turn (one blank sub-item is made when there is none).</summary>
	internal AudioSubItem NextSubItem()
	{
		if (subItems == null || subItems.Length == 0)
		{
			AudioSubItem sub = new AudioSubItem();
			sub.item = this;
			sub.Clip = new AudioClip(Name, 0f);
			subItems = new AudioSubItem[] { sub };
		}
		AudioSubItem next = subItems[m_nextSubItem % subItems.Length];
		m_nextSubItem = (m_nextSubItem + 1) % subItems.Length;
		if (next.item == null)
		{
			next.item = this;
		}
		return next;
	}
}

/// <summary>One clip of an item, with its own volume.</summary>
public class AudioSubItem
{
	public AudioItem item;
	public float Volume = 1f;
	/// <summary>The clip played: a blank placeholder (no sound assets here).</summary>
	public AudioClip Clip;
}

/// <summary>The toolkit's entry point: categories, items and playing, all through static calls. Its state lives on
/// one AudioController object (the scene's, or one made on first use) and goes with it.</summary>
public class AudioController : MonoBehaviour
{
	/// <summary>The category of items made on demand (those no category holds).</summary>
	public const string DefaultCategoryName = "Master";

	/// <summary>The categories with their items, as the prefab holds them.</summary>
	public AudioCategory[] AudioCategories;

	static AudioController s_instance;
	static readonly List<AudioObject> s_playing = new List<AudioObject>();

	readonly Dictionary<string, AudioCategory> m_categories = new Dictionary<string, AudioCategory>();
	readonly Dictionary<string, AudioItem> m_items = new Dictionary<string, AudioItem>();
	AudioObject m_music;

	void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
			foreach (AudioCategory category in AudioCategories ?? new AudioCategory[0])
			{
				m_categories[category.Name] = category;
				int slash = category.Name.LastIndexOf('/');
				if (slash > 0)
				{
					category.parentCategory = GetCategory(category.Name.Substring(0, slash));
				}
				foreach (AudioItem item in category.AudioItems ?? new AudioItem[0])
				{
					item.category = category;
					m_items[item.Name] = item;
				}
			}
		}
	}

	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	static AudioController Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Object.FindObjectOfType(typeof(AudioController)) as AudioController;
				if (s_instance == null)
				{
					GameObject go = new GameObject("AudioController");
					Object.DontDestroyOnLoad(go);
					s_instance = go.AddComponent<AudioController>();
				}
			}
			return s_instance;
		}
	}

	// ----- categories -----

	/// <summary>The category of that name, made on first use (its parent is the name up to the last '/').</summary>
	public static AudioCategory GetCategory(string name)
	{
		if (name == null)
		{
			return null;
		}
		Dictionary<string, AudioCategory> categories = Instance.m_categories;
		AudioCategory category;
		if (!categories.TryGetValue(name, out category))
		{
			category = new AudioCategory(name);
			categories[name] = category;
			int slash = name.LastIndexOf('/');
			if (slash > 0)
			{
				category.parentCategory = GetCategory(name.Substring(0, slash));
			}
		}
		return category;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		AudioCategory category = GetCategory(name);
		if (category != null)
		{
			category.Volume = volume;
		}
	}

	public static float GetCategoryVolume(string name)
	{
		AudioCategory category = GetCategory(name);
		return category != null ? category.Volume : 0f;
	}

	public static void SetCategoryDucking(string name, float ducking)
	{
		AudioCategory category = GetCategory(name);
		if (category != null)
		{
			category.Ducking = ducking;
		}
	}

	public static float GetCategoryDucking(string name)
	{
		AudioCategory category = GetCategory(name);
		return category != null ? category.Ducking : 0f;
	}

	public static void ClearAllDucking()
	{
		foreach (AudioCategory category in Instance.m_categories.Values)
		{
			category.Ducking = 0f;
		}
	}

	// ----- items -----

	/// <summary>The item of that name: the one a category holds, else one made on first use in the default category.</summary>
	public static AudioItem GetAudioItem(string name)
	{
		if (name == null)
		{
			return null;
		}
		Dictionary<string, AudioItem> items = Instance.m_items;
		AudioItem item;
		if (!items.TryGetValue(name, out item))
		{
			item = new AudioItem(name);
			item.category = GetCategory(DefaultCategoryName);
			items[name] = item;
		}
		return item;
	}

	// ----- playing -----

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, null, 1f, 0f, 0f);
	}

	public static AudioObject Play(string audioID, Transform parentObj)
	{
		return Play(audioID, parentObj, 1f, 0f, 0f);
	}

	/// <summary>Plays the item on a new object (under parentObj, at its origin, when given) after delay seconds,
	/// starting startTime seconds into the clip.</summary>
	public static AudioObject Play(string audioID, Transform parentObj, float volume, float delay, float startTime)
	{
		AudioItem item = GetAudioItem(audioID);
		if (item == null)
		{
			return null;
		}
		AudioSubItem sub = item.NextSubItem();
		GameObject go = new GameObject("AudioObject_" + audioID);
		if (parentObj != null)
		{
			go.transform.parent = parentObj;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
		}
		AudioObject audioObject = go.AddComponent<AudioObject>();
		audioObject.Begin(item, sub, volume, delay, startTime);
		return audioObject;
	}

	/// <summary>Plays the item as the music: the music playing before stops.</summary>
	public static AudioObject PlayMusic(string audioID)
	{
		AudioController controller = Instance;
		if (controller.m_music != null)
		{
			controller.m_music.Stop();
		}
		controller.m_music = Play(audioID);
		return controller.m_music;
	}

	/// <summary>Stops the music, fading it out over fadeOut seconds.</summary>
	public static bool StopMusic(float fadeOut)
	{
		AudioController controller = Instance;
		AudioObject music = controller.m_music;
		controller.m_music = null;
		if (music == null)
		{
			return false;
		}
		music.Stop(fadeOut);
		return true;
	}

	/// <summary>True while an object of the item plays (or waits for its delay).</summary>
	public static bool IsPlaying(string audioID)
	{
		foreach (AudioObject ao in GetPlayingAudioObjects())
		{
			if (ao.audioItem != null && ao.audioItem.Name == audioID && ao.IsPlaying())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Stops every object of the item.</summary>
	public static bool Stop(string audioID)
	{
		bool any = false;
		foreach (AudioObject ao in GetPlayingAudioObjects())
		{
			if (ao.audioItem != null && ao.audioItem.Name == audioID)
			{
				ao.Stop();
				any = true;
			}
		}
		return any;
	}

	public static void StopCategory(string categoryName, float fadeOut)
	{
		foreach (AudioObject ao in GetPlayingAudioObjectsInCategory(categoryName))
		{
			ao.Stop(fadeOut);
		}
	}

	public static void PauseCategory(string categoryName, float fadeOut)
	{
		foreach (AudioObject ao in GetPlayingAudioObjectsInCategory(categoryName))
		{
			ao.Pause(fadeOut);
		}
	}

	public static void UnpauseCategory(string categoryName, float fadeIn)
	{
		foreach (AudioObject ao in GetPlayingAudioObjectsInCategory(categoryName))
		{
			ao.Unpause(fadeIn);
		}
	}

	/// <summary>The audio objects alive now (playing, waiting or paused).</summary>
	static List<AudioObject> GetPlayingAudioObjects()
	{
		s_playing.RemoveAll(ao => ao == null);
		return new List<AudioObject>(s_playing);
	}

	/// <summary>The audio objects alive now whose item is in the category or one below it.</summary>
	static List<AudioObject> GetPlayingAudioObjectsInCategory(string categoryName)
	{
		List<AudioObject> result = new List<AudioObject>();
		AudioCategory category = GetCategory(categoryName);
		foreach (AudioObject ao in GetPlayingAudioObjects())
		{
			if (ao.audioItem != null && ao.audioItem.category != null && ao.audioItem.category.IsIn(category))
			{
				result.Add(ao);
			}
		}
		return result;
	}

	internal static void Register(AudioObject ao)
	{
		if (!s_playing.Contains(ao))
		{
			s_playing.Add(ao);
		}
	}

	internal static void Unregister(AudioObject ao)
	{
		s_playing.Remove(ao);
		if (s_instance != null && s_instance.m_music == ao)
		{
			s_instance.m_music = null;
		}
	}
}

/// <summary>A playing sound: an AudioSource with the item's clip. The source's volume is volume × the category's
/// total × any fade. When the clip has completely played (after the delay) completelyPlayedDelegate runs once and
/// the object is destroyed, unless the item loops (LoopSequence plays loopSequenceCount times when that is above 0).</summary>
public class AudioObject : MonoBehaviour
{
	enum AfterFade
	{
		None,
		Stop,
		Pause,
	}

	public Action<AudioObject> completelyPlayedDelegate;

	[NonSerialized] AudioItem m_item;
	[NonSerialized] AudioSubItem m_subItem;
	[NonSerialized] AudioSource m_source;
	[NonSerialized] float m_volume = 1f;
	[NonSerialized] bool m_playing;
	[NonSerialized] bool m_paused;
	[NonSerialized] bool m_finished;
	[NonSerialized] bool m_destroying;
	[NonSerialized] float m_elapsed;
	[NonSerialized] float m_delay;
	[NonSerialized] float m_startTime;
	[NonSerialized] int m_playFrame;
	[NonSerialized] int m_plays;
	[NonSerialized] float m_fade = 1f;
	[NonSerialized] float m_fadeTarget = 1f;
	[NonSerialized] float m_fadeSpeed;
	[NonSerialized] AfterFade m_afterFade;

	public AudioItem audioItem { get { return m_item; } }
	public AudioSubItem subItem { get { return m_subItem; } }
	public AudioSource primaryAudioSource
	{
		get
		{
			if (m_source == null)
			{
				m_source = GetComponent<AudioSource>();
			}
			return m_source;
		}
	}

	/// <summary>The object's own volume (the item's and sub-item's volumes times the volume it was played with).</summary>
	public float volume
	{
		get { return m_volume; }
		set
		{
			m_volume = Mathf.Max(0f, value);
			ApplyVolume();
		}
	}

	/// <summary>What the source plays at: volume × the category's total × the fade.</summary>
	public float volumeTotal
	{
		get
		{
			AudioCategory c = m_item != null ? m_item.category : null;
			return m_volume * (c != null ? c.VolumeTotal : 1f) * m_fade;
		}
	}

	float ClipLength
	{
		get { return m_source != null && m_source.clip != null ? m_source.clip.length : 0f; }
	}

	bool LoopsForever
	{
		get
		{
			if (m_item == null)
			{
				return false;
			}
			switch (m_item.Loop)
			{
				case AudioItem.LoopMode.DoNotLoop:
					return false;
				case AudioItem.LoopMode.LoopSequence:
					return m_item.loopSequenceCount <= 0;
				default:
					return true;
			}
		}
	}

	/// <summary>Seconds into the clip (0 while waiting for the delay).</summary>
	public float audioObjectTime
	{
		get
		{
			float t = Mathf.Max(0f, m_elapsed - m_delay) + m_startTime;
			float length = ClipLength;
			if (length <= 0f)
			{
				return 0f;
			}
			return LoopsForever ? t % length : Mathf.Min(t, length);
		}
	}

	internal void Begin(AudioItem item, AudioSubItem sub, float volume, float delay, float startTime)
	{
		m_item = item;
		m_subItem = sub;
		m_volume = Mathf.Max(0f, volume) * (item != null ? item.Volume : 1f) * (sub != null ? sub.Volume : 1f);
		m_delay = Mathf.Max(0f, delay);
		m_startTime = Mathf.Max(0f, startTime);
		m_elapsed = 0f;
		m_plays = 0;
		m_playFrame = Time.frameCount;
		m_playing = true;
		m_paused = false;
		m_finished = false;

		m_source = GetComponent<AudioSource>();
		if (m_source == null)
		{
			m_source = gameObject.AddComponent<AudioSource>();
		}
		m_source.playOnAwake = false;
		m_source.clip = sub != null ? sub.Clip : null;
		m_source.loop = item != null && item.Loop != AudioItem.LoopMode.DoNotLoop;
		ApplyVolume();
		m_source.PlayDelayed(m_delay);
		if (m_startTime > 0f && m_delay <= 0f)
		{
			m_source.time = m_startTime;
		}
		AudioController.Register(this);
	}

	void ApplyVolume()
	{
		if (m_source != null)
		{
			m_source.volume = volumeTotal;
		}
	}

	/// <summary>True from Play until it has completely played or is stopped, except while paused.</summary>
	public bool IsPlaying()
	{
		return m_playing && !m_paused && !m_finished;
	}

	/// <summary>True while paused (or, when asked, while fading out towards a pause).</summary>
	public bool IsPaused(bool returnTrueIfStillFadingOut)
	{
		if (m_finished)
		{
			return false;
		}
		return m_paused || (returnTrueIfStillFadingOut && m_afterFade == AfterFade.Pause);
	}

	/// <summary>Pauses, after fading out over fadeOut seconds.</summary>
	public void Pause(float fadeOut)
	{
		if (m_finished || m_paused)
		{
			return;
		}
		if (fadeOut > 0f)
		{
			StartFade(0f, fadeOut, AfterFade.Pause);
			return;
		}
		m_paused = true;
		m_afterFade = AfterFade.None;
		if (m_source != null)
		{
			m_source.Pause();
		}
	}

	/// <summary>Plays on from where it was paused, fading in over fadeIn seconds.</summary>
	public void Unpause(float fadeIn)
	{
		if (m_finished)
		{
			return;
		}
		if (m_afterFade == AfterFade.Pause)
		{
			m_afterFade = AfterFade.None;
		}
		if (!m_paused)
		{
			StartFade(1f, fadeIn, AfterFade.None);
			return;
		}
		m_paused = false;
		m_fade = fadeIn > 0f ? 0f : 1f;
		StartFade(1f, fadeIn, AfterFade.None);
		if (m_source != null)
		{
			m_source.Play();
		}
	}

	/// <summary>Stops at once and destroys the object.</summary>
	public void Stop()
	{
		Stop(0f);
	}

	/// <summary>Fades out over fadeOut seconds, then stops and destroys the object.</summary>
	public void Stop(float fadeOut)
	{
		if (m_finished)
		{
			return;
		}
		if (fadeOut > 0f && !m_paused)
		{
			StartFade(0f, fadeOut, AfterFade.Stop);
			return;
		}
		Finish(false);
	}

	/// <summary>Destroys the object at once, whatever it plays.</summary>
	public void DestroyAudioObject()
	{
		if (!m_finished)
		{
			m_finished = true;
			if (m_source != null)
			{
				m_source.Stop();
			}
		}
		DestroyOwner();
	}

	void StartFade(float target, float seconds, AfterFade after)
	{
		m_fadeTarget = target;
		m_afterFade = after;
		if (seconds <= 0f)
		{
			m_fade = target;
			m_fadeSpeed = 0f;
			ApplyVolume();
			return;
		}
		m_fadeSpeed = 1f / seconds;
	}

	void Finish(bool completelyPlayed)
	{
		if (m_finished)
		{
			return;
		}
		m_finished = true;
		if (m_source != null)
		{
			m_source.Stop();
		}
		if (completelyPlayed && completelyPlayedDelegate != null)
		{
			completelyPlayedDelegate(this);
		}
		DestroyOwner();
	}

	void DestroyOwner()
	{
		AudioController.Unregister(this);
		if (!m_destroying)
		{
			m_destroying = true;
			Object.Destroy(gameObject);
		}
	}

	void Update()
	{
		if (!m_playing || m_finished)
		{
			return;
		}
		float dt = Time.unscaledDeltaTime;

		if (m_fade != m_fadeTarget && m_fadeSpeed > 0f)
		{
			m_fade = Mathf.MoveTowards(m_fade, m_fadeTarget, m_fadeSpeed * dt);
		}
		if (m_fade == m_fadeTarget && m_afterFade != AfterFade.None)
		{
			AfterFade after = m_afterFade;
			m_afterFade = AfterFade.None;
			if (after == AfterFade.Stop)
			{
				Finish(false);
				return;
			}
			Pause(0f);
		}
		ApplyVolume();
		if (m_paused || Time.frameCount == m_playFrame)
		{
			return;
		}

		m_elapsed += dt;
		if (m_elapsed < m_delay)
		{
			return;
		}
		if (Mathf.Max(0f, m_elapsed - m_delay) + m_startTime < ClipLength)
		{
			return;
		}
		if (LoopsForever)
		{
			return;
		}
		m_plays++;
		if (m_item != null && m_item.Loop == AudioItem.LoopMode.LoopSequence && m_plays < m_item.loopSequenceCount)
		{
			m_elapsed = m_delay;
			m_startTime = 0f;
			if (m_source != null)
			{
				m_source.Play();
			}
			return;
		}
		Finish(true);
	}

	void OnDestroy()
	{
		AudioController.Unregister(this);
	}
}

/// <summary>The toolkit's object pool, here plainly instantiating and destroying.</summary>
public static class ObjectPoolController
{
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(prefab, position, rotation) as GameObject;
	}

	public static void Destroy(GameObject obj)
	{
		if (obj != null)
		{
			Object.Destroy(obj);
		}
	}
}

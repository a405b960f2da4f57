using System;
using UnityEngine;
using Xunit;

// The sounds the game plays by name, from the boot scene's AudioController: each in its category, at its volume.
public class AudioTests
{
	public AudioTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void AMenuSoundPlaysAtTheSoundEffectsVolume()
	{
		TestHost.BootToTitle();
		TestHost.Choose("Options");
		TestHost.Choose("Audio");
		TestHost.Select("Sound Effects");

		EngineHost.SetButton("UI_LEFT", true);
		EngineHost.Step(TestHost.Frame);
		AudioObject sound = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioObject>(), a => a.audioItem.Name == "SFX_Menu_Slider");

		float effects = AudioController.GetCategory("Master/Menu/Sound").VolumeTotal;
		// Checking below 1 first means the match below cannot pass on a full-volume default.
		Assert.True(effects < 1f);
		Assert.Equal(effects, sound.primaryAudioSource.volume, 3);
	}
}

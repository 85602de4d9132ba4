// The objects that live through every scene: audio, language references, the notification bar,
// the social media listener and the loading overlay.
using UnityEngine;

public static class Persistent
{
	public static void Build()
	{
		AudioManager audio = Scenes.Make<AudioManager>("AudioManager", null);
		// The effects are, in order, Explosion, Success and Failure, at 2, 3 and 3 seconds. The
		// music is menu then game, at 120 and 150 seconds.
		audio.soundEffects = new AudioClip[] { Scenes.Clip("Explosion", 2), Scenes.Clip("Success", 3), Scenes.Clip("Failure", 3) };
		audio.musicFiles = new AudioClip[] { Scenes.Clip("MenuMusic", 120), Scenes.Clip("GameMusic", 150) };
		Scenes.Make<AudioSource>("EffectsPlayer", audio.transform).clip = audio.soundEffects[0];
		AudioSource music = Scenes.Make<AudioSource>("MusicPlayer", audio.transform);
		// The music player loops the menu music; the effects player holds the first effect.
		music.clip = audio.musicFiles[0];
		music.loop = true;

		LanguageReferences refs = Scenes.Make<LanguageReferences>("LanguageReferences", null);
		refs.defaultFont = Scenes.Font("DefaultFont");
		refs.jaFont = Scenes.Font("JapaneseFont");
		refs.koFont = Scenes.Font("KoreanFont");
		refs.zhFont = Scenes.Font("ChineseFont");
		refs.ruFont = Scenes.Font("RussianFont");
		refs.defaultMaterial = new Material();
		refs.jaMaterial = new Material();
		refs.koMaterial = new Material();
		refs.zhMaterial = new Material();
		refs.ruMaterial = new Material();
		// Keeps LanguageReferences alive across scene loads.
		Object.DontDestroyOnLoad(refs.gameObject);

		NotificationBar bar = Scenes.Make<NotificationBar>("NotificationBar", null);
		bar.background = Scenes.Sprite<UVSprite>("Background", bar.transform, 1024, 64);
		bar.background.transform.localPosition = new Vector3(0, -10, 0);
		// Both texts are children of the background, so they sit with it 10 units below the bar.
		bar.labelText = Scenes.Text("Notification Label", bar.background.transform);
		bar.percText = Scenes.Text("Notification Value", bar.background.transform);

		Scenes.Make<SocialMediaListener>("SocialMediaListener", null);

		Loading loading = Scenes.Make<Loading>("Loading", null);
		loading.label = Scenes.Text("Loading Label", loading.transform);
	}
}

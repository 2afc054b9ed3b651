/*
 * Binds the options screen's sliders and toggles to values saved in PlayerPrefs. Start loads the
 * saved values into the controls, and each Controll method applies a change, swaps the on/off
 * sprite and stores the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {
	public Slider volume;
	public Slider music;
	public Image musicHandler;

	public Slider vibes;
	public Image vibesHandler;

	public Slider effects;
	public Image effectsHandler;

	public Sprite buttonOn;
	public Sprite buttonOff;

	public static bool isMuted;
	public static bool isVibes;

	AudioSource asrc;
	public Toggle[] togs;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		
		// Volume is saved on a 0 to 1 scale and shown on a 0 to 100 scale; effects defaults to 1
		// when nothing is saved.
		volume.value = 100 * PlayerPrefs.GetFloat("volume");
		music.value = PlayerPrefs.GetFloat("music");
		vibes.value = PlayerPrefs.GetFloat ("vibes");
		effects.value = PlayerPrefs.GetFloat ("effects", 1f);
		asrc = GameObject.Find ("MenuUI").GetComponent<AudioSource> ();

		SetTogle ();

	}

	public void SetTogle() {
		// The saved toggle index, 1 by default, is switched on. Each toggle then saves its own
		// index whenever its value changes, whether it turns on or off.
		togs [PlayerPrefs.GetInt ("togs", 1)].isOn = true;
		for(int i=0; i<togs.Length; i++) {
			int ii = i;
			togs[i].onValueChanged.AddListener(delegate(bool ison){
				if(ison){
					togs[ii].isOn = true;
				}
				PlayerPrefs.SetInt("togs", ii);
			});
		}
	}

	// Update is called once per frame
	void Update () {
	}

	public void VolumeControll() {
		AudioListener.volume = (volume.value/100);
		PlayerPrefs.SetFloat ("volume", AudioListener.volume);
	}

	public void MusicControll() {
		asrc = GameObject.Find ("MenuUI").GetComponent<AudioSource> ();

		// A music value of 0 pauses the menu's AudioSource; any other value plays it.
		if (music.value == 0) {
			musicHandler.sprite = buttonOff;
			asrc.Pause ();
		} else {
			musicHandler.sprite = buttonOn;
			asrc.Play ();
		}
		PlayerPrefs.SetFloat ("music", music.value);
	}

	public void EffectsControll() {
		if (effects.value == 0) {
			effectsHandler.sprite = buttonOff;
		} else {
			effectsHandler.sprite = buttonOn;
		}
		PlayerPrefs.SetFloat ("effects", effects.value);
		PlayerPrefs.Save ();
	}

	public void VibesControll() {
		if (vibes.value == 0) {
			vibesHandler.sprite = buttonOff;
		} else {
			vibesHandler.sprite = buttonOn;
		}
		PlayerPrefs.SetFloat ("vibes", vibes.value);
	}

	public void OK() {
		PlayerPrefs.Save ();
	}
}

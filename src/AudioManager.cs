/*
 * Plays every menu and game sound through one AudioSource, so each Play method swaps the clip and
 * cuts off whatever was playing. Sound stays muted for the first second after Start. Nothing plays
 * unless the "effects" preference is exactly 1, which is also its default.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    private AudioSource audi;

    [Header("Menu/UI")]
    public AudioClip settings_click;
    public AudioClip button_ok;
    public AudioClip button_back;
    public AudioClip arrow;
    public AudioClip choose_weapon;
    public AudioClip coin;

    [Header("Game Effects")]
    public AudioClip tankMove;
    public AudioClip tank_propeller;
    public AudioClip explosion_small;
    public AudioClip explosion_big;
    public AudioClip puncher;
    public AudioClip airstrike;


    void Awake()
    {
        audi = GetComponent<AudioSource>();
        audi.mute = true;
        Debug.Log("audio: " + audi.name);
    }

    // Use this for initialization
    void Start () {
        // Unmute runs one second later, so play calls before then are silent.
        Invoke("Unmute",1);
    }

	// Update is called once per frame
	void Update () {
	   
	}

    void Unmute()
    {
        audi.mute = false;
    }

    void shouldPlay()
    {
        // Any other stored value, such as 0 or 0.5, silences every effect.
        float effects = PlayerPrefs.GetFloat("effects", 1f);
        if(effects == 1){
            audi.Play();
        }
    }

    public void PlaySound(AudioClip clip)
    {
        // Plays an arbitrary clip under the same effects check.
        audi.clip = clip;
        shouldPlay();
    }

    /// <summary>
    /// Loop is set only by the tank move and propeller sounds and stays on until this clears it.
    /// </summary>
    public void Stop()
    {
        audi.Stop();
        if (audi.loop)
        {
            audi.loop = false;
        }
    }


    //MENU UI
    public void PlayButtonSettings()
    {
        audi.clip = settings_click;
        shouldPlay();
    }

    public void PlayButtonOK()
    {
        audi.clip = button_ok;
        shouldPlay();
    }

    public void PlayButtonBack()
    {
        audi.clip = button_back;
        shouldPlay();
    }

    public void PlayButtonArrow()
    {
        audi.clip = arrow;
        shouldPlay();
    }

    public void PlayChooseWeapon()
    {
        audi.clip = choose_weapon;
        shouldPlay();
    }

    public void PlayCoin()
    {
        audi.clip = coin;
        shouldPlay();
    }


    //GAME 
    public void PlayTankMove()
    {
        audi.clip = tankMove;
        audi.loop = true;
        shouldPlay();
    }

    public void PlayTankPropeller()
    {
        audi.clip = tank_propeller;
        audi.loop = true;
        shouldPlay();
    }

    public void PlayExplosionSmall()
    {
        audi.clip = explosion_small;
        shouldPlay();
    }

    public void PlayExplosionBig()
    {
        audi.clip = explosion_big;
        shouldPlay();
    }

    public void PlayPuncher()
    {
        audi.clip = puncher;
        shouldPlay();
    }

    public void PlayAirstike()
    {
        // Moves the sound source to the Artillery object before playing, so an Artillery must
        // exist in the scene.
        transform.position = GameObject.FindObjectOfType<Artillery>().transform.position;
        audi.clip = airstrike;
        shouldPlay();
    }


}

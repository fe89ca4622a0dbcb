/*
 * Runs the game's whole front end from one MonoBehaviour: splash, main menu, settings, credits,
 * control choice, the in-game HUD, pause, and the results screens, all chosen by the `gamestate`
 * switch in OnGUI. Update advances the countdown and handles Escape. OnGUI draws and reacts to
 * buttons for the current state, and helper methods move between states. Play data such as time,
 * score and car life lives in static `Game` fields shared with other scripts. The followed car is
 * reached through the camera's CameraFollow and sent input with SendMessage. HOTween drives the
 * menu traffic loop, the banner slides and the game-over delay, and HOTween.Kill clears every such
 * tween whenever the game leaves a mode.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Parking : MonoBehaviour
{

	//mono_*
	public GUISkin menuSkin;
	public GUIStyle _buttonClose;
	public GUIStyle _scoreLabel;
	public GUIStyle _timeLabel;
	public GUIStyle _dialogTitlesLabel;
	public GUIStyle _buttonPlay;
	public GUIStyle _buttonMoreGames;
	public GUIStyle _buttonCredits;
	public GUIStyle _buttonConfig;
	public GUIStyle _buttonSetLights;
	public GUIStyle _buttonSetMusic;
	public GUIStyle _buttonSetAudio;
	public GUIStyle _buttonControl1;
	public GUIStyle _buttonControl2;
	public GUIStyle _buttonStart;
	public GUIStyle _buttonPause;
	public GUIStyle _buttonVolume;
	public GUIStyle _buttonResume;
	public GUIStyle _buttonMenu;
	public GUIStyle _buttonRetry;
	public GUIStyle _buttonRanking;
	public GUIStyle _addedScoreLabel;
	public GUIStyle _resultsScoreLabel;
	public GUIStyle _sponsorLabel;
	public GUIStyle _splashScreen;
	public GUIStyle _btApple;
	public GUIStyle _btGoogle;
	public GUIStyle _logoSponsor;
	public GUIStyle _btQr;
	public AudioClip menuMusic;
	public AudioClip parkingRoadSound;
	public AudioClip gameMusic;
	public AudioClip scoreAddedSound;
	public AudioClip timeUpWarning;
	public AudioClip menuClick;
	public AudioClip gameOverSound;
	public AudioClip coinSound;
	/// <summary>
	/// Volume given to menu and game music when a track starts. OnGoToGameOver tweens this field
	/// from 0 to 0.4, and that tween's completion callback is what ends the game.
	/// </summary>
	public float BackgroundMusicVolume = 0.6f;
	/// <summary>
	/// Opacity of the full-screen white flash drawn by OnDrawGameElements. Score and coin pickups
	/// set it to 1 and tween it back to 0, and nothing is drawn while it is 0.
	/// </summary>
	public float alphaWhiteBack = 0f;

	/// <summary>
	/// Horizontal screen positions of the four slide-in banners. OnDrawGameElements draws a banner
	/// only while its value is right of -w/2, so the starting value of -Screen.width keeps it
	/// hidden. HOTween animates these fields by name, using the strings passed to Prop.
	/// </summary>
	public float added_score_x = -Screen.width;
	public float added_time_x = -Screen.width;
	public float added_title_x = -Screen.width;
	public float added_coin_x = -Screen.width;

	//mono_private
	private Hashtable buttonStates;
	/// <summary>
	/// Maps "Horizontal" and "Vertical" to tilt axes in -1..1. It is sent to the car in sensor mode
	/// and zeroed by ResetInput.
	/// </summary>
	private Hashtable sensorStates;
	/// <summary>
	/// zeroAc is the device tilt captured at the last ResetInput and used as the neutral pose.
	/// curAc is the smoothed tilt relative to that pose.
	/// </summary>
	private Vector3 zeroAc, curAc;
	private float GetAxisV, GetAxisH;
	private Hashtable menuImages;
	/// <summary>
	/// Both are recomputed at the start of each OnGUI call. On a 1706x960 screen they are 2 and 2,
	/// so a rect of (264, 180) in layout units lands at pixels (528, 360).
	/// </summary>
	private float wr, hr; /* Width Ratio and Height Ratio */
	/// <summary>
	/// Selects what OnGUI draws and what Escape does. LOAD has no drawing case, so only the sponsor
	/// logo shows while in it.
	/// </summary>
	private gameStates gamestate = gameStates.MAIN_MENU;
	/// <summary>
	/// Three separate sources are used so menu clicks never cut off the music. The road source also
	/// plays one-shot score, coin and game-over sounds.
	/// </summary>
	private AudioSource backgroundMusic;
	private AudioSource backgroundRoadSound;
	private AudioSource guiSoundsSource;
	private CameraFollow cf;
	/// <summary>
	/// sensV scales the smoothed forward tilt into the vertical axis. smooth sets how fast curAc
	/// follows the raw accelerometer: a larger value gives slower, steadier input.
	/// </summary>
	private float sensV = 10f;
	private float smooth = 0.6f;
	//for playing purpose
	public float timeCount;
	private string _sAddedScore, _sAddedTime;
	private Texture _tAddedScoreTexture, _tAddedCoinTexture;
	private Rect _rAddedScoretitleTexture, _rAddedCointitleTexture;
	/// <summary>
	/// Last countdown second whose warning sound has played, so each second at or below 10 beeps
	/// only once.
	/// </summary>
	private int lastSecondWarned = 12;
	/// <summary>
	/// Opacity of the blinking hurry-up graphic. It falls from 1 toward 0 and then jumps back to 1.
	/// </summary>
	private float alphaHurryUp = 1f;
	/// <summary>
	/// Set by the first endSplashScreen call, so the later calls scheduled by the splash state do
	/// nothing.
	/// </summary>
	private bool endSplash = false;
	/// <summary>
	/// Vertical shift, in layout units, applied to the top HUD row and to the banners.
	/// </summary>
	private float adOffsetY = 35f;
	/// <summary>
	/// Trails Game.carlife downward by one per OnGUI call. The gap between the two is drawn in red
	/// as a shrinking damage trail.
	/// </summary>
	public int lifefx = 100;//imagen de coche airotado

	/// <summary>
	/// Each state maps to one case in OnGUI, except LOAD, and Update's Escape handling depends on
	/// the same values.
	/// </summary>
	public enum gameStates
	{
		LOAD = 0,
		SPLASH,
		MAIN_MENU,
		MAIN_CONFIG,
		MAIN_RANKING,
		MAIN_CREDITS,
		GAME_CHOOSE_CONTROL,
		GAME_PLAYING,
		GAME_PAUSED,
		GAME_RESULTS_BROKEN,
		GAME_RESULTS_TIME_UP
	}

	/// <summary>
	/// Serializable so the array below can be filled in the Inspector with one material and its two
	/// texture choices.
	/// </summary>
	[System.Serializable]
	public class MaterialQuality
	{
		public Material material;
		public Texture lowQ;
		public Texture highQ;
	}

	/// <summary>
	/// Each entry's material gets highQ when lights are on and lowQ when they are off, applied by
	/// updateTextures.
	/// </summary>
	public MaterialQuality[] qualityTextures;

	/// <summary>
	/// Puts every banner back off-screen and clears the flash. It is used after HOTween.Kill,
	/// because killed tweens leave these fields wherever they stopped.
	/// </summary>
	void resetGUIAnim(){
		added_score_x = -Screen.width;
		added_time_x = -Screen.width;
		added_title_x = -Screen.width;
		added_coin_x = -Screen.width;
		alphaWhiteBack = 0;
	}

	/// <summary>
	/// Creates the three audio sources, fills menuImages with the GUI textures keyed by short
	/// names, and enters the splash state. buttonStates starts empty, so ResetInput must run before
	/// any touch handling casts its entries.
	/// </summary>
	void Start()
	{
		// Needs a scene object named "Main Camera" with a CameraFollow component; cf is used
		// without null checks in several places below.
		cf = GameObject.Find("Main Camera").GetComponent<CameraFollow>();
		backgroundMusic = gameObject.AddComponent<AudioSource>();
		backgroundRoadSound = gameObject.AddComponent<AudioSource>();
		guiSoundsSource = gameObject.AddComponent<AudioSource>();
		guiSoundsSource.loop = false;
		guiSoundsSource.volume = 0.6f;

		sensorStates = new Hashtable();
		buttonStates = new Hashtable();

		menuImages = new Hashtable();
		menuImages["logo_menu"] = Resources.Load<Texture>("GUI/logo_menu");
		menuImages["gray_bg"] = Resources.Load<Texture>("GUI/pantalla_negra");
		menuImages["white_bg"] = Resources.Load<Texture>("GUI/pantalla_blanca");
		menuImages["buttonUpOn"] = Resources.Load<Texture>("GUI/boton_up_pulsado");
		menuImages["buttonUpOff"] = Resources.Load<Texture>("GUI/boton_up");
		menuImages["buttonDownOn"] = Resources.Load<Texture>("GUI/boton_down_pulsado");
		menuImages["buttonDownOff"] = Resources.Load<Texture>("GUI/cursor_down");
		menuImages["buttonLeftOn"] = Resources.Load<Texture>("GUI/boton_izq_pulsado");
		menuImages["buttonLeftOff"] = Resources.Load<Texture>("GUI/boton_izq");
		menuImages["buttonRightOn"] = Resources.Load<Texture>("GUI/boton_der_pulsado");
		menuImages["buttonRightOff"] = Resources.Load<Texture>("GUI/boton_der");
		menuImages["dialogbox"] = Resources.Load<Texture>("GUI/cuadro_mensaje");
		menuImages["scorebox"] = Resources.Load<Texture>("GUI/caja_puntos");
		menuImages["timebox"] = Resources.Load<Texture>("GUI/circulo_tiempo");
		menuImages["creditsbox"] = Resources.Load<Texture>("GUI/creditos");
		menuImages["tutorial"] = Resources.Load<Texture>("GUI/tutorial");
		menuImages["tutorial_web"] = Resources.Load<Texture>("GUI/tutorial_web");
		menuImages["control1On"] = Resources.Load<Texture>("GUI/control1_seleccionado");
		menuImages["control1Off"] = Resources.Load<Texture>("GUI/control1");
		menuImages["control2On"] = Resources.Load<Texture>("GUI/control2_seleccionado");
		menuImages["control2Off"] = Resources.Load<Texture>("GUI/control2");
		menuImages["damageBox"] = Resources.Load<Texture>("GUI/damageBox");
		menuImages["damageBar"] = Resources.Load<Texture>("GUI/damageBar");
		menuImages["pausedDialog"] = Resources.Load<Texture>("GUI/pausedDialog");
		menuImages["extraTime"] = Resources.Load<Texture>("GUI/extra_time");
		menuImages["extraBonus"] = Resources.Load<Texture>("GUI/extra_bonus");
		menuImages["extraShield"] = Resources.Load<Texture>("GUI/extra_shield");
		menuImages["btAppstore"] = Resources.Load<Texture>("Sponsor/boton_apple");
		menuImages["btGoogle"] = Resources.Load<Texture>("Sponsor/boton_google");
		menuImages["btQr"] = Resources.Load<Texture>("Sponsor/qr_movil");
		menuImages["logoSponsor"]= Resources.Load<Texture>("Sponsor/logo_mellerio_peque");
		menuImages["splashSponsor"]= Resources.Load<Texture>("Sponsor/splash_inicial");


		// The splash stays up until endSplashScreen runs, which OnGUI schedules for 4 seconds
		// later.
		gamestate = gameStates.SPLASH;

		// Touch devices default to on-screen buttons. The control screen can then switch to
		// sensor, and other platforms are forced to keyboard there.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Game.control_type = Game.gameControlTypes.BUTTONS;
		}

	}


	/// <summary>
	/// OnGUI calls Invoke on every pass through the splash case, so several calls arrive. The flag
	/// lets only the first one switch to the menu and start the traffic animation.
	/// </summary>
	void endSplashScreen(){
		if(!endSplash){
			endSplash=true;
			gamestate = Parking.gameStates.MAIN_MENU;
			startMainMenuOutsideAnimation ();
		}
	}

	/// <summary>
	/// Points the camera at the outside viewpoint, spawns four looping traffic cars, and starts
	/// menu music (if enabled) and the road ambience. The cars are found later by the name
	/// "outsideCar" and removed by stopMainMenuOutsideAnimation.
	/// </summary>
	void startMainMenuOutsideAnimation()
	{
		cf.positionOffset.Set(0f, 6f, -10f);
		cf.lookOffset.Set(0.0f, 0f, 0f);
		cf.moveSpeed = 4f;
		cf.turnSpeed = 1.2f;
		cf.followTransform = GameObject.Find("outsideCameraPosition").transform;

		/* One car per each road */
		for (int i = 0; i < 4; i++)
		{

			// The integer Random.Range excludes its upper bound, so carNumber is 1–4 and
			// textureIndex below is 1–6. Both must match the prefab and texture resource names.
			int carNumber = Random.Range(1, 5);
			GameObject newCar = (GameObject)Instantiate(Resources.Load("Prefabs/outsideCar" + carNumber));
			newCar.name = "outsideCar";
			int textureIndex = Random.Range(1, 7);
			newCar.transform.GetChild(0).renderer.material.SetTexture("_MainTex", Resources.Load<Texture>("Textures/texCar" + carNumber + "_" + textureIndex));

			string roadPath = ("road");
			float xOffset = 0f;
			// Even loop indices drive road2 facing +90° and odd ones road1 facing -90°. Each car
			// tweens from the road's "_1" marker to its "_2" marker.
			if (i % 2 == 0)
			{
				roadPath += "2";
				newCar.transform.Rotate(new Vector3(0f, 90f, 0f));
				xOffset = 2f - i;
			}
			else
			{
				newCar.transform.Rotate(new Vector3(0f, -90f, 0f));
				roadPath += "1";
			}
			newCar.transform.position = GameObject.Find(roadPath + "_1").transform.position;
			// Duration is π·sin(i) + xOffset + 4, so each car runs at its own speed: about 6,
			// 6.64, 6.86 and 4.44 seconds for i = 0 to 3. Loops(-1, Restart) repeats the run
			// forever until HOTween.Kill.
			HOTween.To(newCar.transform, (Mathf.PI * Mathf.Sin(i)) + xOffset + 4f, new TweenParms().Prop("position", GameObject.Find(roadPath + "_2").transform.position).Loops(-1, LoopType.Restart).Ease(EaseType.Linear));
		}

		if (Game.useMusic)
		{
			backgroundMusic.Stop();
			backgroundMusic.loop = true;
			backgroundMusic.clip = menuMusic;
			backgroundMusic.volume = BackgroundMusicVolume;
			backgroundMusic.Play();
		}

		// The road ambience plays regardless of the music setting; newGame stops it.
		backgroundRoadSound.loop = true;
		backgroundRoadSound.clip = parkingRoadSound;
		backgroundRoadSound.volume = 0.2f;
		backgroundRoadSound.Play();
	}

	/// <summary>
	/// Expects parms to hold the car GameObject first and its model number second, then applies a
	/// random texture 1–3 built from that number.
	/// </summary>
	void changeOutsideCarTexture(TweenEvent data)
	{
		GameObject myCarInfo = (GameObject)((object[])data.parms)[0];
		int textureIndex = Random.Range(1, 4);
		myCarInfo.renderer.material.SetTexture("_MainTex", Resources.Load<Texture>("texCar" + ((object[])data.parms)[1].ToString() + "_" + textureIndex.ToString()));
	}

	/// <summary>
	/// HOTween.Kill stops the looping car tweens before the cars are destroyed, so no tween keeps
	/// targeting a destroyed transform.
	/// </summary>
	void stopMainMenuOutsideAnimation()
	{
		HOTween.Kill();
		GameObject dest = GameObject.Find("outsideCar");
		while (dest!=null)
		{
			// DestroyImmediate is required here. Destroy is deferred to the end of the frame, so
			// Find would keep returning the same car and the loop would never end.
			DestroyImmediate(dest);
			dest = GameObject.Find("outsideCar");
		}
	}

	/// <summary>
	/// Stopping first makes a new click restart from the beginning instead of being ignored while
	/// an earlier sound plays.
	/// </summary>
	void OnGUI_Sound(AudioClip theClip)
	{
		if (guiSoundsSource.isPlaying){
			guiSoundsSource.Stop();
		}

		guiSoundsSource.clip = theClip;
		guiSoundsSource.Play();
	}

	/// <summary>
	/// Leaves the menu and moves to the control-choice screen. It removes the menu traffic, spawns
	/// a random player car with a random body texture, points the camera, checkpoint and target
	/// arrow at it, and switches to game music.
	/// </summary>
	void newGame()
	{
		// Restores gravity to straight down while keeping its current strength, in case other code
		// has tilted it.
		Physics.gravity = Vector3.down * Physics.gravity.magnitude;

		ResetInput();

		OnGUI_Sound(menuClick);

		gamestate = gameStates.GAME_CHOOSE_CONTROL;

		// Must run before the player car is spawned, since it kills all tweens and destroys every
		// object named "outsideCar".
		stopMainMenuOutsideAnimation();

		/* Random car */

		int carNumber = Random.Range(1, 5);
		GameObject newCar = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Car" + carNumber));

		int textureIndex = Random.Range(1, 7);
		Transform body = newCar.transform.FindChild("Body");
		if (body)
		{
			body.gameObject.renderer.material.SetTexture("_MainTex", Resources.Load<Texture>("Textures/texCar" + carNumber + "_" + textureIndex));
		}

		cf.positionOffset.Set(0f, 6.79f, -13.58f);
		cf.lookOffset.Set(0.0f, 3.3f, 0f);
		cf.moveSpeed = 4.2f;
		cf.turnSpeed = 1f;
		if (cf)
		{
			cf.followTransform = newCar.transform;
		}
		// Both scene objects must exist with these components; the arrow is handed the new car's
		// transform.
		GameObject.Find("checkpoint").GetComponent<Checkpoint>().startGame();
		GameObject.Find("targetArrow").GetComponent<ArrowNextDestiny>().UpdatePlayer(newCar.transform);

		ResetInput();

		// Hides the score and time banners and clears their text so no text from a previous round
		// shows.
		added_score_x = -Screen.width;
		added_time_x = -Screen.width;
		_sAddedTime = string.Empty;
		_sAddedScore = string.Empty;

		if (Game.useMusic)
		{
			backgroundMusic.Stop();
			backgroundMusic.loop = true;
			backgroundMusic.clip = gameMusic;
			backgroundMusic.volume = BackgroundMusicVolume;
			backgroundMusic.Play();
		}

		// Stops the menu ambience; from here on the road source only plays one-shot effects.
		backgroundRoadSound.Stop();
	}

	/// <summary>
	/// Layout is authored for 853x480, and most rects are scaled by wr/hr. Immediate-mode GUI calls
	/// this several times per frame (layout and repaint events), so any state change made here can
	/// also run more than once per frame.
	/// </summary>
	void OnGUI()
	{
		float w = Screen.width;
		float h = Screen.height;
		wr = w / 853;
		hr = h / 480;
		/* Apply the UI Theme */
		GUI.skin = menuSkin;

		// The sponsor logo uses raw pixels anchored to the bottom-left corner, not wr/hr scaling,
		// and it is shown in every state except the splash.
		if(gamestate != gameStates.SPLASH && GUI.Button(new Rect(10.0f,h-92f,218f,72f),string.Empty, _logoSponsor))
		{
			Debug.Log("Logo Sonsor");

			// Web player builds open the link in a new browser tab through JavaScript; other
			// platforms use Application.OpenURL.
			if(Application.platform==RuntimePlatform.OSXWebPlayer ||Application.platform==RuntimePlatform.WindowsWebPlayer)
			{
				Application.ExternalEval("window.open('http://sponsor.example/','_blank')");     
			} 
			else {
				Application.OpenURL("http://sponsor.example/");
			}
		}


		switch (gamestate)
		{
			case gameStates.SPLASH:
				if(GUI.Button(new Rect(0.0f,0.0f,853f,480f),string.Empty, _splashScreen))
				{
						Debug.Log("Logo Sonsor");

						if(Application.platform==RuntimePlatform.OSXWebPlayer ||Application.platform==RuntimePlatform.WindowsWebPlayer)
						{
							Application.ExternalEval("window.open('http://sponsor.example/','_blank')");     
						} 
						else {
							Application.OpenURL("http://sponsor.example/");
						}
				}
			
				// Re-scheduled on every OnGUI pass during the splash; the endSplash guard keeps
				// the transition to a single one.
				Invoke("endSplashScreen",4.0f);
				break;
				
			case gameStates.MAIN_MENU:
				/* Main Menu in Spanish */
				GUI.DrawTexture(new Rect(157f * wr, 0f, 494f * wr, 180f * hr), menuImages["logo_menu"] as Texture);
				// The else-if chain means at most one of these four actions runs per GUI event.
				if (GUI.Button(new Rect(264f * wr, 180f * hr, 325f * wr, 86f * hr), string.Empty, _buttonPlay))
				{
					newGame();
				}
				else if (GUI.Button(new Rect(264f * wr, 260f * hr, 325f * wr, 86f * hr), string.Empty, _buttonMoreGames))
				{
					OnOpenMoreGames();
				}
				else if (GUI.Button(new Rect(264f * wr, 345f * hr, 325f * wr, 86f * hr), string.Empty, _buttonCredits))
				{
					OnGUI_Sound(menuClick);
					gamestate = gameStates.MAIN_CREDITS;
				}
				else if (GUI.Button(new Rect(w - 69f * wr, (5f) * hr, 63f * wr, 64f * hr), string.Empty,_buttonConfig))
				{
					OnGUI_Sound(menuClick);
					gamestate = gameStates.MAIN_CONFIG;
				}


				// _btApple
				if (GUI.Button(new Rect(w-170f , h - 74f, 84f, 29f),string.Empty, _btApple))
				{
					Debug.Log("Apple");

					if(Application.platform==RuntimePlatform.OSXWebPlayer ||Application.platform==RuntimePlatform.WindowsWebPlayer)
					{
						Application.ExternalEval("window.open('https://itunes.apple.com/us/app/360-hover-parking/idAPP_ID?l=es&ls=1&mt=8','_blank')");     
					} 
					else {
						Application.OpenURL("https://itunes.apple.com/us/app/360-hover-parking/idAPP_ID?l=es&ls=1&mt=8");
					}
				}

				// The store buttons and the QR button use unscaled pixel offsets from the
				// bottom-right corner, stacked 35 pixels apart.
				if (GUI.Button(new Rect(w-170f , h - 74f + 35f, 84f, 29f),string.Empty, _btGoogle))
				{

					if(Application.platform==RuntimePlatform.OSXWebPlayer ||Application.platform==RuntimePlatform.WindowsWebPlayer)
					{
						Application.ExternalEval("window.open('https://play.google.com/store/apps/details?id=APP_ID','_blank')");     
					} 
					else {
						Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID");
					}
					Debug.Log("Google");
				}

				// Only writes a log line when pressed.
				if (GUI.Button(new Rect(w-170f+96f , h - 74f , 64, 64f),string.Empty, _btQr))
				{
					Debug.Log("Qr");
				}
				break;

			case gameStates.MAIN_CREDITS:
				GUI.DrawTexture(new Rect(157f * wr, 0f * hr, 494f * wr, 180f * hr), menuImages["logo_menu"] as Texture);
				// The gray overlay is drawn after the logo, so the logo appears dimmed behind the
				// credits box.
				GUI.DrawTexture(new Rect(0f, 0f, w, h), menuImages["gray_bg"] as Texture);
				GUI.DrawTexture(new Rect(234f * wr, 84f * hr, 382f * wr, 309f * hr), menuImages["creditsbox"] as Texture);
				if (GUI.Button(new Rect(578f * wr, 64f * hr, 63f * wr, 63f * hr), string.Empty, _buttonClose))
				{
					OnGUI_Sound(menuClick);
					gamestate = gameStates.MAIN_MENU;
				}
				break;

			case gameStates.MAIN_CONFIG:
				GUI.DrawTexture(new Rect(0f, 0f, w, h), menuImages["gray_bg"] as Texture);
				// The settings box is loaded from Resources on every call rather than cached in
				// menuImages.
				GUI.DrawTexture(new Rect(w / 2f - 382f * wr / 2f, 85.5f * hr, 382f * wr, 309f * hr), Resources.Load<Texture>("GUI/cuadro_settings"));

				// The three toggle icons are reassigned each pass so they always reflect the
				// current flags, including changes made elsewhere.
				_buttonSetLights.normal.background = !Game.useLights ? Resources.Load<Texture2D>("GUI/shadows_off") : Resources.Load<Texture2D>("GUI/shadows_on");
				_buttonSetAudio.normal.background = !AudioListener.pause ? Resources.Load<Texture2D>("GUI/sound_on") : Resources.Load<Texture2D>("GUI/sound_off");
				_buttonSetMusic.normal.background = !Game.useMusic ? Resources.Load<Texture2D>("GUI/music_off") : Resources.Load<Texture2D>("GUI/music_on");
				
				if (GUI.Button(new Rect(w / 2f - 142f * wr, 142f * hr, 284f * wr, 75f * hr), string.Empty, _buttonSetLights))
				{
					OnGUI_Sound(menuClick);
					// One toggle flips both lights and animation. updateLights and updateTextures
					// must run after it, because both read Game.useLights.
					Game.useLights = !Game.useLights;
					Game.useAnimation = !Game.useAnimation;
					updateLights();
					updateTextures();
				}
				else if (GUI.Button(new Rect(w / 2f - 142f * wr, 220f * hr, 284f * wr, 75f * hr), string.Empty, _buttonSetMusic))
				{
					OnGUI_Sound(menuClick);
					Game.useMusic = !Game.useMusic;
					// When music is turned on here, it always plays the menu track, since this
					// screen is only reachable from the main menu.
					if (Game.useMusic)
					{
						backgroundMusic.clip = menuMusic;
						backgroundMusic.Play();
					}
					else
					{
						backgroundMusic.Stop();
					}
				}
				else if (GUI.Button(new Rect(w / 2f - 142f * wr, 300f * hr, 284f * wr, 75f * hr), string.Empty, _buttonSetAudio))
				{
					// AudioListener.pause silences every source. The in-game volume icon is
					// updated too, and the click sound plays only when sound comes back on.
					AudioListener.pause = !AudioListener.pause;
					if (AudioListener.pause)
					{
						_buttonVolume.normal.background = Resources.Load<Texture2D>("GUI/audiooff");
						_buttonVolume.active.background = Resources.Load<Texture2D>("GUI/audiooff_pulsado");
					}
					else
					{
						_buttonVolume.normal.background = Resources.Load<Texture2D>("GUI/audioon");
						_buttonVolume.active.background = Resources.Load<Texture2D>("GUI/audioon_pulsado");
						OnGUI_Sound(menuClick);
					}
				}
				else if (GUI.Button(new Rect(578f * wr, 64f * hr, 63f * wr, 63f * hr), string.Empty, _buttonClose))
				{
					gamestate = gameStates.MAIN_MENU;
					OnGUI_Sound(menuClick);
				}
				break;

			case gameStates.GAME_CHOOSE_CONTROL:
				/* Game play pressed and now we choose between buttons or accelerometer.
				 * This state should be a little time and then go to GAME_PLAYING 
				 */

				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				{
					// Touch devices get a choice between on-screen buttons and tilt. The chosen
					// button's icon switches to its selected texture, and the other switches back.
					GUI.DrawTexture(new Rect(0f, 0f, w, h), menuImages["gray_bg"] as Texture);
					GUI.DrawTexture(new Rect(234f * wr, 60f * hr, 382f * wr, 309f * hr), menuImages["tutorial"] as Texture);
					
					/* Control 1-2 */
					if (GUI.Button(new Rect(250.0f * wr, 269f * hr, 170f * wr, 86f * hr), string.Empty, _buttonControl1))
					{
						_buttonControl1.normal.background = menuImages["control1On"] as Texture2D;
						_buttonControl2.normal.background = menuImages["control2Off"] as Texture2D;
						Game.control_type = Game.gameControlTypes.BUTTONS;
						OnGUI_Sound(menuClick);
					}
					else if (GUI.Button(new Rect(430.0f * wr, 269f * hr, 170f * wr, 86f * hr), string.Empty, _buttonControl2))
					{
						_buttonControl2.normal.background = menuImages["control2On"] as Texture2D;
						_buttonControl1.normal.background = menuImages["control1Off"] as Texture2D;
						Game.control_type = Game.gameControlTypes.SENSOR;
						OnGUI_Sound(menuClick);
					}
					else if (GUI.Button(new Rect(265f * wr, 383f * hr, 325f * wr, 86f * hr), string.Empty, _buttonStart))
					{
						gamestate = gameStates.GAME_PLAYING;
						OnGUI_Sound(menuClick);
						// Activates the followed car through SendMessage; until then the car is
						// spawned but inactive.
						cf.followTransform.SendMessage("setActive", true);
					}

				}
				else
				{
					// Non-touch platforms always use the keyboard and show the tutorial graphic
					// made for them.
					Game.control_type = Game.gameControlTypes.KEYBOARD;
					GUI.DrawTexture(new Rect(0f, 0f, w, h), menuImages["gray_bg"] as Texture);
					GUI.DrawTexture(new Rect(234f * wr, 60f * hr, 382f * wr, 309f * hr), menuImages["tutorial_web"] as Texture);
					if (GUI.Button(new Rect(265f * wr, 263f * hr, 325f * wr, 86f * hr), string.Empty, _buttonStart))
					{
						gamestate = gameStates.GAME_PLAYING;
						OnGUI_Sound(menuClick);
						cf.followTransform.SendMessage("setActive", true);
					}
				}
				
				// Runs on every pass while this screen is up, so the round always starts from 135
				// seconds, zero score and full life, whenever Start is pressed.
				timeCount = 0f;
				Game.time = 135;// tiempo inicial del juego en segundos 2 mins y 15 segundos
				Game.isTimeOn = true;
				Game.score = 0;
				Game.carlife = 100;
				lifefx = 100;//variable para imagen de emergencia.
				break;

			case gameStates.GAME_PLAYING:
				// The touch controls are drawn before the HUD, so HUD elements lie on top of them.
				OnGameGUI(w, h);
				OnDrawGameElements(w, h);
				break;

			case gameStates.GAME_PAUSED:
				// The frozen game HUD is drawn first and then dimmed by the gray overlay beneath
				// the pause dialog.
				OnDrawGameElements(w, h);

				GUI.DrawTexture(new Rect(0f, 0f, w, h), menuImages["gray_bg"] as Texture);
				GUI.DrawTexture(new Rect(235.5f * wr, 85.5f * hr, 382f * wr, 309f * hr), menuImages["pausedDialog"] as Texture);

				if (GUI.Button(new Rect(270f * wr, 185f * hr, 327f * wr, 77f * hr), string.Empty, _buttonResume))
				{
					// Undoes OnPauseGame in reverse: time scale, state, car activity, and
					// countdown.
					Time.timeScale = 1.0f;
					gamestate = gameStates.GAME_PLAYING;
					if (cf && cf.followTransform!=null) 
					{
						cf.followTransform.SendMessage("setActive", true);
					}
					Game.isTimeOn = true;
					OnGUI_Sound(menuClick);
				}
				else if (GUI.Button(new Rect(270f * wr, 270f * hr, 327f * wr, 77f * hr), string.Empty, _buttonMenu))
				{
					OnGoToMainMenu();
				}
				break;

			case gameStates.GAME_RESULTS_BROKEN:
				OnDrawGameElements(w, h);
				// Results screens draw the frozen HUD under the dialog. Only the dialog texture
				// differs between the broken-car and time-up endings.
				OnDrawGameResultsElements(w, h, Resources.Load<Texture>("GUI/carisbroken"));
				break;

			case gameStates.GAME_RESULTS_TIME_UP:
				OnDrawGameElements(w, h);
				OnDrawGameResultsElements(w, h, Resources.Load<Texture>("GUI/timeup"));
				break;
		}
	}

	/// <summary>
	/// Dims the screen, draws the given dialog with the final score, and offers retry or the
	/// more-games link.
	/// </summary>
	void OnDrawGameResultsElements(float w, float h, Texture dialogBackgroundTexture)
	{
		GUI.DrawTexture(new Rect(0f, 0f, w, h), menuImages["gray_bg"] as Texture);
		GUI.DrawTexture(new Rect(234f * wr,69f*hr, 382f * wr, 309f * hr), dialogBackgroundTexture);
		// The font size follows wr: 30 at 853 wide, 60 at 1706.
		_resultsScoreLabel.fontSize = (int)(30f*wr);
		GUI.Label(new Rect(462f*wr, 127f*hr, 138f*wr, 25f*hr), Game.score.ToString(), _resultsScoreLabel);
		if (GUI.Button(new Rect(264f * wr, 160f * hr, 325f * wr, 85f * hr), string.Empty, _buttonRetry))
		{
			OnRetry();
		}
		else if (GUI.Button(new Rect(264f * wr, 247f * hr, 325f * wr, 85f * hr), string.Empty, _buttonMoreGames))
		{
			OnOpenMoreGames();
		}

	}

	/// <summary>
	/// Draws the in-game HUD: flash, score, timer, damage bar, banners, hurry-up warning, and the
	/// pause and volume buttons. It also checks car life each call and either starts the broken-car
	/// ending or toggles the engine smoke.
	/// </summary>
	void OnDrawGameElements(float w, float h)
	{
		//White background
		Color c = GUI.color;
		// The previous GUI.color is saved in c and restored after each tinted draw, so later
		// elements are not tinted.
		if (alphaWhiteBack > 0)
		{
			GUI.color = new Color(1f, 1f, 1f, alphaWhiteBack);
			GUI.DrawTexture(new Rect(0f, 0f, w, h), menuImages["white_bg"] as Texture);
			GUI.color = c;
		}
		GUI.DrawTexture(new Rect(143f*wr,(-1f+adOffsetY)*hr, 181f*wr, 58f*hr), menuImages["scorebox"]as Texture);
		_scoreLabel.fontSize = (int)(26f * wr);
		// "n0" adds thousands separators. Replacing commas with dots gives, for example, 12345 →
		// "12,345" → "12.345".
		GUI.Label(new Rect((160f)*wr, (19+adOffsetY)*hr, 161f*wr, 38f*hr), Game.score.ToString("n0").Replace(",","."), _scoreLabel);
		GUI.DrawTexture(new Rect(8f *wr ,(-50f+adOffsetY)*hr, 146f*wr,147f*hr), menuImages["timebox"] as Texture);
		// Unlike the other labels, the timer font scales with height: 60 at 480 high.
		_timeLabel.fontSize = (int)(60f * hr);
		GUI.Label(new Rect((30f)* wr,(6f+adOffsetY)*hr, 107f*wr,67f*hr), Game.time.ToString(), _timeLabel);
		/* Damage box */
		GUI.DrawTexture(new Rect(246f*wr, 423f*hr, 359f*wr, 49f*hr), menuImages["damageBox"] as Texture);
		
		//animacion de la barra de vida
		//porcentaje de tiempo que le quedado la vida al 100%
		if(Game.carlife<lifefx){
			// Moves one unit per GUI pass toward carlife. The red bar, drawn before the normal
			// bar, shows as a trail that shrinks after a hit.
			lifefx--;
			GUI.color = Color.red;
			// The bar spans 241 layout units at 100 life. At 60 life it is 60*241/100 = 144 units,
			// before multiplying by wr.
			GUI.DrawTexture(new Rect(348*wr, 440*hr, ((lifefx)*241/100)*wr, 14*hr) , menuImages["damageBar"] as Texture);
			GUI.color = c;
		}

		//Mostramos barra de vida
		Transform v = cf.followTransform.FindChild("brokenEngine");
		GUI.DrawTexture( new Rect(348*wr, 440*hr, ((Game.carlife)*241/100)*wr, 14*hr) , menuImages["damageBar"] as Texture);



		//Comprobamos el estado del coche.
		if (Game.carlife <= 0 && Game.isTimeOn)
		{
			//El coche está roto
			OnCarIsBroken();	
		}
		else if (cf && cf.followTransform && Game.carlife < 50)
		{
			//El coche empieza a romperse
			if(v&&v.particleEmitter&&!v.particleEmitter.emit){
				// Smoke starts below 50 life and stops at 50 or above. The emit flag is checked
				// first, so it is only changed on a transition.
				v.particleEmitter.emit = true;
			}
		}
		else if (cf && cf.followTransform && Game.carlife>= 50)
		{	
			//El coche dejará de romperse.
			if(v&&v.particleEmitter&&v.particleEmitter.emit)
			{
				v.particleEmitter.emit = false;
			}
		}

		// A banner is drawn only while its x lies between -w/2 and just past the right edge. The
		// -Screen.width reset value therefore hides it.
		if (added_coin_x > -w / 2f && added_coin_x < w + _rAddedCointitleTexture.width / 2f * wr)
		{
			_rAddedCointitleTexture.x = added_coin_x;
			GUI.DrawTexture(_rAddedCointitleTexture, _tAddedCoinTexture);
		}

		if (added_title_x > -w / 2f && added_title_x < w + _rAddedScoretitleTexture.width / 2f * wr)
		{
			_rAddedScoretitleTexture.x = added_title_x;
			GUI.DrawTexture(_rAddedScoretitleTexture, _tAddedScoreTexture);
		}

		// The score and time labels share one style and only change its font size before each
		// draw.
		if (added_score_x > -w / 2f && added_score_x < w + 100f * wr)
		{
			_addedScoreLabel.fontSize = (int)(30f * wr);
			GUI.Label(new Rect(added_score_x, (adOffsetY+111f) * hr, 404f * wr, 65 * hr), _sAddedScore, _addedScoreLabel);
		}
		if (added_time_x > -w / 2f && added_time_x < w +100f*wr)
		{
			_addedScoreLabel.fontSize = (int)(34f * wr);
			GUI.Label(new Rect(added_time_x, (150f+adOffsetY) * hr, 130 * wr, 49f * hr), _sAddedTime, _addedScoreLabel);
		}

		// Below 11 seconds the hurry-up graphic fades from full to clear every two seconds (0.5
		// per second) and then snaps back.
		if (Game.time < 11)
		{
			alphaHurryUp -= Time.deltaTime / 2;
			if (alphaHurryUp <= 0) alphaHurryUp = 1f;
			Color aux = GUI.color;
			GUI.color = new Color(1f, 1f, 1f, alphaHurryUp);
			GUI.DrawTexture(new Rect(w / 2f - 270f * wr / 2f, (adOffsetY+123f) * hr, 270f * wr, 51f * hr), Resources.Load<Texture>("GUI/hurry_up"));
			GUI.color = aux;
		}

		// The button only pauses while the clock runs. Returning right after pausing skips drawing
		// the volume button for that event.
		if (GUI.Button(new Rect(781f * wr, (11f+adOffsetY) * hr, 63f * wr, 64f * hr), string.Empty, _buttonPause))
		{
			if(Game.isTimeOn){
				OnPauseGame();
				return;
			}

		}
		// Same toggle as in the settings screen, keeping the icon in step with
		// AudioListener.pause.
		if (GUI.Button(new Rect(717f * wr, (11f+adOffsetY) * hr, 63f * wr, 64f * hr), string.Empty, _buttonVolume))
		{
			AudioListener.pause = !AudioListener.pause;
			if (AudioListener.pause)
			{
				_buttonVolume.normal.background = Resources.Load<Texture2D>("GUI/audiooff");
				_buttonVolume.active.background = Resources.Load<Texture2D>("GUI/audiooff_pulsado");
			}
			else
			{
				_buttonVolume.normal.background = Resources.Load<Texture2D>("GUI/audioon");
				_buttonVolume.active.background = Resources.Load<Texture2D>("GUI/audioon_pulsado");
				OnGUI_Sound(menuClick);
			}
		}
	}

	/*
	 * Here we check the touches on the screen, with the GUI we use the 
	 * mouse events, but it's not fast enought with the touches.
	 */
	bool CheckBtnTouches(Rect rectArea, string btnName)
	{
		// Each buttonStates entry holds the fingerId owning that button, or -1 when free. A touch
		// owned by another button is skipped. A Began touch inside the rect takes ownership, and
		// an Ended touch by the owner releases it. A finger that slides off the rect keeps the
		// button held until it lifts.
		int nTouch = Input.touchCount;
		// The cast needs the key to be present, which ResetInput guarantees.
		int fingerOverButton = (int)buttonStates[btnName];

		for (int i = 0; i < nTouch; i++)
		{
			
			Touch elTouch = Input.GetTouch(i);
		
            if (buttonStates.ContainsValue(elTouch.fingerId) && elTouch.fingerId!=fingerOverButton)
            {
                continue;
            }
            if (elTouch.phase == TouchPhase.Began)
            {
                // Touch positions count y up from the bottom, while GUI rects count down from the
                // top, so y is flipped before the hit test.
                Vector2 betterGuiTouch = new Vector2(elTouch.position.x, Screen.height - elTouch.position.y);                
                if (rectArea.Contains(betterGuiTouch))
                {
                    buttonStates[btnName] = elTouch.fingerId;
                    return true;
                }
            }
            else if (elTouch.phase == TouchPhase.Ended && elTouch.fingerId == fingerOverButton)
            {
                // The return value only reports that the state changed; callers ignore it and read
                // buttonStates directly.
                buttonStates[btnName] = -1;
                return true;
            }
		}

		return false;
		
	}
	
	/// <summary>
	/// Draws and polls the touch controls and pushes their state to the car each call. Nothing is
	/// drawn or sent while the clock is stopped, and keyboard mode draws nothing here.
	/// </summary>
	void OnGameGUI(float w, float h)
	{
		if (!Game.isTimeOn) return;

		Texture imgControl;
		Rect rButton;

		/* 360 or sensor */
		switch (Game.control_type)
		{
			case Game.gameControlTypes.BUTTONS:
				// Buttons mode: up and down sit on the left edge, and left and right sit
				// bottom-right, each 77 layout units square.
				rButton = new Rect(38f * wr, 292f * hr, 77f * wr, 77f * hr);
				CheckBtnTouches(rButton, "btnUp");
				if ((int)buttonStates["btnUp"] > -1)
				{
					imgControl = menuImages["buttonUpOn"] as Texture;
				}
				else
				{
					imgControl = menuImages["buttonUpOff"] as Texture;
				}
				GUI.DrawTexture(rButton, imgControl);
				
				rButton = new Rect(38f * wr, 384f * hr, 77f * wr, 77f * hr);
				CheckBtnTouches(rButton, "btnDown");
				if ((int)buttonStates["btnDown"] > -1)
				{
					imgControl = menuImages["buttonDownOn"] as Texture;
				}
				else
				{
					imgControl = menuImages["buttonDownOff"] as Texture;
				}
				GUI.DrawTexture(rButton, imgControl);

				rButton = new Rect(637f * wr, 385f * hr, 77f * wr, 77f * hr);
				CheckBtnTouches(rButton, "btnLeft");
				if ((int)buttonStates["btnLeft"] > -1)
				{
					imgControl = menuImages["buttonLeftOn"] as Texture;
				}
				else
				{
					imgControl = menuImages["buttonLeftOff"] as Texture;
				}
				GUI.DrawTexture(rButton, imgControl);

				rButton = new Rect(737f * wr, 385f * hr, 77f * wr, 77f * hr);
				CheckBtnTouches(rButton, "btnRight");
				if ((int)buttonStates["btnRight"] > -1)
				{
					imgControl = menuImages["buttonRightOn"] as Texture;
				}
				else
				{
					imgControl = menuImages["buttonRightOff"] as Texture;
				}
				GUI.DrawTexture(rButton, imgControl);

				/* Enviamos a mouseScript los botones pulsados */
				if (cf)
				{
					// The whole Hashtable is sent, so the car sees fingerIds and must treat any
					// value above -1 as pressed.
					cf.followTransform.SendMessage("updateButtonStates", buttonStates);
				}
				break;

			case Game.gameControlTypes.SENSOR:
		        // Low-pass filter on tilt relative to the calibrated pose. With smooth 0.6 at 50
		        // fps, each call moves about 3.3% of the way toward the new reading.
		        curAc = Vector3.Lerp(curAc, Input.acceleration - zeroAc, Time.deltaTime / smooth);
		        GetAxisV = Mathf.Clamp(curAc.y * sensV, -1f, 1f);
		        // Vertical uses the filtered, calibrated y times 10, so 0.05 of tilt gives 0.5.
		        // Horizontal uses raw x divided by 0.4, so 0.2 gives 0.5. Both are clamped to ±1.
		        GetAxisH = Mathf.Clamp(Input.acceleration.x / 0.4f, -1f, 1f);

		        // In sensor mode only up and down buttons exist, placed bottom-left and
		        // bottom-right.
		        rButton = new Rect(38f * wr, 384f * hr, 77f * wr, 77f * hr);
		        /* UP Button */
		        CheckBtnTouches(rButton, "btnUp");
		        if ((int)buttonStates["btnUp"] > -1)
		        {
		            imgControl = menuImages["buttonUpOn"] as Texture;
		        }
		        else
		        {
		            imgControl = menuImages["buttonUpOff"] as Texture;
		        }
		        GUI.DrawTexture(rButton, imgControl);

		        rButton = new Rect(w - 38f * wr - 77f*wr, 384f * hr, 77f * wr, 77f * hr);
		        /* DOWN Button */
		        CheckBtnTouches(rButton, "btnDown");
		        if ((int)buttonStates["btnDown"] > -1)
		        {
		            imgControl = menuImages["buttonDownOn"] as Texture;
		        }
		        else
		        {
		            imgControl = menuImages["buttonDownOff"] as Texture;
		        }
		        GUI.DrawTexture(rButton, imgControl);

		        if (cf && cf.followTransform)
		        {
		            /* Enviamos a mouseScript los datos del sensor */
		            sensorStates["Horizontal"] = GetAxisH;
		            sensorStates["Vertical"] = GetAxisV;
		            // Both the tilt axes and the button states go to the car each call.
		            cf.followTransform.SendMessage("updateSensorsVars", sensorStates);
		            cf.followTransform.SendMessage("updateButtonStates", buttonStates);
		        }
				break;
		}
	}

	/// <summary>
	/// Plays the click, then opens the more-games link the same way the sponsor logo does.
	/// </summary>
	void OnOpenMoreGames()
	{
		OnGUI_Sound(menuClick);

		if(Application.platform==RuntimePlatform.OSXWebPlayer ||Application.platform==RuntimePlatform.WindowsWebPlayer)
		{
			Application.ExternalEval("window.open('http://sponsor.example/','_blank')");     
		} 
		else {
			Application.OpenURL("http://sponsor.example/");
		}
	}


	/// <summary>
	/// Called every Update; it only changes anything while Game.isTimeOn is true. Pausing also sets
	/// timeScale to 0, which zeroes deltaTime.
	/// </summary>
	void updateTime()
	{
		if (Game.isTimeOn)
		{
			timeCount+=Time.deltaTime;

			int intTimeCount = (int)(timeCount);//	Game.time  contador de tiempo ojo declarar con enteros.
			if (intTimeCount >= 135 || Game.time == 0)
			{//ajustar el tiempo de juego y comprobar tiempo
				OnTimeUP();
			}
			else
			{
				// Whole seconds are used. At timeCount 30.7, intTimeCount is 30 and Game.time
				// becomes 105. The round ends once 135 seconds pass or Game.time is already 0.
				Game.time = Mathf.Clamp(135 - intTimeCount, 0, 135);
				// At 10 seconds and below, the warning sound plays once per new second value.
				if (Game.time <= 10 && lastSecondWarned != Game.time)
				{
					OnGUI_Sound(timeUpWarning);
					lastSecondWarned = Game.time;
				}
			}
		}
	}

	/// <summary>
	/// Escape steps back one level: it quits from the main menu, returns to the menu from
	/// sub-screens, pauses play, and leaves pause or results for the main menu.
	/// </summary>
	void Update()
	{
		updateTime();
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			switch (gamestate)
			{
				case gameStates.MAIN_MENU:
					Application.Quit(); 
					break;

				case gameStates.MAIN_CONFIG:
				case gameStates.MAIN_RANKING:
				case gameStates.MAIN_CREDITS:
					gamestate = gameStates.MAIN_MENU;
					break;

				case gameStates.GAME_PLAYING:
					if (Game.isTimeOn)
					{
						OnPauseGame();
					}
					break;

				case gameStates.GAME_PAUSED:
					OnGoToMainMenu();
					break;

				case gameStates.GAME_RESULTS_BROKEN:
				case gameStates.GAME_RESULTS_TIME_UP:
					OnGoToMainMenu();
					break;

				default:
					break;
			}
		}
	}

	/// <summary>
	/// Releases all four buttons, zeroes the tilt axes, and takes the current tilt as the new
	/// neutral pose. It must run before touch handling, which casts these entries.
	/// </summary>
	public void ResetInput()
	{
		buttonStates["btnUp"] = -1;
		buttonStates["btnDown"] = -1;
		buttonStates["btnLeft"] = -1;
		buttonStates["btnRight"] = -1;

		zeroAc = Input.acceleration;
		curAc = Vector3.zero;

		sensorStates["Horizontal"] = 0f;
		sensorStates["Vertical"] = 0f;
	}

	/// <summary>
	/// Credits a parking result: adds time and score, flashes white, plays the score sound, and
	/// slides in the rating title, "+score" and "+time" banners. sTexture names a texture under
	/// GUI/ and also selects the title width.
	/// </summary>
	public void OnReceiveNewScore(string sTexture, int addTime, int addScore)
	{
		float w = Screen.width;
		alphaWhiteBack = 1f;
		HOTween.To(this, 2f, new TweenParms().Prop("alphaWhiteBack", 0.0f).Ease(EaseType.EaseInQuad));

		_sAddedScore = "+" + addScore.ToString();
		_sAddedTime = "+" + addTime.ToString();

		// Time is added in two places so it shows at once and holds up on the next updateTime.
		// With timeCount 100.4 and addTime 15: timeCount becomes 85.4, Game.time goes from 35 to
		// 50, and updateTime then also computes 135 − 85 = 50. The clamp at 0 means the clock can
		// never exceed 135.
		timeCount = Mathf.Clamp(timeCount - addTime, 0, 135);
		added_score_x = -w / 2f;
		added_time_x = -w / 2f;
		added_title_x = -w / 2f;
		Game.time += addTime;
		Game.score += addScore;

		_tAddedScoreTexture = Resources.Load<Texture>("GUI/" + sTexture);
		// A name other than these four keeps the previous title rect while the new texture is
		// loaded.
		switch (sTexture)
		{
			case "perfect":
				_rAddedScoretitleTexture = new Rect(-219f * wr, (adOffsetY+60f) * hr, 219f * wr, 51f * hr);
				break;
			case "excellent":
				_rAddedScoretitleTexture = new Rect(-277f * wr, (adOffsetY+60f) * hr, 277f * wr, 51f * hr);
				break;
			case "very_good":
				_rAddedScoretitleTexture = new Rect(-311f * wr, (adOffsetY+60f) * hr, 311f * wr, 51f * hr);
				break;
			case "good":
				_rAddedScoretitleTexture = new Rect(-179f * wr, (adOffsetY+60f) * hr, 179f * wr, 51f * hr);
				break;
		}

		// The one-shot sound uses the road source, which is otherwise silent during play, at full
		// volume.
		backgroundRoadSound.clip = scoreAddedSound;
		backgroundRoadSound.volume = 1;
		backgroundRoadSound.loop = false;
		backgroundRoadSound.Play();

		// Each banner runs the same pattern: slide to the centre in about 1 second, hold 2 seconds
		// by tweening to the same value, then leave past the right edge in 1 second.
		Sequence seqAnimation_title = new Sequence(new SequenceParms());
		seqAnimation_title.Append(HOTween.To(this, 1f, new TweenParms().Prop("added_title_x", w / 2f - _rAddedScoretitleTexture.width / 2f).Ease(EaseType.EaseOutBack)));
		seqAnimation_title.Append(HOTween.To(this, 2f, new TweenParms().Prop("added_title_x", w / 2f - _rAddedScoretitleTexture.width / 2f)));
		seqAnimation_title.Append(HOTween.To(this, 1f, new TweenParms().Prop("added_title_x", w + _rAddedScoretitleTexture.width).Ease(EaseType.EaseInBack)));
		seqAnimation_title.Play();

		Sequence seqAnimation_anim = new Sequence(new SequenceParms());
		seqAnimation_anim.Append(HOTween.To(this, 1f, new TweenParms().Prop("added_score_x", w / 2f - 404f*wr / 2f).Ease(EaseType.EaseInOutBack)));
		seqAnimation_anim.Append(HOTween.To(this, 2f, new TweenParms().Prop("added_score_x", w / 2f - 404f*wr / 2f)));
		seqAnimation_anim.Append(HOTween.To(this, 1f, new TweenParms().Prop("added_score_x", w + 100f * wr).Ease(EaseType.EaseInBack)));
		seqAnimation_anim.Play();

		Sequence seqAnimation_time = new Sequence(new SequenceParms());
		seqAnimation_time.Append(HOTween.To(this, 1.1f, new TweenParms().Prop("added_time_x", w / 2f - 130f*wr / 2f).Ease(EaseType.EaseInOutBack)));
		seqAnimation_time.Append(HOTween.To(this, 2f, new TweenParms().Prop("added_time_x", w / 2f - 130f*wr / 2f)));
		seqAnimation_time.Append(HOTween.To(this, 1f, new TweenParms().Prop("added_time_x", w + 100f * wr).Ease(EaseType.EaseInBack)));
		seqAnimation_time.Play();

		// Clears held buttons and recalibrates tilt, so a finger held through the parking does not
		// keep driving the car.
		ResetInput();
	}

	/// <summary>
	/// Plays the click, deactivates the car and switches to the pause screen. It is reached only
	/// when Game.isTimeOn is true; both callers check that first.
	/// </summary>
	void OnPauseGame()
	{
		OnGUI_Sound(menuClick);
		// Stopping scaled time freezes physics and stops updateTime's deltaTime until resume or
		// menu.
		Time.timeScale = 0.0f;
		if (cf && cf.followTransform)
		{
			cf.followTransform.SendMessage("setActive", false);
		}
		gamestate = gameStates.GAME_PAUSED;
		Game.isTimeOn = false;
	}

	/// <summary>
	/// Returns to the main menu from pause or results. It unfreezes time, kills tweens, removes the
	/// player car, resets the checkpoint's parked cars, and restarts the menu traffic.
	/// </summary>
	void OnGoToMainMenu()
	{
		OnGUI_Sound(menuClick);
		Time.timeScale = 1f;
		HOTween.Kill();
		resetGUIAnim();
		gamestate = gameStates.MAIN_MENU;

		// The arrow is detached before the car is destroyed, so if it is parented to the car it
		// survives. Only an object whose name starts with "Car" is destroyed, which excludes the
		// outside camera position.
		if (cf && cf.followTransform!=null && cf.followTransform.name.Substring(0, 3) == "Car")
		{
			GameObject.Find("targetArrow").transform.parent = null;
			Destroy(cf.followTransform.gameObject);
		}
		// The checkpoint is reset through these three calls, in this order.
		GameObject.Find("checkpoint").GetComponent<Checkpoint>().deleteParking();
		GameObject.Find("checkpoint").GetComponent<Checkpoint>().initializeCarPositionsStates();
		GameObject.Find("checkpoint").GetComponent<Checkpoint>().placeStaticCarsInPlaces(50);
		
		startMainMenuOutsideAnimation();
	}

	/// <summary>
	/// Removes the current car and starts a fresh round through newGame, which sets the
	/// control-choice state.
	/// </summary>
	void OnRetry()
	{
		OnGUI_Sound(menuClick);
		gamestate = gameStates.LOAD;
		HOTween.Kill();
		resetGUIAnim();
		gamestate = gameStates.MAIN_MENU;

		if (cf && cf.followTransform!=null && cf.followTransform.name.Substring(0, 3) == "Car")
		{
			GameObject.Find("targetArrow").transform.parent = null;
			Destroy(cf.followTransform.gameObject);
		}
		newGame();
		// Results screens leave timeScale at 0, so it is restored only after the new round is set
		// up.
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Completion callback of the game-over tween. It plays the game-over sound, then shows the
	/// results state passed in parms[0] and freezes time.
	/// </summary>
	void OnGameOver(TweenEvent data)
	{
		backgroundRoadSound.clip = gameOverSound;
		backgroundRoadSound.loop = false;
		backgroundRoadSound.volume = 0.6f;
		backgroundRoadSound.Play();
		// parms[0] is the newState given to OnStepComplete in OnGoToGameOver.
		gamestate = (gameStates)((object[])data.parms)[0];
		Time.timeScale = 0f;
	}

	/// <summary>
	/// Stops play at once and enters LOAD, where OnGUI draws nothing but the sponsor logo. After
	/// 1.5 seconds the tween callback shows the chosen results screen.
	/// </summary>
	void OnGoToGameOver(gameStates newState)
	{
		if (cf && cf.followTransform!=null)
		{
			cf.followTransform.SendMessage("setActive", false);
		}
		// Clearing isTimeOn stops the countdown and the touch controls, and prevents
		// OnDrawGameElements from starting the broken-car ending again.
		Game.isTimeOn = false;
		ResetInput();
		gamestate = gameStates.LOAD;
		// Kills every running tween, including banners and the flash, before starting the delay
		// tween below; resetGUIAnim then hides the banners.
		HOTween.Kill();
		resetGUIAnim();



		BackgroundMusicVolume = 0f;
		// The volume ramp over 1.5 seconds serves as the delay timer. OnStepComplete passes
		// newState on to OnGameOver.
		HOTween.To(this, 1.50f, new TweenParms().Prop("BackgroundMusicVolume", 0.4f, false).Ease(EaseType.Linear).OnStepComplete(OnGameOver, newState));

		// Moves the camera in front of the car for the ending view.
		cf.positionOffset.Set(-0.62f, 6f, 12.13f);
		cf.lookOffset.Set(-0.26f, 3.3f, 1.33f);
	}

	/// <summary>
	/// Shows a coin banner and flash and plays the coin sound. Only the texture depends on the coin
	/// type, and a type outside these three keeps the previous texture.
	/// </summary>
	public void OnReceiveExtraCoin(CoinColision.coinType coinExtratype)
	{
		// Moved off-screen first so a banner from an earlier coin disappears before the new slide
		// starts.
		added_coin_x = -Screen.width;

		float w = Screen.width;
		alphaWhiteBack = 1f;
		HOTween.To(this, 2f, new TweenParms().Prop("alphaWhiteBack", 0.0f).Ease(EaseType.EaseInQuad));

		switch (coinExtratype)
		{
			case CoinColision.coinType.POINTS:
				_tAddedCoinTexture = Resources.Load<Texture>("GUI/extra_bonus");
				_rAddedCointitleTexture = new Rect(246f * wr, (adOffsetY + 60f) * hr, 359f * wr, 49f * hr);
				break;
			case CoinColision.coinType.REPAIR:
				_tAddedCoinTexture = Resources.Load<Texture>("GUI/extra_shield");
				_rAddedCointitleTexture = new Rect(246f * wr, (adOffsetY + 60f) * hr, 359f * wr, 49f * hr);
				break;
			case CoinColision.coinType.TIME:
				_tAddedCoinTexture = Resources.Load<Texture>("GUI/extra_time");
				_rAddedCointitleTexture = new Rect(246f * wr, (adOffsetY + 60f) * hr, 359f * wr, 49f * hr);
				break;
		}

		backgroundRoadSound.clip = coinSound;
		backgroundRoadSound.loop = false;
		backgroundRoadSound.volume = 1f;
		backgroundRoadSound.Play();

		Sequence seqAnimation_title = new Sequence(new SequenceParms());
		seqAnimation_title.Append(HOTween.To(this, 1f, new TweenParms().Prop("added_coin_x", w / 2f - _rAddedCointitleTexture.width / 2f).Ease(EaseType.EaseOutBack)));
		seqAnimation_title.Append(HOTween.To(this, 2f, new TweenParms().Prop("added_coin_x", w / 2f - _rAddedCointitleTexture.width / 2f)));
		seqAnimation_title.Append(HOTween.To(this, 1f, new TweenParms().Prop("added_coin_x", w + _rAddedCointitleTexture.width).Ease(EaseType.EaseInBack)));
		seqAnimation_title.Play();
	}

	/// <summary>
	/// Forces the display to 0 before starting the time-up ending.
	/// </summary>
	void OnTimeUP()
	{
		Game.time = 0;
		OnGoToGameOver(gameStates.GAME_RESULTS_TIME_UP);
	}

	/// <summary>
	/// Makes sure the smoke is emitting, even if life dropped below 0 in one hit without passing
	/// through the under-50 branch.
	/// </summary>
	void OnCarIsBroken()
	{
		cf.followTransform.FindChild("brokenEngine").particleEmitter.emit = true;
		OnGoToGameOver(gameStates.GAME_RESULTS_BROKEN);
	}

	/// <summary>
	/// Every object tagged "focos" must have children named Foco1 and Foco2; both are shown or
	/// hidden to match Game.useLights.
	/// </summary>
	void updateLights()
	{
		GameObject[] luces = GameObject.FindGameObjectsWithTag("focos");
		foreach (GameObject l in luces)
		{
			l.transform.FindChild("Foco1").gameObject.SetActive(Game.useLights);
			l.transform.FindChild("Foco2").gameObject.SetActive(Game.useLights);
		}
	}

	/// <summary>
	/// Lights on selects high-quality textures and lights off selects low-quality ones, changing
	/// the shared material assets for every object that uses them.
	/// </summary>
	void updateTextures()
	{
		if (Game.useLights)
		{
			foreach (MaterialQuality q in qualityTextures)
			{
				q.material.mainTexture = q.highQ;
			}
		}
		else
		{
			foreach (MaterialQuality q in qualityTextures)
			{
				q.material.mainTexture = q.lowQ;
			}
		}
	}
}

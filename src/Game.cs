using UnityEngine;

/// <summary>
/// Game-wide state shared by every script: the clock, score and life of the round, and the
/// player's settings. Lights and animation start alike, since the settings toggle them together.
/// </summary>
public class Game {

	public enum gameControlTypes
	{
		BUTTONS,
		SENSOR,
		KEYBOARD
	};

	public static int carlife = 100;
	public static int time = 135;
	public static int score = 0;
	public static bool isTimeOn = false;
	public static bool useLights = true;
	public static bool useAnimation = true;
	public static bool useMusic = true;
	public static gameControlTypes control_type = gameControlTypes.KEYBOARD;
}

using System.Collections.Generic;
using UnityEngine;

//static game data: the screen, the progress that SaveGameScr keeps, the characters and the texts
public static class GD
{
	public static float sW, sH, coefW, coefH, scHalfW, scHalfH, coefHW;
	public static float scW = 720, scH = 1280;//design size
	//progress: LoadGame keeps each list's length
	public static List<long> achieveComplete = new List<long>(new long[44]);
	public static List<long> achieveData = new List<long>(new long[44]);
	public static List<long> persCosts = new List<long> { 0, 500, 1500 };//one a character
	public static List<long> useHelp = new List<long> { 0, 0, 0 };//hints used: X-move, braking, speeding up
	public static long goldSumm, pointsRec;
	public static int curPers, curLang, sndOff, musOff, accelOff, addOff;
	//characters
	public static int[] persOrder = { 0, 1, 2 };
	public static string[] persAnimNames = { "drop_blue", "drop_green", "drop_red" };//spine skins
	public static Color[] persDropColors = { new Color(0.2f, 0.5f, 1f, 1f), new Color(0.2f, 0.8f, 0.3f, 1f), new Color(1f, 0.3f, 0.2f, 1f) };
	public static float helpTimer = 5;//seconds before each hint
	//0 end screen by a trap, 1 end screen when HP ran out, 2 settings title, 3 shop back button, 4 shop item of the current character
	static string[][] langTexts = {
		new string[] { "Trapped!", "Dried up!", "Settings", "Back", "Selected" },
		new string[] { "Попался!", "Высох!", "Настройки", "Назад", "Выбран" }
	};
	public static string[] someTexts { get { return langTexts[curLang]; } }
	public static string leaderboardId = "fly_or_die_record";
	public static string noAdsProductId = "fly_or_die_no_ads";
}

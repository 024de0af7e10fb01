/*
 * Keeps per-session game state in one lazily created object and reads and writes persistent values
 * through PlayerPrefs. The gold total lives only in PlayerPrefs. Counters such as GameTime and
 * AdTime live in memory and start again from their defaults whenever a new GameData is created.
 * The rating prompt uses both kinds of state: SetGameTime counts plays, and isShowEvalute shows
 * the prompt once enough plays have passed and a day has gone by since the last stored prompt
 * time.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class GameData {
	private static	GameData inst = null;
	public static GameData instance{
		get{
			if(inst == null)
			{
				inst = new GameData();

			}
			return inst;
		}
	}

	public iapType currentIapType;
	
	private int GameNumber=21;
	
	private int GameTime=0;


	private bool isfirstGame=true;
	
	private int AdTime=0;
	
	private string ChooseDrgon=string.Empty;

	public string currentLevel = string.Empty;
	
	public void SetGameNumber(int temp)
	{
		GameNumber = temp;
	}

	public int GetGameNumber()
	{
		return GameNumber;
	}

	public void AddGoldNum(int num)
	{
		// A missing key reads as 0, so the first call starts the total from zero.
		int temp = PlayerPrefs.GetInt ("goldnum");
		temp += num;
		PlayerPrefs.SetInt ("goldnum", temp);

	}

	public int GetGoldNum()
	{
		return PlayerPrefs.GetInt ("goldnum");
	}


	public enum iapType{
		IAPID_FULLVERSION, //解除广告
		IAPID_WHEEL,//获取转轮
		IAPID_JUICE,//获取果汁
		IAPID_ICE, //获取冰海
		IAPID_CAKE, //获取蛋糕
		IAPID_PIE, //获取派
	}
	
	public string GetRandomSuccedVoice()
	{
		string[] temp = { "right1","right2","right","right_sound"};
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Length-1.
		return temp[UnityEngine.Random.Range(0, temp.Length)];
	}
	
	public string GetRandomWrongSound()
	{
		string[] temp = {"wrong1","wrong2"};
		return temp[UnityEngine.Random.Range(0,temp.Length)];
	}
	
	public string GetRandomBGmusic()
	{
		string[] temp = { "game_bgm1", "game_bgm2", "game_bgm3","game_bgm4" };
		return temp[UnityEngine.Random.Range(0, temp.Length)];
	}
	
	private float currentGame=2900.0f;
	
	public void SetRectPos(float tempP)
	{
		currentGame=tempP;
	}
	public Vector2 GetContentPos()
	{
		return new Vector2(currentGame,0);
	}




	public bool showAnimation=true;

	public void isShowEvalute()
	{

		// All three conditions must hold. The isEvalute flag must be 0. The stored time must be
		// empty, unparseable or at least a day old. More than two plays must be counted, for
		// example after three SetGameTime calls. When the prompt shows, the counter resets to 0
		// and the current time is saved.
		if (PlayerPrefs.GetInt("isEvalute")==0&&CalculateTime (PlayerPrefs.GetString ("EvaluteTime"))&&GameTime>2) {
			GameTime = 0;
			UIManager.instance.ShowEvalute(GameObject.Find("Canvas").transform);

			PlayerPrefs.SetString ("EvaluteTime", System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss"));

		}



	}
	
	public void SetGameTime()
	{
		GameTime++;
	}
	

	private bool CalculateTime(string time)
	{
		DateTime tempTime;
		if (time == string.Empty|| !DateTime.TryParse(time, out tempTime))
		{
			return true;
		}
		
		TimeSpan passTime = (DateTime.Now - Convert.ToDateTime(time));
		if (passTime.Days < 1)
		{
			return false;
		}
		return true;
	}
	
	public bool GetisFirstGame()
	{
		// Returns true only on the first call for this GameData instance, then false on every
		// later call.
		if (isfirstGame)
		{
			isfirstGame = false;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public void GetAdisShow()
	{
		if (AdTime < 1)
		{
			AdTime++;
		}
		else
		{
			AdTime = 0;
		}
	}
	
	public string GetDrgonName()
	{
		return ChooseDrgon;
	}
	
	public void SetDrgonName(string temp)
	{
		ChooseDrgon = temp;
	}
}

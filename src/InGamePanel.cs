/*
 * Runs the in-game 2D interface of a turn-based ship scene through named GUI quads, text objects
 * and ship materials. Awake looks these up and stores them by position in the ButtonIndex and
 * FontIndex enums. SetInGameInterface takes each game state and rebuilds actionList, the buttons
 * the touch code reads through GetButtonArea, along with texts, backdrops and the dimming
 * blackLayer. Update fades the message texts and moves WaitSetUp and PlayingMsg on to SetUp or
 * Playing once fadeOutTime has passed. The touch handlers drive the option screens, volume bars,
 * name keyboard and ranking, and isShown with a ten-second timer gates the native ShowAds and
 * HideAds calls.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Runtime.InteropServices;

public class InGamePanel : MonoBehaviour
{
	/// <summary>
	/// Time.time when the current timed message began. Update subtracts it to get the elapsed fade
	/// time. SetStaticUI and the WaitSwapPlayer, WaitSetUp and PlayingMsg cases of
	/// SetInGameInterface reset it.
	/// </summary>
	float lastTime = 60f;
	/// <summary>
	/// Full length in seconds of the message fade in Update. WaitSetUp sets it to 3.5 and
	/// PlayingMsg to 1, so 2.5 holds only until one of those states runs.
	/// </summary>
	float fadeOutTime = 2.5f;
	/// <summary>
	/// Left x at which all three volume bars start. RestoreSetting and AdjustBar both reload it
	/// from the INGAME_OPTION_SFX_TOUCH position before using it, so the three bars share one
	/// start.
	/// </summary>
	int barStartX = 203;
	/// <summary>
	/// Bar on which the current touch began. TouchOnOption keeps sending later touch phases to this
	/// bar, even when the finger has left it and the button index is None. SetLastAjust lets other
	/// code set or clear it.
	/// </summary>
	InGamePanel.ButtonIndex lastAdjustBar = ButtonIndex.None;
	/// <summary>
	/// Shift state of the on-screen keyboard. When true, the upper-case rows are drawn. ShiftButton
	/// toggles it, and the InputName case and GetCap read it.
	/// </summary>
	bool cap = true;
	/// <summary>
	/// Name typed on the keyboard. AddString appends to it, DeleteButton trims one character, and
	/// StartButton hands it to PlayerProfile.SetupName.
	/// </summary>
	string playerName = string.Empty;

    /// <summary>
    /// Set by _ShowAds and cleared by _HideAds, whether or not the native call ran. Callers test it
    /// before either call, so each native call happens once per show.
    /// </summary>
    public bool isShown = false;
    /// <summary>
    /// Time.time of the last _ShowAds. Update calls _HideAds once more than 10 seconds have passed
    /// since this moment.
    /// </summary>
    float timeAdsStartShown = 0;


    /// <summary>
    /// Entry points in the native library javabridge. Callers in this class ignore the returned
    /// IntPtr and reach ShowAds, HideAds and UpdateViewTopCenter only after an Android platform
    /// check.
    /// </summary>
    [DllImport ("javabridge")]
    private static extern System.IntPtr ShowAds();

    [DllImport ("javabridge")]
    private static extern System.IntPtr HideAds();

    [DllImport("javabridge")]
    private static extern System.IntPtr UpdateViewTopCenter();

    [DllImport("javabridge")]
    private static extern System.IntPtr SendAppStatRequest_StartApp();

    [DllImport("javabridge")]
    private static extern System.IntPtr SendAppStatRequest_QuitApp();


    /// <summary>
    /// Records the start time and sets isShown even when the native call is skipped. The ten-second
    /// timer in Update and every isShown guard therefore behave the same in the editor and on other
    /// platforms.
    /// </summary>
    public void _ShowAds()
    {
        Debug.Log("Show Ads");

        // The native call needs both the setting switch and the Android player. Both conditions
        // are checked on every call, not cached.
        if (Setting.IsAdmobAdsEnabled && Application.platform == RuntimePlatform.Android)

        {
            ShowAds();
        }

        timeAdsStartShown = Time.time;

        isShown = true;
    }

    /// <summary>
    /// Clears isShown unconditionally, so a later _ShowAds is allowed again even if the native
    /// HideAds was skipped.
    /// </summary>
    void _HideAds()
    {
        Debug.Log("Hide Ads");

        if (Setting.IsAdmobAdsEnabled && Application.platform == RuntimePlatform.Android)
        {
            HideAds();
        }
        isShown = false;

    }

    /// <summary>
    /// Called once, at the end of Awake, and a no-op on every platform other than Android.
    /// </summary>
    void _ShowAdsAtTopCenter()
    {
        Debug.Log("ShowAdsAtTopCenter");
        if (Application.platform == RuntimePlatform.Android)
        {    
            UpdateViewTopCenter();
        }
    }


	/// <summary>
	/// Order must match ButtonIndex. Awake finds each object as "GUI/" plus this name and registers
	/// it at the same index. A mismatch makes access by ButtonIndex, such as
	/// allButton[(int)ButtonIndex.StartButton], reach the wrong button.
	/// </summary>
	string[] buttonName = new string[]
	{
		"ActionBar",
		"ActionPoint",
		"AttackButton",
		"BackButton",
		"DropButton",
		"EndTurn",
		"FireButton",
		"MoveButton",
		"Pause",
		"RotateLeft",
		"RotateRight",
		"StartButton",
		"TopBar",
		"Weapon01",
		"Weapon02",
		"Medal01Back",
		"Medal01",
		"Medal02Back",
		"Medal02",
		"Medal03Back",
		"Medal03",
		"MainButton",
		"BarSFX",
		"BarMusic",
		"BarSen",
		"OptionBack",
		"DeleteButton",
		"ShiftButton",
		"PopupEndTurn"
	};
	/// <summary>
	/// Must follow the order of FontIndex, because Awake finds each entry as "Font/" plus this name
	/// and stores it at the same index. The entry "Pause" is the text object for
	/// FontIndex.PauseText.
	/// </summary>
	string[] FontName = new string[]
	{
		"Text16",
		"Text27",
		"Button",
		"Player1Score",
		"Player2Score",
		"Option",
		"Name",
		"KeyBoard01",
		"KeyBoard02",
		"KeyBoard03",
		"KeyBoard04",
		"Rank5",
		"Rank5Name",
		"Rank5Score",
		"Rank10",
		"Rank10Name",
		"Rank10Score",
		"Text16_2",
		"TurnName",
		"Pause",
		"Loading"
	};
	/// <summary>
	/// Buttons active in the current UI state, rebuilt by SetInGameInterface. Positions matter:
	/// SetPoint dims entries by index, and index 0 is BackButton in every non-empty list except
	/// WaitSwapPlayer and GameEnd, where it is StartButton.
	/// </summary>
	ArrayList actionList;
	/// <summary>
	/// One ActionButton per ButtonIndex value, filled in enum order by Awake and read by casting
	/// the enum to int.
	/// </summary>
	ArrayList allButton;
	/// <summary>
	/// One FontControl per FontIndex value. SetText, SetFontPos and the related setters index into
	/// it by enum value.
	/// </summary>
	ArrayList allFont;
	/// <summary>
	/// Five clones of the ActionPoint quad, one per action-point pip. SetPoint shows the first
	/// actionPoint of them and makes some blink.
	/// </summary>
	GameObject[] pointList;
	/// <summary>
	/// Last UI mode chosen by SetInGameInterface. States such as PlayingMsg, AIPhase, InputName and
	/// ShowRanking leave it unchanged, so SetPoint may see the value of an earlier state.
	/// </summary>
	InGamePanel.InGameUI uiState;
	GUIQuadObj loading;
	GameObject tapToStart;
	/// <summary>
	/// Four digit quads for the score, with index 0 as the most significant digit. MapInt writes
	/// digit place p into index 3 - p.
	/// </summary>
	GUIQuadObj[] score;
	GUIQuadObj[] turn;
	GameObject topBar;
	GameObject bgObject;
	GameObject bgObjectMirror;
	GameObject bgObjectUpper;
	GameObject bgObjectUpperMirror;
	/// <summary>
	/// Which option screen is shown: 0 none, 1 the settings screen with the volume bars, 2 the
	/// screen drawn by DrawBackMenu(true). DrawOption updates it last, after comparing the old
	/// value with the new one.
	/// </summary>
	int currentOptionIndex;
	/// <summary>
	/// True only while option screen 1 is shown. The SetUp and Playing cases skip hiding the
	/// backdrops and Text16 while it is set.
	/// </summary>
	bool optionEnable;
	/// <summary>
	/// UnderBox visibility saved when screen 1 opens from 0 or 2, and put back when screen 1 closes
	/// to 0.
	/// </summary>
	bool drawUnderBox;
	GUIQuadObj barMusic;
	GUIQuadObj barSFX;
	GUIQuadObj barSen;
	/// <summary>
	/// Full-length quads registered as Bar01 to Bar03. Every width calculation uses bar[0].Width as
	/// the 100 percent length.
	/// </summary>
	GUIQuadObj[] bar;
	GameObject underBox;
	GameObject playerBox;
	GUIQuadObj nameBox;
	GUIQuadObj[] rankBG;
	GUIQuadObj rankLine;
	/// <summary>
	/// shipType of the target ship, captured when AttackShip is entered. SetPoint passes it to
	/// ShipData.GetShipSize for the fire cost.
	/// </summary>
	int shipType;
	/// <summary>
	/// Shared materials whose _Transparent float this class sets. Because they are shared
	/// materials, a change reaches every renderer using them. After the first Playing state,
	/// indices 0-4 hold player 1's five ships and 5-9 player 2's.
	/// </summary>
	Material[] mMatShip;
	SceneManager scene;
	bool currentPause = false;
	ShipData shipData;
	TouchController touchController;
	PlayerProfile playerProfile;
	SoundManager soundManager;
	GUITexture blackLayer;
	GUITexture pausePlane;
	Color originalColor;

    /// <summary>
    /// Looks up every scene object the panel needs, by name. GameObject.Find returns null when a
    /// name is missing, and the GetComponent call that follows then throws, so the scene must
    /// contain each path used here.
    /// </summary>
    void Awake()
	{
		// Turns off the OnGUI layout pass for this behaviour, since all drawing here goes through
		// quads and text objects.
		useGUILayout = false;

		
		// When the scene is run directly, fills GameCanvas with fixed values: this scene as the
		// last and next scene, level 3 and a 20-turn limit.
		if(Setting.IS_DIRECT_EXECUTE_SCENE)
		{
			GameCanvas.lastScene = GameCanvas.SCENE_INDEX.INGAME_01;
			GameCanvas.nextScene = GameCanvas.SCENE_INDEX.INGAME_01;
			GameCanvas.nextLevel = 3;
			GameCanvas.turnLimit = 20;
		}
		
		scene = SceneManager.GetInstance();
		
		scene.SetPseudoRandomSeedWithCurrentTime();
		
		// The state stays WaitLoading until TapLoading moves it to WaitSetUp.
		scene.inGameState = SceneManager.GameState.WaitLoading;
		
		shipData = (GameObject.Find("ShipData").GetComponent(typeof(ShipData)) as ShipData);
		touchController = (GameObject.Find("GameScript").GetComponent(typeof(TouchController)) as TouchController);
		playerProfile = PlayerProfile.GetInstance();
		soundManager = SoundManager.GetInstance();
		
		blackLayer = (GameObject.Find("InGameUI/BlackPlane").GetComponent(typeof(GUITexture)) as GUITexture);
		// Only a first value. Start calls DrawLoading, which makes the layer fully opaque.
		blackLayer.color = new Color(0, 0, 0, 0.4f);
		pausePlane = (GameObject.Find("InGameUI/PausePlane").GetComponent(typeof(GUITexture)) as GUITexture);

        actionList = new ArrayList();
		allButton = new ArrayList();
		
		// PopupEndTurn is the last index of buttonName and ButtonIndex. Adding a button needs the
		// array, the enum and this bound changed together.
		for (int i = 0; i <= (int)ButtonIndex.PopupEndTurn; i++)
		{
			InGamePanel.ActionButton actionButton = new InGamePanel.ActionButton();
			actionButton.actionButton = GameObject.Find("GUI/" + this.buttonName[i]);
			actionButton.actionIndex = i;
			actionButton.quadObj = (actionButton.actionButton.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj);
			actionButton.buttonControl = (actionButton.actionButton.GetComponent(typeof(ButtonControl)) as ButtonControl);
			if (actionButton.buttonControl)
			{
				actionButton.buttonControl.SetButtonIndex(i);
			}

			allButton.Add(actionButton);
		}
		
		// Fonts are fetched under "Font/" in FontName order, so allFont[i] is the object for
		// FontIndex i.
		allFont = new ArrayList();
		// Loading is the last index of FontName and FontIndex.
		for (int i = 0; i <= (int)FontIndex.Loading; i++)
		{
			FontControl fontControl = (GameObject.Find("Font/" + this.FontName[i]).GetComponent(typeof(FontControl)) as FontControl);
			allFont.Add(fontControl);
		}
		
		// Score01 to Score04 fill indices 0 to 3. The name suffix is index plus one.
		score = new GUIQuadObj[4];
		for (int i = 1; i <= 4; i++)
		{
			score[i - 1] = 
				(GameObject.Find("GUI/Score0" + i).GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj);
		}
		
		turn = new GUIQuadObj[2];
		for (int i = 1; i <= 2; i++)
		{
			turn[i - 1] = 
				(GameObject.Find("GUI/Turn0" + i).GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj);
		}

		// The four backdrop quads are shown and hidden together everywhere in this class.
		bgObject = GameObject.Find("GUI/BG");
		bgObjectMirror = GameObject.Find("GUI/BG_mirror");
		bgObjectUpper = GameObject.Find("GUI/BG_upper");
		bgObjectUpperMirror = GameObject.Find("GUI/BG_uppermirror");

		topBar = GameObject.Find("GUI/TopBar");

		loading = (GameObject.Find("InGameUI/Loading_Option/Loading").GetComponent(typeof(GUIQuadObj)) as GUIQuadObj);
		tapToStart = GameObject.Find("InGameUI/Loading_Option/TapToStart");
		
		// barSFX, barMusic and barSen are the quads whose width shows each level. They are
		// separate objects from the Bar01 to Bar03 buttons stored in bar[].
		barSFX = (GameObject.Find("InGameUI/GUI/Bar01").GetComponent(typeof(GUIQuadObj)) as GUIQuadObj);
		barMusic = (GameObject.Find("InGameUI/GUI/Bar02").GetComponent(typeof(GUIQuadObj)) as GUIQuadObj);
		barSen = (GameObject.Find("InGameUI/GUI/Bar03").GetComponent(typeof(GUIQuadObj)) as GUIQuadObj);

		bar = new GUIQuadObj[3];
		// Bar01 to Bar03 are the objects named BarSFX, BarMusic and BarSen in buttonName, because
		// the array and the enum share positions.
		bar[0] = (allButton[(int)ButtonIndex.Bar01] as InGamePanel.ActionButton).quadObj;
		bar[1] = (allButton[(int)ButtonIndex.Bar02] as InGamePanel.ActionButton).quadObj;
		bar[2] = (allButton[(int)ButtonIndex.Bar03] as InGamePanel.ActionButton).quadObj;

		nameBox = (GameObject.Find("InGameUI/Loading_Option/NameBox").GetComponent(typeof(GUIQuadObj)) as GUIQuadObj);
		rankLine = (GameObject.Find("InGameUI/Loading_Option/RankLine").GetComponent(typeof(GUIQuadObj)) as GUIQuadObj);
		
		// RankBG01 to RankBG06 fill indices 0 to 5. DrawRank and DrawLoading show and hide all six
		// together.
		rankBG = new GUIQuadObj[6];
		for (int i = 1; i <= 6; i++)
		{
			rankBG[i - 1] = 
				(GameObject.Find("InGameUI/Loading_Option/RankBG0" + i).GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj);
		}
		underBox = GameObject.Find("GUI/UnderBox");
		playerBox = GameObject.Find("GUI/PlayerButton");
		
		// These five materials come from the template ships under "Ship/". Each gets _Transparent
		// 1, the same value the Playing state gives the current player's ships.
		mMatShip = new Material[5];
		mMatShip[0] = (GameObject.Find("Ship/ship1_prefab/ship1_Partol_ship").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
		mMatShip[1] = (GameObject.Find("Ship/ship2_prefab/ship2_submarinebody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
		mMatShip[2] = (GameObject.Find("Ship/ship3_prefab/ship3_battleshipBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
		mMatShip[3] = (GameObject.Find("Ship/ship4_prefab/ship4_destroyeBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
		mMatShip[4] = (GameObject.Find("Ship/ship5_prefab/ship5_CarrierBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
		
		mMatShip[0].SetFloat("_Transparent", 1f);
		mMatShip[1].SetFloat("_Transparent", 1f);
		mMatShip[2].SetFloat("_Transparent", 1f);
		mMatShip[3].SetFloat("_Transparent", 1f);
		mMatShip[4].SetFloat("_Transparent", 1f);
		// Clearing the field makes the first Playing state in SetInGameInterface see null and
		// build the ten per-player materials.
		mMatShip = null;

		_ShowAdsAtTopCenter();

    }
	
	/// <summary>
	/// Start runs after every Awake, so allButton is filled by now. The loading screen opens in its
	/// tap-to-start form.
	/// </summary>
	void Start()
	{
		this.DrawLoading(true, true);
		this.pointList = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// Each clone copies the ActionPoint object with its components. SetPoint later reads
			// both GUIQuadObj and ButtonControl from every clone. The pips are placed at
			// INGAME_POINT01 + i, which relies on those five UI_INDEX values being consecutive.
			this.pointList[i] = (GameObject)UnityEngine.Object.Instantiate((allButton[(int)ButtonIndex.ActionPoint] as InGamePanel.ActionButton).actionButton);
			(this.pointList[i].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_POINT01 + i));
		}
	}
	
	/// <summary>
	/// Shows the HUD that stays up during play: top bar, Pause, EndTurn, action point, player box,
	/// score and turn digits. It then resizes the volume bars from saved settings and restarts the
	/// message timer.
	/// </summary>
	public void SetStaticUI()
	{
		GameObject obj = GameObject.Find("InGameUI/Loading_Option");
		// Only the z of Loading_Option changes, to -1. Its x and y stay as they were.
		obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, -1f);

		(topBar.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
		(allButton[(int)ButtonIndex.Pause] as InGamePanel.ActionButton).quadObj.Visible = true;
		(allButton[(int)ButtonIndex.EndTurn] as InGamePanel.ActionButton).quadObj.Visible = true;
		(allButton[(int)ButtonIndex.ActionPoint] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_ACTION_PT));
		(playerBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;

		this.ShowScore(true);
		this.ShowTurn(true);

		for (int i = 1; i <= 4; i++)
		{
			// Places the score digits at INGAME_SCORE01 and the three UI_INDEX values after it, so
			// those four values must be consecutive. The turn digits below rely on the same rule
			// from INGAME_TURN01.
			score[i - 1].SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_SCORE01 + (i - 1)));
		}
		for (int i = 1; i <= 2; i++)
		{
			turn[i - 1].SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_TURN01 + (i - 1)));
		}

		RestoreSetting();
		lastTime = Time.time; 
	}
	
	/// <summary>
	/// Has three modes. With enable and start, it shows the loading screen with a tap-to-start
	/// prompt and sets WaitLoading. With enable alone, it shows the loading text and hides almost
	/// every HUD item. Without enable, it hides the loading quad, the prompt and the text.
	/// </summary>
	public void DrawLoading(bool enable, bool start)
	{
		// Does nothing before the loading quad has been found. Unity's implicit bool also treats a
		// destroyed quad as missing.
		if (!loading) return;
		
		if (enable)
		{
			loading.Visible = true;
			// A fully opaque black layer covers the scene while loading is shown. The backdrops
			// and OptionBack are hidden under it.
			blackLayer.color = new Color(0f, 0f, 0f, 1f);

			(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as
			 GUIQuadObj).Visible = false;
			(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
			 GUIQuadObj).Visible = false;

			(allButton[(int)ButtonIndex.OptionBack] as InGamePanel.ActionButton).quadObj.Visible = false;

			// Both enabled modes place the Loading text at the LOADING_MAINMENU position, even
			// though only the second mode fills it in.
			SetFontPos(FontIndex.Loading, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.LOADING_MAINMENU));
			if (start)
			{
				// The tap-to-start form leaves the Loading text empty and disabled, and shows the
				// TapToStart quad with its scale change on.
				scene.SetGameState(SceneManager.GameState.WaitLoading);
				SetText(FontIndex.Loading, string.Empty);
				SetFontEnabled(FontIndex.Loading, false);
				
				(tapToStart.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
				(tapToStart.GetComponent(typeof(ButtonControl)) as ButtonControl).SetScaleChange(true, true);
			}
			else
			{
				// ClearAllFont empties only the fonts up to TurnName. The Loading text is then
				// turned back on and given the loading string.
				ClearAllFont();
				SetFontEnabled(FontIndex.Loading, true);
				SetText(FontIndex.Loading, TextBuilder.GetText(TextBuilder.TEXT_STRING.LOADING));

				(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.Visible = false;
				(allButton[(int)ButtonIndex.BackButton] as InGamePanel.ActionButton).quadObj.Visible = false;
				this.ShowScore(false);
				this.ShowTurn(false);
				this.ShowTurnName(false);
				(playerBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
				
				// Hides button quads up to the medals. The option and keyboard buttons after
				// Medal03 are handled by their own screens.
				for (int i = 0; i <= (int)ButtonIndex.Medal03; i++)
				{
					(allButton[i] as InGamePanel.ActionButton).quadObj.Visible = false;
				}
				
				// Hides all five action-point pips. SetPoint shows them again when the next state
				// is drawn.
				for (int i = 0; i < 5; i++)
				{
					(this.pointList[i].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
				}
				rankLine.Visible = false;
				for (int i = 1; i <= 6; i++)
				{
					rankBG[i - 1].Visible = false;
				}
			}
		}
		else
		{
			loading.Visible = false;
			(tapToStart.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			SetText(FontIndex.Loading, string.Empty);
			SetFontEnabled(FontIndex.Loading, false);
		}
	}
	
	/// <summary>
	/// Leaves the tap-to-start screen. It assigns the state field directly, while DrawLoading
	/// changes state through scene.SetGameState.
	/// </summary>
	public void TapLoading()
	{
		DrawLoading(false, false);
		scene.inGameState = SceneManager.GameState.WaitSetUp;
		
		SetText(FontIndex.Text16, string.Empty);
	}
	
	public void SaveLastState()
	{
		if (!currentPause)
		{
		}
	}
	
	public void RestoreLastState()
	{
	}
	
	public bool GetPause()
	{
		return currentPause;
	}
	
	/// <summary>
	/// Pausing darkens pausePlane to opaque black and shows the pause text. Resuming clears both.
	/// currentPause is updated first, so GetPause reflects the new value.
	/// </summary>
	public void DrawPause(bool enable)
	{
		// The pause text is drawn on PauseText over the dark pause plane.
		print(enable);
		currentPause = enable;

		if (enable)
		{
			pausePlane.color = new Color(0f, 0f, 0f, 1f);
			SetText(FontIndex.PauseText, TextBuilder.GetText(TextBuilder.TEXT_STRING.PAUSE));
		}
		else
		{
			SetText(FontIndex.PauseText, string.Empty);
			pausePlane.color = new Color(0f, 0f, 0f, 0f);
		}
	}
	
	/// <summary>
	/// Returns currentOptionIndex, which is 0, 1 or 2, rather than a bool.
	/// </summary>
	public int GetOptionEnable()
	{
		return currentOptionIndex;
	}
	
	/// <summary>
	/// Moves between the option screens. The texts and bar quads follow the new index, and the
	/// backdrops and buttons follow the pair of old and new indices. Handled pairs are 0 or 2 to 1,
	/// 1 to 0, and 1 to 2. Other pairs, such as 0 to 2 or 2 to 0, change only texts, bars and
	/// blackLayer. currentOptionIndex is written last, because the branches below read the old
	/// value.
	/// </summary>
	public void DrawOption(int newOptionIndex)
	{
		// Screen 1 lays out the option text, the return-button text, the OptionMain button and the
		// three volume bar quads at their touch positions.
		if (newOptionIndex == 1)
		{
			optionEnable = true;
			SetFontPos(FontIndex.Option, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.OPTION_CHOICES));
			SetText(FontIndex.Option, TextBuilder.GetText(TextBuilder.TEXT_STRING.OPTION_CHOICES));

			SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.OPTION_RETURN_BUTTON));
			SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.OPTION_RETURN_BUTTON));

			(allButton[(int)ButtonIndex.OptionMain] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_OPTION_RETURN_BUTTON));
			barSFX.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_OPTION_SFX_TOUCH));
			barMusic.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_OPTION_MUSIC_TOUCH));
			barSen.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_OPTION_SEN_TOUCH));
		}
		else
		{
			optionEnable = false;
			SetText(FontIndex.Option, string.Empty);
			SetText(FontIndex.Text16, string.Empty);
		}
		// The three full-length bars and the three level bars show only while screen 1 is open.
		// Any other index hides them.
		bar[0].Visible = optionEnable;
		bar[1].Visible = optionEnable;
		bar[2].Visible = optionEnable;
		barMusic.Visible = optionEnable;
		barSFX.Visible = optionEnable;
		barSen.Visible = optionEnable;
		if (currentOptionIndex == 0 || currentOptionIndex == 2)
		{
			if (newOptionIndex == 1)
			{
				(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					true;
				(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj).Visible = true;
				(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					true;
				(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj).Visible = true;


				// Saves UnderBox's visibility before hiding it, so closing to 0 can restore it.
				// Coming from screen 2 saves whatever visibility UnderBox has at that moment.
				drawUnderBox = (underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible;
				(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					false;
				// Hides the current state's action buttons while the options cover them, and
				// resets their tints.
				ActiveButton(false);
				(allButton[(int)ButtonIndex.OptionMain] as InGamePanel.ActionButton).quadObj.Visible = true;
				(allButton[(int)ButtonIndex.OptionBack] as InGamePanel.ActionButton).quadObj.Visible = true;
				(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.Visible = false;
				
				// Coming back from screen 2 replaces the quit message with the return-button text
				// and clears the Button font.
				if (this.currentOptionIndex == 2)
				{
					DrawBackMenu(false);
				}
			}
		}
		else if (this.currentOptionIndex == 1)
		{
			if (newOptionIndex == 0)
			{
				(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					false;
				(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj).Visible = false;
				(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					false;
				(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj).Visible = false;
				(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					this.drawUnderBox;
				// Closing to 0 shows the state's action buttons again and hides all three option
				// buttons. SetPoint then redoes the pip and tint state that ActiveButton(false)
				// had reset.
				ActiveButton(true);
				(allButton[(int)ButtonIndex.OptionMain] as InGamePanel.ActionButton).quadObj.Visible = false;
				(allButton[(int)ButtonIndex.OptionBack] as InGamePanel.ActionButton).quadObj.Visible = false;
				(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.Visible = false;

				SetPoint();

				float width;
				GUIQuadObj temp = null;
				for (int i = 0; i <= 2; i++)
				{
					if (i == 0)
					{
						temp = this.barSFX;
					}
					else if (i == 1)
					{
						temp = this.barMusic;
					}
					else if (i == 2)
					{
						temp = this.barSen;
					}
					width = temp.Width;
					
					// Saves each level as a percentage of the full bar. For example, a level quad
					// 75 wide on a 150-wide bar stores Floor(75 / 150 * 100) = 50. The loop index
					// is cast to GAME_SETTING_FIELD, so the first three values of that enum must
					// be SFX, music and Sen in this order.
					playerProfile.SetGameSetting((PlayerProfile.GAME_SETTING_FIELD)i, (int)Mathf.Floor(width / bar[0].Width * 100));
					
				}
			}
			else if (newOptionIndex == 2)
			{
				(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					true;
				(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj).Visible = true;
				(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					true;
				(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj).Visible = true;
				DrawBackMenu(true);
				ActiveButton(false);
				(allButton[(int)ButtonIndex.OptionMain] as InGamePanel.ActionButton).quadObj.Visible = false;
				(allButton[(int)ButtonIndex.OptionBack] as InGamePanel.ActionButton).quadObj.Visible = true;
				(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.Visible = true;

			}
		}
		// Any open screen dims the scene to 0.4 alpha. Closing to 0 sets alpha 0, even when the
		// game state had set a dim of its own.
		if (newOptionIndex > 0)
		{
			blackLayer.color = new Color(0f, 0f, 0f, 0.4f);
		}
		else
		{
			blackLayer.color = new Color(0f, 0f, 0f, 0f);
		}
		currentOptionIndex = newOptionIndex;
	}
	
	/// <summary>
	/// Always writes the BACK_MENU_CONFIRM text into the Button font first. With draw false, it
	/// clears that text again and shows the return-button message in Text16. With draw true, the
	/// confirm text stays and Text16 shows the quit message.
	/// </summary>
	public void DrawBackMenu(bool draw)
	{
		SetText(FontIndex.Button, TextBuilder.GetText(TextBuilder.TEXT_STRING.BACK_MENU_CONFIRM));
		SetFontPos(FontIndex.Button, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.BACK_MENU_CONFIRM));
		if (draw)
		{
			SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.BACK_MENU_QUIT_GAME_MSG));
			SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.BACK_MENU_QUIT_GAME_MSG));
		}
		else
		{
			SetText(FontIndex.Button, string.Empty);
			SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.BACK_MENU_RETURN_BUTTON));
			SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.BACK_MENU_RETURN_BUTTON));
		}
	}
	
	/// <summary>
	/// Resizes the three level quads from the saved percentages. For example, a setting of 40 on a
	/// 200-wide bar gives width (int)(200 * 40 / 100) = 80. The quad is then centred at barStartX +
	/// 40, so its left edge sits at barStartX.
	/// </summary>
	public void RestoreSetting()
	{
		GUIQuadObj temp = null;
		for (int i = 0; i <= 2; i++)
		{
			if (i == 0)
			{
				temp = this.barSFX;
			}
			else if (i == 1)
			{
				temp = this.barMusic;
			}
			else if (i == 2)
			{
				temp = this.barSen;
			}
			barStartX = (int)InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_OPTION_SFX_TOUCH).x;
			temp.Width = (int)(bar[0].Width * playerProfile.GetGameSetting((PlayerProfile.GAME_SETTING_FIELD)i) / 100f);
			temp.Location = new Vector2(barStartX + temp.Width / 2, temp.Location.y);
		}
	}
	
	/// <summary>
	/// Routes touches while options can be open. Pause opens screen 1 from 0 or 2 and closes it
	/// from 1. OptionBack steps 1 to 0 or 2 to 1. OptionMain opens screen 2. StartButton leaves for
	/// the main menu. The three bars and None feed AdjustBar.
	/// </summary>
	public void TouchOnOption(InGamePanel.ButtonIndex buttonIndex, Touch lastTouch)
	{
		switch (buttonIndex)
		{
		case InGamePanel.ButtonIndex.Pause:
			if (currentOptionIndex == 0 || currentOptionIndex == 2)
			{
				DrawOption(1);
			}
			else if (currentOptionIndex == 1)
			{
				DrawOption(0);
			}
			soundManager.PlayTrack(SoundManager.Track.UIArrow);
			break;
		case InGamePanel.ButtonIndex.Bar01:
		case InGamePanel.ButtonIndex.Bar02:
		case InGamePanel.ButtonIndex.Bar03:
			// Only a Began touch picks the bar. Later phases reuse lastAdjustBar, so a drag that
			// started on one bar keeps moving that bar even when reported on another.
			if (lastTouch.phase == TouchPhase.Began)
			{
				lastAdjustBar = buttonIndex;
			}

			AdjustBar(lastAdjustBar, lastTouch);
			break;
			
		case InGamePanel.ButtonIndex.OptionBack:
			if (currentOptionIndex == 1)
			{
				DrawOption(0);
			}
			else if (currentOptionIndex == 2)
			{
				DrawOption(1);
			}
			soundManager.PlayTrack(SoundManager.Track.UIArrow);
			break;
		case InGamePanel.ButtonIndex.OptionMain:
			DrawOption(2);
			soundManager.PlayTrack(SoundManager.Track.UIArrow);
			break;
		case InGamePanel.ButtonIndex.StartButton:
			if (isShown)
            {
                _HideAds();
            }
            // Clears the ad state first if needed, then changes scene. StartButton is shown here
            // only on screen 2 and on the ranking screen.
            scene.SwitchScene(GameCanvas.SCENE_INDEX.MAINMENU);
			break;
		case InGamePanel.ButtonIndex.None:
			// A touch reported off every button still adjusts the last bar chosen, which keeps
			// dragging past the bar's ends working.
			if (lastAdjustBar != InGamePanel.ButtonIndex.None)
			{
				AdjustBar(lastAdjustBar, lastTouch);
			}
			break;
		}
	}
	
	/// <summary>
	/// Sets the chosen level quad from the touch x. Moved gives pos.x - barStartX, clamped to 0
	/// through bar[0].Width and then divided by Scale.x. Began gives Min(pos.x - barStartX,
	/// bar[0].Width), with no lower clamp and no scaling. Other phases keep the width. For example,
	/// barStartX 200, touch x 290, bar 150 and scale 1 give width 90, centre 245 and volume 90 /
	/// 150 = 0.6.
	/// </summary>
	public void AdjustBar(InGamePanel.ButtonIndex index, Touch lastTouch)
	{
		GUIQuadObj temp = null;
		if (index == InGamePanel.ButtonIndex.Bar01)
		{
			temp = this.barSFX;
		}
		else if (index == InGamePanel.ButtonIndex.Bar02)
		{
			temp = this.barMusic;
		}
		else if (index == InGamePanel.ButtonIndex.Bar03)
		{
			temp = this.barSen;
		}
		Vector2 pos = lastTouch.position;

		
		// On an iPhone player whose model string is exactly "iPhone", the touch is mapped into a
		// 480 by 320 space. For example, on a 960-wide screen ratW is 0.5, so touch x 600 becomes
		// 300.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{	
			int width = Screen.width;
			int height = Screen.height;
			float ratW = 480 / Convert.ToSingle(width);
			float ratH = 320 / Convert.ToSingle(height);

			if(iPhoneSettings.model == "iPhone")
			{
				pos.x = pos.x * ratW;
				pos.y = pos.y * ratH;
			}
		}
		
		barStartX = (int)InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_OPTION_SFX_TOUCH).x;
		float currentBarWidth = temp.Width;
		if (lastTouch.phase == TouchPhase.Moved)
		{
			// The two currentBarWidth terms cancel, so this is simply pos.x - barStartX.
			currentBarWidth = currentBarWidth + (pos.x - this.barStartX - currentBarWidth);
			currentBarWidth = Mathf.Max(0f, currentBarWidth);
			currentBarWidth = Mathf.Min(currentBarWidth, bar[0].Width) / temp.Scale.x;
			temp.Width = (int)currentBarWidth;
		}
		else if (lastTouch.phase == TouchPhase.Began)
		{
			temp.Width = (int)Mathf.Min(pos.x - this.barStartX, bar[0].Width);
		}
		// Centres the quad half its scaled width right of barStartX, so its left edge stays on the
		// bar start.
		temp.Location = new Vector2(this.barStartX + Mathf.CeilToInt(temp.Width / 2) * temp.Scale.x, temp.Location.y);

		currentBarWidth = temp.Width;
		// Only Bar01 and Bar02 change a volume, as the fraction of the full bar. Bar03 changes
		// only its quad width.
		if (index == InGamePanel.ButtonIndex.Bar01)
		{
			soundManager.SetMasterVolume(SoundManager.SoundType.SFX, currentBarWidth / bar[0].Width);
		}
		else if (index == InGamePanel.ButtonIndex.Bar02)
		{
			soundManager.SetMasterVolume(SoundManager.SoundType.BGMusic, currentBarWidth / bar[0].Width);
		}
	}
	
	public void SetLastAjust(InGamePanel.ButtonIndex index)
	{
		lastAdjustBar = index;
	}
	
	/// <summary>
	/// Handles the keyboard's special keys. Delete removes the last character, if there is one.
	/// Shift flips cap and redraws the four rows. Start saves the name to the profile and moves the
	/// state to ShowRanking.
	/// </summary>
	public void TouchInputName(InGamePanel.ButtonIndex index, Touch lastTouch)
	{
		switch (index)
		{
		case InGamePanel.ButtonIndex.DeleteButton:
			if (playerName.Length > 0)
			{
				playerName = playerName.Substring(0, playerName.Length - 1);
				SetText(FontIndex.Name, playerName);
			}
			break;
		case InGamePanel.ButtonIndex.ShiftButton:
			cap = !cap;
			if (cap)
			{
				SetText(FontIndex.KeyBoard01, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW1));
				SetText(FontIndex.KeyBoard02, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW2));
				SetText(FontIndex.KeyBoard03, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW3));
				SetText(FontIndex.KeyBoard04, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW4));
			}
			else
			{
				SetText(FontIndex.KeyBoard01, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW1));
				SetText(FontIndex.KeyBoard02, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW2));
				SetText(FontIndex.KeyBoard03, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW3));
				SetText(FontIndex.KeyBoard04, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW4));
			}
			break;
		case InGamePanel.ButtonIndex.StartButton:
            playerProfile.SetupName(playerName);
            // The ShowRanking case of SetInGameInterface clears the keyboard texts, hides the
            // keyboard buttons and calls DrawRank.
            scene.SetGameState(SceneManager.GameState.ShowRanking);
            break;
		}
	}
	
	public bool GetCap()
	{
		return cap;
	}
	
	/// <summary>
	/// Appends the text of a key to the name, then redraws it. The length check runs before
	/// appending, so a name of 7 characters plus a 2-character string ends at 9.
	/// </summary>
	public void AddString(string addString)
	{
		if (playerName.Length >= 8) return;
		playerName += addString;
		SetText(FontIndex.Name, playerName);
	}
	
	/// <summary>
	/// Any touch on the ranking screen returns to the main menu. The index and touch are not read.
	/// </summary>
	public void TouchRank(int index, Touch lastTouch)
	{
		scene.SwitchScene(GameCanvas.SCENE_INDEX.MAINMENU);
	}
	
	/// <summary>
	/// Saves the ranking, then draws the backdrops, the rank line, all six rank backgrounds and the
	/// top ten entries. The StartButton is shown at INGAME_RANK_BUTTON, where TouchRank handles it.
	/// </summary>
	public void DrawRank(bool enable)
	{
		playerProfile.SaveRanking();
		
		(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
		(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
			true;
		(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
		(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible
= true;
		
		rankLine.Visible = true;
		SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.RANKING));
		SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.RANKING));

		for (int i = 1; i <= 6; i++)
		{
			rankBG[i - 1].Visible = true;
		}
		PlayerProfile.Profile p;
		
		string rankNumber = string.Empty;
		string name = string.Empty;
		string score = string.Empty;
		// Builds one newline-joined string per column for ranks 1 to 5, such as
		// "1.\n2.\n3.\n4.\n5.\n". Each column is one text object, so rows line up only when every
		// field takes a single line.
		for (int i = 0; i < 5; i++)
		{
			p = playerProfile.GetRanking(i);
			rankNumber = rankNumber + (i + 1) + ".\n";
			name = name + p.name + "\n";
			score = score + p.score + "\n";
		}
		SetText(FontIndex.Rank5, rankNumber);
		SetFontPos(FontIndex.Rank5, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_RANK_NUM1));
		SetText(FontIndex.Rank5Name, name);
		SetFontPos(FontIndex.Rank5Name, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_RANK_NAME1));
		SetText(FontIndex.Rank5Score, score);
		SetFontPos(FontIndex.Rank5Score, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_RANK_SCORE1));
		
		rankNumber = string.Empty;
		name = string.Empty;
		score = string.Empty;
		// Builds the same three columns for ranks 6 to 10, placed at the second set of text
		// positions.
		for (int i = 5; i < 10; i++)
		{
			p = playerProfile.GetRanking(i);
			rankNumber = rankNumber + (i + 1) + ".\n";
			name = name + p.name + "\n";
			score = score + p.score + "\n";
		}
		SetText(FontIndex.Rank10, rankNumber);
		SetFontPos(FontIndex.Rank10, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_RANK_NUM2));
		SetText(FontIndex.Rank10Name, name);
		SetFontPos(FontIndex.Rank10Name, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_RANK_NAME2));
		SetText(FontIndex.Rank10Score, score);
		SetFontPos(FontIndex.Rank10Score, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_RANK_SCORE2));

		(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.Visible = true;
		(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_RANK_BUTTON));
	}
	
	/// <summary>
	/// Runs every frame. It exits the app on Android Escape, hides the native ad view after ten
	/// seconds, and runs the message fade for PlayingMsg and WaitSetUp.
	/// </summary>
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// GetKey is true for as long as the key is held. The early return skips the rest of
			// the frame once Quit has been requested.
			if (Input.GetKey(KeyCode.Escape))
			{
				Application.Quit();
				return;
			}
		}

        if (isShown)
        {
            if (Time.time - timeAdsStartShown > 10)
            {
                _HideAds();
            }
        }

		switch (scene.inGameState)
		{
		case SceneManager.GameState.WaitSwapPlayer:
			break;
		// Trace with fadeOutTime 3.5. Up to 1.75 s nothing changes. After that, text alpha is
		// Lerp(1, 0, t - 1.75), which reaches 0 at 2.75 s because Lerp clamps its t. From 2.8 s
		// the black layer fades from 0.4, and after 3.5 s the texts are reset and the state moves
		// on. With fadeOutTime 1, text alpha has only fallen to 0.5 when the state moves on at 1
		// s.
		case SceneManager.GameState.PlayingMsg:
		case SceneManager.GameState.WaitSetUp:
			float currentTime = Time.time - lastTime;
			if (currentTime > fadeOutTime)
			{
				// Puts the faded texts and the PopupEndTurn quad back to full alpha, so the next
				// message set on them appears opaque.
				SetFontColor(FontIndex.Text16, new Color(1f, 1f, 1f, 1f));
				SetFontColor(FontIndex.Text16_2, new Color(1f, 1f, 1f, 1f));
				SetFontColor(FontIndex.Text27, new Color(1f, 1f, 1f, 1f));
		
				Color temp = (allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.Tint;
				(allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.Tint = new Color(temp.r, temp.g, temp.b, 1f);
				
				// PlayingMsg always goes on to Playing. WaitSetUp goes to Playing if setup is
				// finished and to SetUp otherwise. Each path shows the ad view if it is not
				// already up.
				if (scene.inGameState == SceneManager.GameState.PlayingMsg)
				{
					scene.SetGameState(SceneManager.GameState.Playing);

                    if (!isShown)
                     {
                        _ShowAds();
                     }
                }
				else
				{
					if (scene.GetFinishSetup())
					{
						scene.SetGameState(SceneManager.GameState.Playing);
                        if (!isShown)
                        {
                            _ShowAds();
                        }
                    }
					else
					{
						scene.SetGameState(SceneManager.GameState.SetUp);
                        if (!isShown)
                        {
                            _ShowAds();
                        }
                    }
				}
			}
			else if (currentTime > fadeOutTime * 0.5f)
			{
				// The fade length is not scaled by fadeOutTime. Text always takes one second from
				// the halfway point to reach alpha 0.
				float alpha = Mathf.Lerp(1f, 0f, currentTime - fadeOutTime * 0.5f);
				SetFontColor(FontIndex.Text16, new Color(1f, 1f, 1f, alpha));
				SetFontColor(FontIndex.Text16_2, new Color(1f, 1f, 1f, alpha));
				SetFontColor(FontIndex.Text27, new Color(1f, 1f, 1f, alpha));
		
				Color temp = (allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.Tint;
				(allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.Tint = new Color(temp.r, temp.g, temp.b, alpha);
				if (currentTime > fadeOutTime * 0.8f)
				{
					// The black layer starts fading at 80 percent of fadeOutTime, also over one
					// unscaled second. A fade cut short leaves some dim, which the next state's
					// SetInGameInterface case can overwrite.
					alpha = Mathf.Lerp(0.4f, 0f, currentTime - fadeOutTime * 0.8f);
					blackLayer.color = new Color(0f, 0f, 0f, alpha);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Redraws the interface for a game state. It first hides the previous actionList and resets
	/// its tints. The case then fills a new list with texts and visibility. Afterwards it updates
	/// the pips, tints Pause and EndTurn, and shows the new list. Cases that do not replace
	/// actionList, such as PlayingMsg and ShowRanking, show the old list again.
	/// </summary>
	public void SetInGameInterface(SceneManager.GameState inGameState)
	{
		ActiveButton(false);
		// The turn-name label is refreshed on every state change, so it always follows the current
		// phase.
		ShowTurnName(true);
		switch (inGameState)
		{
		case SceneManager.GameState.WaitSwapPlayer:
			Debug.Log("WaitSwapPlayer");

			// Waiting between turns offers StartButton and BackButton over the full backdrop with
			// a 0.4 dim.
			uiState = InGamePanel.InGameUI.WaitSwapPlayer;
			actionList = new ArrayList();
			actionList.Add(this.allButton[(int)ButtonIndex.StartButton]);
			actionList.Add(this.allButton[(int)ButtonIndex.BackButton]);
			(actionList[1] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_BACK_BUTTON));

			(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
			(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				true;
			(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				true;
			(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
			 GUIQuadObj).Visible = true;
			(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			blackLayer.color = new Color(0f, 0f, 0f, 0.4f);
			// player is the current player's number, counting from 1, and otherPlayer the other's.
			// For example, phase 0 gives 1 and 2, and phase 1 gives 2 and 1.
			int player = (int)scene.GetCurrentPhase() + 1;
			int otherPlayer = ((int)scene.GetCurrentPhase() + 1) % 2 + 1;
			string text;
			// After setup, battle mode shows the turn-over message with both player numbers.
			// Single mode shows END_TURN if action points remain and COMP_TURN if none remain.
			// During battle setup, the message names the other player's turn: the Player1 phase
			// shows the PLAYER2 text. Single-mode setup shows SETUP_END_MSG.
			if (scene.GetFinishSetup())
			{
				if (scene.GetPlayMode() == SceneManager.Mode.Battle)
				{
					text = TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_TURN_OVER_MSG);
					// Fills the placeholders with player numbers. For example, phase 1 writes "2"
					// for %1 and "1" for %2.
					text = text.Replace("%1", string.Empty + player);
					text = text.Replace("%2", string.Empty + otherPlayer);
					SetText(FontIndex.Text16, text);
					SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_TURN_OVER_MSG));
				}
				else if (scene.GetActionPoint() > 0)
				{
					SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_END_TURN));
					SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_END_TURN));
				}
				else
				{
					SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_COMP_TURN));
					SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_COMP_TURN));
				}
			}
			else if (scene.GetPlayMode() == SceneManager.Mode.Battle)
			{
				if (scene.GetCurrentPhase() == SceneManager.Phase.Player1)
				{
					SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_BATTLE_PLAYER2_TURN));
					SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_BATTLE_PLAYER2_TURN));
				}
				else
				{
					SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_BATTLE_PLAYER1_TURN));
					SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_BATTLE_PLAYER1_TURN));
				}
			}
			else
			{
				SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_SETUP_END_MSG));
				SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_SETUP_END_MSG));
				(allButton[(int)ButtonIndex.AttackButton] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 1f);
			}
			SetText(FontIndex.Button, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_TURN_BUTTON));
			SetFontPos(FontIndex.Button, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_TURN_BUTTON));
			// Update's WaitSwapPlayer case does nothing, so this text stays until a later state
			// replaces it.
			lastTime = Time.time;
			break;


        // Both states hide the ad view, PopupEndTurn and the backdrops, clear the texts and leave
        // an empty button list. Only FirstPlaying keeps a 0.4 dim.
        case SceneManager.GameState.FirstPlaying:
		case SceneManager.GameState.SwapPlayer:
			Debug.Log("FirstPlaying||SwapPlayer"); 
            if (isShown) {
                _HideAds();
            }
           
			
			uiState = InGamePanel.InGameUI.SwapPlayer;
			(allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.Visible = false;

			(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				false;
			(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				false;
			(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
			 GUIQuadObj).Visible = false;

			if (inGameState == SceneManager.GameState.FirstPlaying)
			{
				blackLayer.color = new Color(0f, 0f, 0f, 0.4f);
			}
			else
			{
				blackLayer.color = new Color(0f, 0f, 0f, 0f);
			}
			actionList = new ArrayList();
			SetText(FontIndex.Text16, string.Empty);
			SetText(FontIndex.Text16_2, string.Empty);
			SetText(FontIndex.Button, string.Empty);
			break;
		case SceneManager.GameState.WaitSetUp:
			Debug.Log("WaitSetUp"); 

			// Shows the setup message over a 0.4 dim and restarts the 3.5 s fade. Update then
			// moves the state to SetUp or Playing.
			uiState = InGamePanel.InGameUI.WaitSetUp;
			actionList = new ArrayList();
			(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				false;
			(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				false;
			(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
			 GUIQuadObj).Visible = false;
			blackLayer.color = new Color(0f, 0f, 0f, 0.4f);
			fadeOutTime = 3.5f;
			if (scene.GetPlayMode() == SceneManager.Mode.Battle)
			{
				// While setup is unfinished, the PopupEndTurn quad is placed at INGAME_END_TURN
				// and shown. In battle mode the first message names the current player.
				if (!scene.GetFinishSetup())
				{
					(allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_END_TURN));
					(allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.Visible = true;
					// This reuses player, declared in the WaitSwapPlayer case. Switch sections
					// share one scope, so player is only assigned here, not carried over.
					player = (int)scene.GetCurrentPhase() + 1;
					text = TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_BATTLE_SETUP_BEGIN_MSG1);
					// For example, in the Player2 phase player is 2, so %1 becomes "2".
					text = text.Replace("%1", string.Empty + player);
					SetText(FontIndex.Text16, text);
					SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_BATTLE_SETUP_BEGIN_MSG1));
					SetText(FontIndex.Text16_2, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_BATTLE_SETUP_BEGIN_MSG2));
					SetFontPos(FontIndex.Text16_2, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_BATTLE_SETUP_BEGIN_MSG2));
				}
				else
				{
					SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_BATTLE_SETUP_END_MSG));
					SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_BATTLE_SETUP_END_MSG));
				}
			}
			else if (!scene.GetFinishSetup())
			{
				SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_SETUP_BEGIN_MSG1));
				SetText(FontIndex.Text16_2, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_SETUP_BEGIN_MSG2));
				(allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_END_TURN));
				(allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.Visible = true;
				SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_SETUP_BEGIN_MSG1));
				SetFontPos(FontIndex.Text16_2, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_SETUP_BEGIN_MSG2));
			}
			else
			{
				SetText(FontIndex.Text16, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_SETUP_END_MSG));
				SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_SETUP_END_MSG));
			}
			lastTime = Time.time;
			break;

        case SceneManager.GameState.SetUp:
			Debug.Log("Setup"); 
            // Setup mode removes the dim, PopupEndTurn and UnderBox. While option screen 1 is
            // open, the backdrops and Text16 are left alone so the options stay drawn.
            uiState = InGamePanel.InGameUI.SetUp;
			SetText(FontIndex.Text16_2, string.Empty);
			SetText(FontIndex.Button, string.Empty);
			actionList = new ArrayList();
			if (!optionEnable)
			{
				(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
				(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					false;
				(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					false;
				(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj).Visible = false;
				SetText(FontIndex.Text16, string.Empty);
			}
			blackLayer.color = new Color(0f, 0f, 0f, 0f);
			(allButton[(int)ButtonIndex.PopupEndTurn] as InGamePanel.ActionButton).quadObj.Visible = false;
			// Only this case checks underBox before use. The other cases assume Awake found it.
			if (underBox)
			{
				(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					false;
			}
			break;
		// Shows YOUR_TURN in Text27 over a 0.4 dim and starts a 1-second fade. Update then moves
		// on to Playing. actionList and uiState are left as they were.
		case SceneManager.GameState.PlayingMsg:
			blackLayer.color = new Color(0f, 0f, 0f, 0.4f);
			SetText(FontIndex.Text27, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_YOUR_TURN));
			SetFontPos(FontIndex.Text27, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_YOUR_TURN));
			lastTime = Time.time;
			fadeOutTime = 1f;
			break;
        case SceneManager.GameState.Playing:
			Debug.Log("Playing"); 

            // Normal play has no action buttons listed. The texts are cleared and UnderBox is
            // hidden.
            uiState = InGamePanel.InGameUI.Normal;
			SetText(FontIndex.Text16, string.Empty);
			SetText(FontIndex.Text27, string.Empty);
			SetText(FontIndex.Button, string.Empty);
			actionList = new ArrayList();
			(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			
			// Only the first Playing state finds the field null, after Awake cleared it. The
			// per-player ship objects named here must exist by then. Each of the ten materials
			// starts at _Transparent 1.
			if (mMatShip == null)
			{
				mMatShip = new Material[10];
				mMatShip[0] = (GameObject.Find("ship1_player1_0/ship1_Partol_ship").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[1] = (GameObject.Find("ship2_player1_1/ship2_submarinebody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[2] = (GameObject.Find("ship3_player1_2/ship3_battleshipBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[3] = (GameObject.Find("ship4_player1_3/ship4_destroyeBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[4] = (GameObject.Find("ship5_player1_4/ship5_CarrierBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[5] = (GameObject.Find("ship1_player2_0/ship1_Partol_ship").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[6] = (GameObject.Find("ship2_player2_1/ship2_submarinebody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[7] = (GameObject.Find("ship3_player2_2/ship3_battleshipBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[8] = (GameObject.Find("ship4_player2_3/ship4_destroyeBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				mMatShip[9] = (GameObject.Find("ship5_player2_4/ship5_CarrierBody").GetComponent(typeof(MeshRenderer)) as MeshRenderer).sharedMaterial;
				
				for (int k = 0; k < 10; k++)
				{
					mMatShip[k].SetFloat("_Transparent", 1f);
				}
			}
			// Resets the current player's five materials to 1, undoing the 0.5 set by
			// TargetShipFull.
			if (scene.GetCurrentPhase() == SceneManager.Phase.Player1)
			{
				mMatShip[0].SetFloat("_Transparent", 1f);
				mMatShip[1].SetFloat("_Transparent", 1f);
				mMatShip[2].SetFloat("_Transparent", 1f);
				mMatShip[3].SetFloat("_Transparent", 1f);
				mMatShip[4].SetFloat("_Transparent", 1f);
			}
			else
			{
				mMatShip[5].SetFloat("_Transparent", 1f);
				mMatShip[6].SetFloat("_Transparent", 1f);
				mMatShip[7].SetFloat("_Transparent", 1f);
				mMatShip[8].SetFloat("_Transparent", 1f);
				mMatShip[9].SetFloat("_Transparent", 1f);
			}
			if (!optionEnable)
			{
				(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
				(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					false;
				(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
					false;
				(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
				 GUIQuadObj).Visible = false;
				SetText(FontIndex.Text16, string.Empty);
			}
			blackLayer.color = new Color(0f, 0f, 0f, 0f);
			break;
		case SceneManager.GameState.TargetShipMove:
			// Move target: the list is Back, Move, Attack, with Attack half-transparent. SetPoint
			// later dims index 2 again, so the list order has to stay the same.
			uiState = InGamePanel.InGameUI.TargetShipMove;
			(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
			actionList = new ArrayList();
			actionList.Add(this.allButton[(int)ButtonIndex.BackButton]);
			actionList.Add(allButton[(int)ButtonIndex.MoveButton]);
			actionList.Add(allButton[(int)ButtonIndex.AttackButton]);
			(actionList[2] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
				(actionList[0] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_ACTION_BACK));

			(actionList[0] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 1f);
			SetText(FontIndex.Button, string.Empty);
			break;
		case SceneManager.GameState.TargetShipFull:
			// Full target: the list is Back, Move, Attack. If the target has sunk, Move and Attack
			// are dimmed. Weapon01 is placed at INGAME_ACTION_WEAPON even though it is not in this
			// list.
			uiState = InGamePanel.InGameUI.TargetShipFull;
			(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
			actionList = new ArrayList();
			actionList.Add(allButton[(int)ButtonIndex.BackButton]);
			actionList.Add(allButton[(int)ButtonIndex.MoveButton]);
			(allButton[(int)ButtonIndex.BackButton] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_ACTION_BACK));
			actionList.Add(allButton[(int)ButtonIndex.AttackButton]);
				(allButton[(int)ButtonIndex.Weapon01] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_ACTION_WEAPON));
			if ((scene.GetTargetShip().GetComponent(typeof(ShipController)) as ShipController).GetState() == ShipController.ShipState.ShipSink)
			{
				(actionList[1] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
				(actionList[2] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
			}
			// Dims all five of the current player's ships to 0.5, then puts the target back to 1
			// by matching its object name. These indices are built by the Playing case, which must
			// have run first. A target name matching none of the five leaves all five dimmed.
			if (scene.GetCurrentPhase() == SceneManager.Phase.Player1)
			{
				mMatShip[0].SetFloat("_Transparent", 0.5f);
				mMatShip[1].SetFloat("_Transparent", 0.5f);
				mMatShip[2].SetFloat("_Transparent", 0.5f);
				mMatShip[3].SetFloat("_Transparent", 0.5f);
				mMatShip[4].SetFloat("_Transparent", 0.5f);
				if (scene.GetTargetShip().name == "ship1_player1_0")
				{
					mMatShip[0].SetFloat("_Transparent", 1f);
				}
				else if (scene.GetTargetShip().name == "ship2_player1_1")
				{
					mMatShip[1].SetFloat("_Transparent", 1f);
				}
				else if (scene.GetTargetShip().name == "ship3_player1_2")
				{
					mMatShip[2].SetFloat("_Transparent", 1f);
				}
				else if (scene.GetTargetShip().name == "ship4_player1_3")
				{
					mMatShip[3].SetFloat("_Transparent", 1f);
				}
				else if (scene.GetTargetShip().name == "ship5_player1_4")
				{
					mMatShip[4].SetFloat("_Transparent", 1f);
				}
			}
			else
			{
				mMatShip[5].SetFloat("_Transparent", 0.5f);
				mMatShip[6].SetFloat("_Transparent", 0.5f);
				mMatShip[7].SetFloat("_Transparent", 0.5f);
				mMatShip[8].SetFloat("_Transparent", 0.5f);
				mMatShip[9].SetFloat("_Transparent", 0.5f);
				if (scene.GetTargetShip().name == "ship1_player2_0")
				{
					mMatShip[5].SetFloat("_Transparent", 1f);
				}
				else if (scene.GetTargetShip().name == "ship2_player2_1")
				{
					mMatShip[6].SetFloat("_Transparent", 1f);
				}
				else if (scene.GetTargetShip().name == "ship3_player2_2")
				{
					mMatShip[7].SetFloat("_Transparent", 1f);
				}
				else if (scene.GetTargetShip().name == "ship4_player2_3")
				{
					mMatShip[8].SetFloat("_Transparent", 1f);
				}
				else if (scene.GetTargetShip().name == "ship5_player2_4")
				{
					mMatShip[9].SetFloat("_Transparent", 1f);
				}
			}
			break;
		case SceneManager.GameState.MoveShip:
			// Move mode: the list is Back, Drop, RotateRight, RotateLeft. SetPoint treats index 1,
			// Drop, as the move that costs a point.
			uiState = InGamePanel.InGameUI.MoveShip;
			actionList = new ArrayList();
			actionList.Add(allButton[(int)ButtonIndex.BackButton]);
			actionList.Add(allButton[(int)ButtonIndex.DropButton]);
			actionList.Add(allButton[(int)ButtonIndex.RotateRight]);
			actionList.Add(allButton[(int)ButtonIndex.RotateLeft]);
			(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
			break;
		case SceneManager.GameState.SelectWeapon:
			// Weapon choice: the list is Back, Weapon01, Weapon02, with Weapon01 placed at
			// INGAME_ACTION_MOVE.
			uiState = InGamePanel.InGameUI.SelectWeapon;
			actionList = new ArrayList();
			actionList.Add(allButton[(int)ButtonIndex.BackButton]);
			actionList.Add(allButton[(int)ButtonIndex.Weapon01]);
				(allButton[(int)ButtonIndex.Weapon01] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_ACTION_MOVE));
			actionList.Add(allButton[(int)ButtonIndex.Weapon02]);
			(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
			break;
		case SceneManager.GameState.AttackShip:
			uiState = InGamePanel.InGameUI.AttackShip;
			// Keeps the target's shipType for SetPoint's fire cost. The list order is Back, Fire,
			// Weapon01, Weapon02, and SetPoint dims indices 2 and 3 by position.
			shipType = (scene.GetTargetShip().GetComponent(typeof(ShipController)) as ShipController).shipType;
			actionList = new ArrayList();
			actionList.Add(allButton[(int)ButtonIndex.BackButton]);
			actionList.Add(allButton[(int)ButtonIndex.FireButton]);
			actionList.Add(allButton[(int)ButtonIndex.Weapon01]);
				(allButton[(int)ButtonIndex.Weapon01] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_ACTION_MOVE));
			actionList.Add(allButton[(int)ButtonIndex.Weapon02]);
			(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
			break;
		case SceneManager.GameState.BombFlying:
			uiState = InGamePanel.InGameUI.BombFlying;
			actionList = new ArrayList();
			(underBox.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			break;
		// The AI turn hides the ad view, the backdrops, the dim, the buttons and the texts.
		case SceneManager.GameState.AIPhase:
            if (isShown)
            {
                _HideAds();
            }

            (bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				false;
			(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				false;
			(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
			 GUIQuadObj).Visible = false;
			blackLayer.color = new Color(0f, 0f, 0f, 0f);

			actionList = new ArrayList();
			
			SetText(FontIndex.Text16, string.Empty);
			SetText(FontIndex.Button, string.Empty);
			break;
		case SceneManager.GameState.GameEnd:
			// The end screen lists only StartButton, shows the backdrops with a 0.4 dim, and gives
			// Text27 its own colour.
			uiState = InGamePanel.InGameUI.GameEnd;
			actionList = new ArrayList();
			text = string.Empty;
			actionList = new ArrayList();
			actionList.Add(allButton[(int)ButtonIndex.StartButton]);
			(bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
			(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				true;
			(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				true;
			(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
			 GUIQuadObj).Visible = true;
			blackLayer.color = new Color(0f, 0f, 0f, 0.4f);
			SetText(FontIndex.Button, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_END_GAME_BUTTON));
			SetFontPos(FontIndex.Button, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_END_GAME_BUTTON));
			SetFontColor(FontIndex.Text27, new Color(1f, 0.82f, 0f, 1f));

			// A winPlayer of 0 or 1 names the winner. Any other value is handled as a draw.
			int winPlayer = (int)scene.GetWinPlayer();
			int winnerNumber = winPlayer + 1;
			if (scene.GetPlayMode() == SceneManager.Mode.Single)
			{
				if (winPlayer < 2 && winPlayer >= 0)
				{
					int[] medalList = scene.GetMedalList();
					int medalCount = scene.GetMedalCount();
					// Medals are shown only when the player, index 0, wins with at least one
					// medal. A computer win or a medal count of 0 takes the no-medal branch.
					if (medalCount > 0 && winPlayer == 0)
					{
						text = TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_CONGRATULATION) + "!\n";
						text += TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_YOU_HAVE_WON);
						soundManager.PlayTrack(SoundManager.Track.Medal);
						for (int k = 0; k < 3; k++)
						{
							// Each medal k has a back slot at Medal01Back + 2k and its medal at
							// the next index. medalList[k] picks one of the two. For example, k =
							// 1 with medalList[1] = 1 gives 15 + 1 + 2 = 18, which is Medal02.
							// Values other than 0 or 1 reach another slot.
							GetQuadObj((int)ButtonIndex.Medal01Back + medalList[k] + k * 2).Visible = true;
						}
						if (medalCount == 1)
						{
							text += TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_SINGLE_MEDAL);
							SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_SINGLE_MEDAL));
						}
						else
						{
							text += TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_MULTI_MEDAL);
							SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_MULTI_MEDAL));
						}
					}
					else
					{
						text += TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_NO_MEDAL);
						SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_NO_MEDAL));
						for (int k = 0; k < 3; k++)
						{
							// Without medals, all three back slots are shown: indices 15, 17 and
							// 19.
							GetQuadObj((int)ButtonIndex.Medal01Back + k * 2).Visible = true;
						}
					}
					if (winPlayer == 0)
					{
						SetText(FontIndex.Text27, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_YOU_WIN));
						SetFontPos(FontIndex.Text27, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_YOU_WIN));
                    }
					else
					{
						SetText(FontIndex.Text27, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_YOU_LOSE));
						SetFontPos(FontIndex.Text27, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_YOU_LOSE));
					}
				}
				else
				{
					SetText(FontIndex.Text27, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_DRAW_GAME));
					SetFontPos(FontIndex.Text27, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_DRAW_GAME));
					text += TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_NO_MEDAL);
					SetFontPos(FontIndex.Text16, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_NO_MEDAL));
					for (int k = 0; k < 3; k++)
					{
						GetQuadObj((int)ButtonIndex.Medal01Back + k * 2).Visible = true;
					}
				}
				string scoreText = TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_PLAYER_SCORE);
				scoreText = scoreText.Replace("%1", "1");
				// Single mode pads the score to four digits, so 37 shows as "0037". Battle mode
				// below appends the raw number.
				scoreText += scene.GetScore(SceneManager.Phase.Player1).ToString("d4");
				SetText(FontIndex.Player1Score, scoreText);
				SetFontPos(FontIndex.Player1Score, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_PLAYER_SCORE));
				SetText(FontIndex.Text16, text);
			}
			else
			{
				// Battle mode names the winner as winnerNumber, which is winPlayer + 1. A draw
				// shows PLAYER_DRAW. Both players' scores follow.
				if (winPlayer < 2 && winPlayer >= 0)
				{
					string winText = TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_PLAYER_WIN);
					winText = winText.Replace("%1", string.Empty + winnerNumber);
					SetText(FontIndex.Text27, winText);
					SetFontPos(FontIndex.Text27, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_PLAYER_WIN));
				}
				else
				{
					winPlayer++;
					SetText(FontIndex.Text27, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_PLAYER_DRAW));
					SetFontPos(FontIndex.Text27, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_PLAYER_DRAW));
				}
				string scoreText = TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_PLAYER_SCORE);
				scoreText = scoreText.Replace("%1", "1");
				scoreText += scene.GetScore(SceneManager.Phase.Player1);
				SetText(FontIndex.Player1Score, scoreText);
				SetFontPos(FontIndex.Player1Score, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_BATTLE_PLAYER1_SCORE));
				scoreText = TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_PLAYER_SCORE);
				scoreText = scoreText.Replace("%1", "2");
				scoreText += scene.GetScore(SceneManager.Phase.Player2);
				SetText(FontIndex.Player2Score, scoreText);
				SetFontPos(FontIndex.Player2Score, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_BATTLE_PLAYER2_SCORE));
			}
			break;
		// Name entry clears the end-screen texts, hides all six medal quads and enables
		// touchController. It then shows the name box and the Start, Shift and Delete buttons.
		case SceneManager.GameState.InputName:
			SetText(FontIndex.Text16, string.Empty);
			SetText(FontIndex.Text27, string.Empty);
			SetText(FontIndex.Player1Score, string.Empty);
			SetText(FontIndex.Player2Score, string.Empty);
			actionList = new ArrayList();
			for (int i = 0; i < 3; i++)
			{
				GetQuadObj((int)ButtonIndex.Medal01Back + i * 2).Visible = false;
				GetQuadObj((int)ButtonIndex.Medal01 + i * 2).Visible = false;
			}
			touchController.enabled = true;
            
            (bgObject.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
			(bgObjectMirror.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				true;
			(bgObjectUpper.GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible =
				true;
			(bgObjectUpperMirror.GetComponent(typeof(GUIQuadObj)) as
			 GUIQuadObj).Visible = true;
			SetFontPos(FontIndex.Name, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.KEY_NAME));
			SetText(FontIndex.Button, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_INPUT_BUTTON));
			SetFontPos(FontIndex.Button, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_INPUT_BUTTON));
			nameBox.Visible = true;
			(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.Visible = true;
			(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_INPUT_BUTTON));
			(allButton[(int)ButtonIndex.ShiftButton] as InGamePanel.ActionButton).quadObj.Visible = true;
			(allButton[(int)ButtonIndex.DeleteButton] as InGamePanel.ActionButton).quadObj.Visible = true;
			// The row texts follow cap, but all four rows are placed at the lower-case positions,
			// so both cases share one layout.
			if (cap)
			{
				SetText(FontIndex.KeyBoard01, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW1));
				SetText(FontIndex.KeyBoard02, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW2));
				SetText(FontIndex.KeyBoard03, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW3));
				SetText(FontIndex.KeyBoard04, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW4));
			}
			else
			{
				SetText(FontIndex.KeyBoard01, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW1));
				SetText(FontIndex.KeyBoard02, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW2));
				SetText(FontIndex.KeyBoard03, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW3));
				SetText(FontIndex.KeyBoard04, TextBuilder.GetText(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW4));
			}
			SetFontPos(FontIndex.KeyBoard01, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW1));
			SetFontPos(FontIndex.KeyBoard02, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW2));
			SetFontPos(FontIndex.KeyBoard03, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW3));
			SetFontPos(FontIndex.KeyBoard04, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW4));
			break;
		// Clears the keyboard and hides its buttons and name box. DrawRank then shows the
		// StartButton again at INGAME_RANK_BUTTON, replacing the position set here.
		case SceneManager.GameState.ShowRanking:
			SetText(FontIndex.Name, string.Empty);
			SetText(FontIndex.KeyBoard01, string.Empty);
			SetText(FontIndex.KeyBoard02, string.Empty);
			SetText(FontIndex.KeyBoard03, string.Empty);
			SetText(FontIndex.KeyBoard04, string.Empty);
			(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.Visible = false;
			(allButton[(int)ButtonIndex.StartButton] as InGamePanel.ActionButton).quadObj.SetPos(InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_INPUT_BUTTON));
			(allButton[(int)ButtonIndex.ShiftButton] as InGamePanel.ActionButton).quadObj.Visible = false;
			(allButton[(int)ButtonIndex.DeleteButton] as InGamePanel.ActionButton).quadObj.Visible = false;
			nameBox.Visible = false;
			DrawRank(true);
			break;
		}
		// Every state except name entry refreshes the action-point pips.
		if (inGameState != SceneManager.GameState.InputName)
		{
			SetPoint();
		}
		// Pause and EndTurn are half-transparent whenever GetPauseEndValid is false for the
		// current scene state.
		if (!GetPauseEndValid())
		{
			(allButton[(int)ButtonIndex.Pause] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
			(allButton[(int)ButtonIndex.EndTurn] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
		}
		else
		{
			(allButton[(int)ButtonIndex.Pause] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 1f);
			(allButton[(int)ButtonIndex.EndTurn] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 1f);
		}
		// Shows whatever list the case left in actionList. An empty list shows nothing.
		ActiveButton(true);
	}
	
	/// <summary>
	/// Takes a raw index into allButton, so callers can compute offsets such as the medal slots.
	/// The quad is looked up again from the GameObject rather than read from quadObj.
	/// </summary>
	public GUIQuadObj GetQuadObj(int index)
	{
		return ((allButton[index] as InGamePanel.ActionButton).actionButton.GetComponent(typeof(GUIQuadObj)) as
		GUIQuadObj);
	}
	
	/// <summary>
	/// Shows one pip per action point, capped at five. Zero or fewer points hide all five. The top
	/// cost pips blink as a preview, and buttons the player cannot afford are dimmed.
	/// </summary>
	public void SetPoint()
	{
		int actionPoint = scene.GetActionPoint();
		int cost = 1;
		if (uiState == InGamePanel.InGameUI.AttackShip)
		{
			// Firing a non-bomb weapon costs the ship's size in points. Moving and bombing cost 1.
			// The top cost visible points blink to preview it.
			if ((scene.GetTargetShip().GetComponent(typeof(ShipController)) as ShipController).GetCurrentWeapon() != ShipController.MineWeapon.Bomb)
			{
				cost = shipData.GetShipSize(shipType);
			}
		}
		// For example, 3 points in AttackShip with a ship size of 2 shows pips 0 to 2 and blinks
		// pips 1 and 2. In MoveShip, cost stays 1, so only the last pip blinks.
		for (int i = 0; i < 5; i++)
		{
			if (i < actionPoint)
			{
				(pointList[i].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = true;
				(pointList[i].GetComponent(typeof(ButtonControl)) as ButtonControl).SetAlphaChange(false);
				if (uiState == InGamePanel.InGameUI.MoveShip)
				{
					// Blinks the last cost points. For example, 4 points and cost 2 blink points at
					// indices 2 and 3.
					if (i > actionPoint - 1 - cost)
					{
						(pointList[i].GetComponent(typeof(ButtonControl)) as ButtonControl).SetAlphaChange(true);
					}
				}
				else if (uiState == InGamePanel.InGameUI.AttackShip && i > actionPoint - 1 - cost)
				{
					(pointList[i].GetComponent(typeof(ButtonControl)) as ButtonControl).SetAlphaChange(true);
				}
			}
			else
			{
				(pointList[i].GetComponent(typeof(GUIQuadObj)) as GUIQuadObj).Visible = false;
			}
		}
		// With no points left during Playing, EndTurn starts its scale change and every listed
		// button except index 0 is dimmed.
		if (actionPoint <= 0 && scene.inGameState == SceneManager.GameState.Playing)
		{
			((allButton[(int)ButtonIndex.EndTurn] as InGamePanel.ActionButton).actionButton.GetComponent(typeof(ButtonControl)) as ButtonControl).SetScaleChange(true,
				false);
			int button = 1;
			while (button < actionList.Count)
			{
				(actionList[button] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
				button++;
			}
		}
		else
		{
			// Otherwise each state dims the unaffordable choice by list position. MoveShip dims
			// Drop at below 1 point. AttackShip dims Weapon02 when points are below the ship size,
			// or Weapon01 when at most 1 point remains. TargetShipFull dims Move once the target
			// has any hit. TargetShipMove always dims Attack.
			if (uiState == InGamePanel.InGameUI.MoveShip)
			{
				if (actionPoint < 1)
				{
					(actionList[1] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
				}
			}
			else if (uiState == InGamePanel.InGameUI.AttackShip)
			{
				// For example, a ship size of 3 with 2 points dims Weapon02. A ship size of 1 with
				// 1 point passes this check and dims Weapon01 instead.
				if (actionPoint < shipData.GetShipSize(shipType))
				{
					(actionList[3] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
				}
				else if (actionPoint <= 1)
				{
					(actionList[2] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
				}
			}
			else if (uiState == InGamePanel.InGameUI.TargetShipFull)
			{
				if ((scene.GetTargetShip().GetComponent(typeof(ShipController)) as ShipController).GetShipHit().Count != 0)
				{
					(actionList[1] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
				}
			}
			else if (uiState == InGamePanel.InGameUI.TargetShipMove)
			{
				(actionList[2] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 0.5f);
			}
			((allButton[(int)ButtonIndex.EndTurn] as InGamePanel.ActionButton).actionButton.GetComponent(typeof(ButtonControl)) as ButtonControl).SetScaleChange(false,
				false);
		}
	}
	
	/// <summary>
	/// Shows or hides every listed button. Hiding also resets their tint to opaque, so the next
	/// state starts undimmed. BackButton's tint is reset in both directions whenever a list exists,
	/// and a null list is skipped.
	/// </summary>
	public void ActiveButton(bool enable)
	{
		if (actionList != null)
		{
			for (int i = 0; i < actionList.Count; i++)
			{
				(actionList[i] as InGamePanel.ActionButton).quadObj.Visible = enable;
				if (!enable)
				{
					(actionList[i] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 1f);
				}
			}
			(allButton[(int)ButtonIndex.BackButton] as InGamePanel.ActionButton).quadObj.Tint = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	/// <summary>
	/// Returns the list object itself. SetInGameInterface assigns a new ArrayList on each change,
	/// so a caller holding the old reference keeps the previous state's buttons.
	/// </summary>
	public ArrayList GetButtonArea()
	{
		return actionList;
	}
	
	/// <summary>
	/// Writes a number into the digit quads, least significant place first, after making them
	/// visible. The score takes four places and the turn two.
	/// </summary>
	public void MapInt(bool isScore, int number)
	{
		int place = 0;
		if (isScore)
		{
			this.ShowScore(true);
			place = 0;
			while (place < 4)
			{
				// Extracts the digit at position place. For number=1234 and place=2, 1234 % 1000 =
				// 234, and Floor(234/100) = 2. Digits fill the array from the right, at index 3 -
				// place. Any value of 10000 or more loses its high digits, because only four places
				// are shown.
				int digit = number % (int)Mathf.Pow(10f, place + 1);
				if (place > 0)
				{
					digit = Mathf.FloorToInt(digit / Mathf.Pow(10f, place));
				}
				MapDigit(true, 3 - place, digit);
				place++;
			}
		}
		else
		{
			this.ShowTurn(true);
			place = 0;
			// For the turn, 7 gives turn[1] = 7 and turn[0] = 0, and 123 shows as 23.
			while (place < 2)
			{
				int digit = number % (int)Mathf.Pow(10f, place + 1);
				if (place > 0)
				{
					digit = Mathf.FloorToInt(digit / Mathf.Pow(10f, place));
				}
				MapDigit(false, 1 - place, digit);
				place++;
			}
		}
	}
	
	/// <summary>
	/// Sets one digit quad to show number, choosing its UV by resolution. Resolutions not listed
	/// here leave the quad unchanged.
	/// </summary>
	public void MapDigit(bool isScore, int digi, int number)
	{
		GUIQuadObj temp;
		if (isScore)
		{
			temp = score[digi];
		}
		else
		{
			temp = turn[digi];
		}
		// These branches treat the digits as one strip of equal-width cells from
		// INGAME_DIGIT_CHAR_INIT_UV. For example, width 12 and digit 3 move the UV x by 36.
		if (Version.BestFitResolution == SupportedResolution.HD)
		{
            Vector2 pos = InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_DIGIT_CHAR_INIT_UV);
            pos.x = pos.x + temp.Width * number;
			temp.UV = pos;
		}
		else if (Version.BestFitResolution == SupportedResolution.LR)
		{
		    Vector2 pos = InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_DIGIT_CHAR_INIT_UV);
            pos.x = pos.x + temp.Width * number;
			temp.UV = pos;
		}
        else if (Version.BestFitResolution == SupportedResolution.MR)
        {
            Vector2 pos = InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_DIGIT_CHAR_INIT_UV);
            pos.x = pos.x + temp.Width * number;
            temp.UV = pos;
        }
        else if (Version.BestFitResolution == SupportedResolution.FULLHD || Version.BestFitResolution == SupportedResolution.IOSHD)
        {
            // These resolutions use a fixed table of UV, width and height per digit, so the quad's
            // size changes with the digit. A number outside 0 to 9 matches no case and leaves the
            // quad unchanged.
            switch (number)
            {
                case 0:
                    temp.UV = new Vector2(251, 396);
                    temp.Width = 17;
                    temp.Height = 17;
                    break;
                case 1:
                    temp.UV = new Vector2(269, 396);
                    temp.Width = 10;
                    temp.Height = 17;
                    break;
                case 2:
                     temp.UV = new Vector2(281, 396);
                     temp.Width = 15;
                    temp.Height = 17;
                   break;
                case 3:
                    temp.UV = new Vector2(297, 396);
                    temp.Width = 14;
                    temp.Height = 17;
                    break;
                case 4:
                    temp.UV = new Vector2(312, 396);
                    temp.Width = 15;
                    temp.Height = 17;
                    break;
                case 5:
                    temp.UV = new Vector2(329, 396);
                    temp.Width = 14;
                    temp.Height = 17;
                    break;
                case 6:
                    temp.UV = new Vector2(344, 396);
                    temp.Width = 16;
                    temp.Height = 17;
                    break;
                case 7:
                    temp.UV = new Vector2(360, 396);
                    temp.Width = 14;
                    temp.Height = 17;
                    break;
                case 8:
                    temp.UV = new Vector2(375, 396);
                    temp.Width = 14;
                    temp.Height = 17;
                    break;
                case 9:
                    temp.UV = new Vector2(390, 396);
                    temp.Width = 16;
                    temp.Height = 17;
                    break;
            }
        }
        else if (Version.BestFitResolution == SupportedResolution.WIDEHD)
        {
            switch (number)
            {
                case 0:
                    temp.UV = new Vector2(251, 396);
                    temp.Width = 17;
                    temp.Height = 17;
                    break;
                case 1:
                    temp.UV = new Vector2(269, 396);
                    temp.Width = 10;
                    temp.Height = 17;
                    break;
                case 2:
                    temp.UV = new Vector2(281, 396);
                    temp.Width = 15;
                    temp.Height = 17;
                    break;
                case 3:
                    temp.UV = new Vector2(297, 396);
                    temp.Width = 14;
                    temp.Height = 17;
                    break;
                case 4:
                    temp.UV = new Vector2(312, 396);
                    temp.Width = 15;
                    temp.Height = 17;
                    break;
                case 5:
                    temp.UV = new Vector2(329, 396);
                    temp.Width = 14;
                    temp.Height = 17;
                    break;
                case 6:
                    temp.UV = new Vector2(344, 396);
                    temp.Width = 16;
                    temp.Height = 17;
                    break;
                case 7:
                    temp.UV = new Vector2(360, 396);
                    temp.Width = 14;
                    temp.Height = 17;
                    break;
                case 8:
                    temp.UV = new Vector2(375, 396);
                    temp.Width = 14;
                    temp.Height = 17;
                    break;
                case 9:
                    temp.UV = new Vector2(390, 396);
                    temp.Width = 16;
                    temp.Height = 17;
                    break;
            }
        }
        else if (Version.BestFitResolution == SupportedResolution.IOSLR)
        {
            Vector2 pos = InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_DIGIT_CHAR_INIT_UV);
            pos.x = pos.x + temp.Width * number;
            temp.UV = pos;
        }
    }
	
	/// <summary>
	/// Toggles all four score digit quads together.
	/// </summary>
	public void ShowScore(bool enable)
	{
		for (int i = 0; i < 4; i++)
		{
			score[i].Visible = enable;
		}
	}
	
	/// <summary>
	/// Toggles both turn digit quads together.
	/// </summary>
	public void ShowTurn(bool enable)
	{
		for (int i = 0; i < 2; i++)
		{
			turn[i].Visible = enable;
		}
	}
	
	/// <summary>
	/// Places the turn-name label at the player 1 name position in every mode. Player 1 gets one
	/// colour and the other side another. The second side is labelled as player 2 in battle mode
	/// and as the computer in single mode. Disabling only clears the text.
	/// </summary>
	public void ShowTurnName(bool enable)
	{
		if (enable)
		{
			SetFontPos(FontIndex.TurnName, TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.INGAME_PLAYER1_NAME));
			if (scene.GetPlayMode() == SceneManager.Mode.Battle)
			{
				if (scene.GetCurrentPhase() == SceneManager.Phase.Player1)
				{
					SetText(FontIndex.TurnName, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_PLAYER1_NAME));
					SetFontColor(FontIndex.TurnName, new Color(0.13725491f, 0.7294118f, 0.9764706f, 1f));
				}
				else
				{
					SetFontColor(FontIndex.TurnName, new Color(0.83137256f, 0.011764706f, 0.011764706f, 1f));
					SetText(FontIndex.TurnName, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_PLAYER2_NAME));
				}
			}
			else if (scene.GetCurrentPhase() == SceneManager.Phase.Player1)
			{
				SetText(FontIndex.TurnName, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_PLAYER1_NAME));
				SetFontColor(FontIndex.TurnName, new Color(0.13725491f, 0.7294118f, 0.9764706f, 1f));
			}
			else
			{
				SetFontColor(FontIndex.TurnName, new Color(0.83137256f, 0.011764706f, 0.011764706f, 1f));
				SetText(FontIndex.TurnName, TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_COMP_NAME));
			}
		}
		else
		{
			SetText(FontIndex.TurnName, string.Empty);
		}
	}
	
	/// <summary>
	/// Read at the end of SetInGameInterface to choose the Pause and EndTurn tint.
	/// </summary>
	public bool GetPauseEndValid()
	{
		// Pause and end turn count as valid only for GameState values SetUp through SelectWeapon,
		// excluding MoveShip and PlayingMsg. This relies on the numeric order of
		// SceneManager.GameState, so reordering that enum changes which states allow pausing.
		return scene.inGameState >= SceneManager.GameState.SetUp && scene.inGameState <= SceneManager.GameState.SelectWeapon && scene.inGameState != SceneManager.GameState.MoveShip
		&& scene.inGameState != SceneManager.GameState.PlayingMsg;
	}
	
	/// <summary>
	/// Clears the texts from Text16 through TurnName. PauseText and Loading come after TurnName in
	/// FontIndex, so they keep their text.
	/// </summary>
	public void ClearAllFont()
	{
		for (int i = 0; i <= (int)FontIndex.TurnName; i++)
		{
			SetText((InGamePanel.FontIndex)i, string.Empty);
		}
	}
	
	/// <summary>
	/// Each of these setters indexes allFont by the enum, so they depend on FontName and FontIndex
	/// keeping the same order.
	/// </summary>
	public void SetText(FontIndex fontIndex, string text)
	{
		(allFont[(int)fontIndex] as FontControl).SetText(text);
	}
	
	public void SetFontPos(FontIndex fontIndex, Vector2 pos)
	{
		(allFont[(int)fontIndex] as FontControl).GetTextObject().Position = pos;
	}
	
	public void SetFontLocation(FontIndex fontIndex, Vector2 pos)
	{
		(allFont[(int)fontIndex] as FontControl).GetTextObject().Location = pos;
	}
	
	public void SetFontColor(FontIndex fontIndex, Color ColorValue)
	{
		(allFont[(int)fontIndex] as FontControl).GetTextObject().FontColor = ColorValue;
	}
	
	public void SetFontEnabled(FontIndex fontIndex, bool Enabled)
	{
		(allFont[(int)fontIndex] as FontControl).GetTextObject().Enabled = Enabled;
	}
	
	/// <summary>
	/// Holds one button's GameObject, its index in ButtonIndex, and its quad and control
	/// components. buttonControl is null for objects without a ButtonControl.
	/// </summary>
	public class ActionButton
	{
		public GameObject actionButton;
		
		public int actionIndex;
		
		public GUIQuadObj quadObj;
		
		public ButtonControl buttonControl;
	}
	
	/// <summary>
	/// Positions must match buttonName. Awake's loop stops at PopupEndTurn, so new entries belong
	/// before it or the bound must move.
	/// </summary>
	public enum ButtonIndex
	{
		/// <summary>
		/// Set to -1 so that the first real button is 0, matching the first array slot.
		/// TouchOnOption receives None for touches outside every button.
		/// </summary>
		None = -1,
		ActionBar,
		ActionPoint,
		AttackButton,
		BackButton,
		DropButton,
		EndTurn,
		FireButton,
		MoveButton,
		Pause,
		RotateLeft,
		RotateRight,
		StartButton,
		TopBar,
		Weapon01,
		Weapon02,
		Medal01Back,
		Medal01,
		Medal02Back,
		Medal02,
		Medal03Back,
		Medal03,
		OptionMain,
		Bar01,
		Bar02,
		Bar03,
		OptionBack,
		DeleteButton,
		ShiftButton,
		PopupEndTurn
	}
	
	/// <summary>
	/// Positions must match FontName. Awake's loop stops at Loading, and ClearAllFont stops at
	/// TurnName.
	/// </summary>
	public enum FontIndex
	{
		Text16,
		Text27,
		Button,
		Player1Score,
		Player2Score,
		Option,
		Name,
		KeyBoard01,
		KeyBoard02,
		KeyBoard03,
		KeyBoard04,
		Rank5,
		Rank5Name,
		Rank5Score,
		Rank10,
		Rank10Name,
		Rank10Score,
		Text16_2,
		TurnName,
		PauseText,
		Loading
	}
	
	/// <summary>
	/// UI mode used by SetPoint. Normal is set by the Playing state, and each other value by the
	/// state of the same name.
	/// </summary>
	public enum InGameUI
	{
		WaitSwapPlayer,
		SwapPlayer,
		WaitSetUp,
		SetUp,
		Normal,
		TargetShipMove,
		TargetShipFull,
		MoveShip,
		SelectWeapon,
		AttackShip,
		BombFlying,
		GameEnd
	}
}

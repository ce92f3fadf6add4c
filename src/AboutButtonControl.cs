/*
 * Drives one touch button on a panel with a blinking-alpha or grow-then-shrink pulse effect, and
 * forwards debounced presses to an AboutPanel. Start caches the quad and panel, and stores the
 * resting scale. Update then runs at most one effect per frame, with alpha taking priority over
 * scale. onGUIDown starts a pulse and switches on the button index to change tabs, pages or
 * scenes. SetAlphaChange and SetScaleChange read quadObject, so they need Start to have run first.
 */
using UnityEngine;

 

public class AboutButtonControl : MonoBehaviour
{
	private GUIQuadObj quadObject;
	private GameObject buttonObject;
	/// <summary>
	/// Chooses which branch onGUIDown runs; it is set through SetButtonIndex.
	/// </summary>
	private AboutPanel.About index;

	private bool alphaChange = false;
	private bool fadeDir = false;
	private bool scaleChange = false;
	private bool scaleDown = false;
	private float fadeSpeed = 0.15f;
	private float scaleMax = 1.25f;
	private float scaleMin = 1.0f;
	private Vector2 scaleOriginal = new Vector2();
	private float changeSpeed = 0.07f;

	/// <summary>
	/// Time of the last accepted press, used to drop presses that come within 0.2 seconds of it.
	/// </summary>
	private float m_lastTouchTime;
	
	public AboutPanel currentPanel;
	
	void Awake()
	{
		useGUILayout = false;

	}

	// Use this for initialization
	void Start() {

		buttonObject = this.gameObject;
		quadObject =  (GUIQuadObj) buttonObject.GetComponent( typeof(GUIQuadObj));
		// An inspector-assigned panel is kept; otherwise it is looked up by hierarchy path.
		if(currentPanel==null)
		currentPanel = (AboutPanel) GameObject.Find("UI/About").GetComponent(typeof(AboutPanel));
		// Resting scale that every pulse starts from and returns to.
		scaleOriginal = quadObject.Scale;
	}

	
	// Update is called once per frame
	void Update() {

		if(alphaChange == true)
		{
			Color color = quadObject.Tint;

			// Alpha ping-pongs between 0 and 1 at 0.15 per frame, e.g. 1 to 0.85, 0.70 and on to
			// -0.05 after seven frames, which is clamped to 0 before reversing.
			if(fadeDir == true)
			{
				color.a-=fadeSpeed;
				
				if(color.a <= 0)
				{
					color.a = 0;
					fadeDir = false;
				}
			}
			else
			{
				color.a+=fadeSpeed;
				
				if(color.a >= 1)
				{
					color.a = 1;
					fadeDir = true;
				}
			}
			
			quadObject.Tint = color;
		}
		else if(scaleChange == true)
		{
			Vector2 scale = quadObject.Scale;

			// The shrink step is a fixed 0.056 per axis per frame, not scaled by the original size
			// as the grow step is.
			if(scaleDown == true)
			{
				scale -= new Vector2(1,1)*changeSpeed*0.8f;
				// Either axis reaching the resting size snaps back and ends the pulse.
				if(scale.x <= scaleOriginal.x || scale.y <= scaleOriginal.y)
				{
					scale = scaleOriginal;
					scaleDown = false;
					scaleChange = false;
				}
			}
			else
			{

				// Grows by 7% of the resting size per frame by default, so 1.0 goes to 1.07, 1.14,
				// 1.21 and 1.28, which is clamped to 1.25 before shrinking starts.
				scale += scaleOriginal*changeSpeed;
				if(scale.x >= scaleOriginal.x*1.25f || scale.y >= scaleOriginal.y*1.25f)
				{
					scale = scaleOriginal*1.25f;
					
					
					
					scaleDown = true;
				}
			}


			quadObject.Scale = scale;
			// SetScaleChange yields exactly 0.95 or 0.9 when the resting x scale is 1, and then a
			// finished pulse restarts at once, so the button keeps pulsing.
			if(scaleChange == false && (scaleMin == 0.95f || scaleMin == 0.9f))
			{
				scaleChange = true;
			}
		}
	}
	
	/// <summary>
	/// Also resets alpha to fully opaque, so a disabled blink does not leave the button partly
	/// faded.
	/// </summary>
	public void SetAlphaChange(bool enable) 
	{ 
		alphaChange = enable;
		Color color = quadObject.Tint;
		color.a = 1;			
		quadObject.Tint = color;
	}
	/// <summary>
	/// Restarts from the resting scale and slows the pulse to 1% per frame.
	/// </summary>
	public void SetScaleChange(bool enable, int page) 
	{ 
		scaleChange = enable;
		scaleMax = scaleOriginal.x;
		scaleMin = 0.95f*scaleOriginal.x;
		quadObject.Scale = scaleOriginal;
		changeSpeed = 0.01f;
		if(page == 3)
		{
			scaleMin = 0.9f*scaleOriginal.x;
		}
	}
	
	public void SetButtonIndex(AboutPanel.About _index) { index = _index; }
	public void onGUIDown(Touch pTouch)
	{
		// Debounce: presses within 0.2 seconds of the last accepted one are ignored.
		if(Time.time - m_lastTouchTime < 0.2)return;
		m_lastTouchTime = Time.time;
		if(pTouch.tapCount > 0)
		scaleChange = true;
		
		switch(index)
		{
			case AboutPanel.About.BackButton:
			{
				// Back from the MoreGame tab returns to the About tab; from any other tab it hides
				// the panel, goes to the main menu and resets the tutorial page.
				if(currentPanel.GetTab() ==AboutPanel.AboutTab.MoreGame)
				{

					currentPanel.SetTab(AboutPanel.AboutTab.About);
					currentPanel.SetUI(MainMenuPanel.UI.About);
				}
				else
				{

					// The button's own pulse is stopped because the panel is being hidden.
					scaleChange = false;
					currentPanel.AllVisible(false);
					currentPanel.GetMainMenu().SetUI(MainMenuPanel.UI.MainMenu);
					currentPanel.SetTutPage(0);
				}
				
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		case AboutPanel.About.BGRed:
			{
				scaleChange = false;
				
				currentPanel.SetTab(AboutPanel.AboutTab.About);
				currentPanel.SetUI(MainMenuPanel.UI.About);
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		case AboutPanel.About.BGYellow:
			{
				scaleChange = false;
				
				currentPanel.SetTab(AboutPanel.AboutTab.Fleet);
				currentPanel.SetUI(MainMenuPanel.UI.About);
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		case AboutPanel.About.BGBlue:
			{
				scaleChange = false;
				
				currentPanel.SetTab(AboutPanel.AboutTab.Tutorial);
				currentPanel.SetUI(MainMenuPanel.UI.About);
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		// On the Fleet tab the arrows step through ships; on any other tab they step through
		// tutorial pages.
		case AboutPanel.About.RightButton:
			{

				if(currentPanel.GetTab() ==AboutPanel.AboutTab.Fleet)
				{
					currentPanel.SetShip(true);
				}
				else
				{
					
					currentPanel.SetTutPage(true);
				}
				
				currentPanel.SetUI(MainMenuPanel.UI.About);
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		case AboutPanel.About.LeftButton:
			{

				if(currentPanel.GetTab() ==AboutPanel.AboutTab.Fleet)
				{
					currentPanel.SetShip(false);
				}
				else
				{
					
					currentPanel.SetTutPage(false);
				}
				
				currentPanel.SetUI(MainMenuPanel.UI.About);
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		case AboutPanel.About.MoreGame:
			{
				scaleChange = false;
				currentPanel.Link = "http://games.example/en/androidgames/";
				currentPanel.SetTab(AboutPanel.AboutTab.MoreGame);
				currentPanel.SetUI(MainMenuPanel.UI.About);
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		case AboutPanel.About.ConfirmButton:
			{

				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
				// Confirm opens the stored link on the MoreGame tab; otherwise it hides the panel,
				// clears the first-play flag and switches to the in-game scene.
				if(currentPanel.GetTab() ==AboutPanel.AboutTab.MoreGame)
				{
					Application.OpenURL(currentPanel.Link);
				}
				else
				{
				currentPanel.AllVisible(false);
				currentPanel.GetMainMenu().SetFirstPlay(false);
				currentPanel.GetMainMenu().SwitchScene(GameCanvas.SCENE_INDEX.INGAME_01);
				}

			}break;
		case AboutPanel.About.Facebook:
			{
				scaleChange = false;
				currentPanel.Link = "http://www.facebook.com/pages/Example-Studio/10000000000";
				currentPanel.SetTab(AboutPanel.AboutTab.MoreGame);
				currentPanel.SetUI(MainMenuPanel.UI.About);
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		case AboutPanel.About.Twitter:
			{
				scaleChange = false;
				currentPanel.Link = "http://twitter.com/examplestudio";
				currentPanel.SetTab(AboutPanel.AboutTab.MoreGame);
				currentPanel.SetUI(MainMenuPanel.UI.About);
				currentPanel.PlayTrack(SoundManager.Track.UIArrow);
			}break;
		}
	}
}

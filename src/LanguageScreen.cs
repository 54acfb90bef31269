/*
 * Draws a language picker with Unity's immediate-mode GUI: a logo and three language buttons in
 * the top 80% of the screen, with a logo footer below. A button press stores the language through
 * GlobalInfo and hides this screen. If the same object has a LoadingScreen, that screen is then
 * shown, so the language is already set when it reads it.
 */
using UnityEngine;

public class LanguageScreen : MonoBehaviour {
	
	public Texture2D eu_logo;
	public Texture2D pelledor_logo;
	
	
	public GUIStyle logo_style;
	public GUIStyle button_style;
	public GUIStyle footer_style;
	public GUIStyle menu_style;
	public GUIStyle vertical_style;
	
	private LoadingScreen loading;
	
	private bool is_hidden;
	
	public int menu_width=250;
	private float menu_height=0.8f;
	
	
	
	public void show()
	{
		is_hidden=false;
	}
	
	public void hide()
	{
		is_hidden=true;
	}
	
	
	// Use this for initialization
	void Start () {
		// May be null; each button checks this before showing the loading screen.
		loading=GetComponent<LoadingScreen>();
		show();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnGUI()
	{
		if(is_hidden)
			return;
		
		GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height*menu_height),menu_style);
		
		// Centres the button column by padding both sides equally; e.g. a 730-pixel-wide screen
		// with menu_width 250 gives (730 − 250) × 0.5 = 240 pixels each side.
		int padding_side=(int)((Screen.width-menu_width)*0.5f);
		vertical_style.padding.left=padding_side;
		vertical_style.padding.right=padding_side;
		
		GUILayout.BeginVertical(vertical_style);
		
		
			GUILayout.Label(pelledor_logo,logo_style);
			
			if(GUILayout.Button("polski",button_style))
			{
				GlobalInfo.setLanguage(GlobalInfo.AppLanguageType.PL);
				hide();
				if(loading!=null)
					loading.show();
			}
			
			if(GUILayout.Button("english",button_style))
			{
                GlobalInfo.setLanguage(GlobalInfo.AppLanguageType.EN);
				hide();
				if(loading!=null)
					loading.show();
			}
			
            if (GUILayout.Button("deutsch", button_style))
            {
                GlobalInfo.setLanguage(GlobalInfo.AppLanguageType.DE);
                hide();
                if (loading != null)
                    loading.show();
            }
        
		GUILayout.EndVertical();		
		GUILayout.EndArea();
		
		// The footer takes the remaining 20% of the height, directly below the menu area.
		GUILayout.BeginArea(new Rect(0,Screen.height * menu_height,Screen.width,Screen.height*(1.0f-menu_height)));
			
			GUILayout.Box(eu_logo,footer_style,GUILayout.Height(Screen.height*(1.0f-menu_height)));
		   
		GUILayout.EndArea();
		
		
	}		
}

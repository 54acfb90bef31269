/*
 * Shows a timed loading bar after the language is chosen, then hands over to the main screen. show
 * picks the footer logo for the chosen language and asks MainScreen to rebuild its layout for that
 * language. While the screen is visible, Update advances the bar each frame. Once Loading_time
 * seconds have passed, it hides this screen and calls MainScreen.Show.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
	
	private Texture2D eu_logo;
	
	public Texture2D eu_logo_pl;
	public Texture2D eu_logo_foreign;
	
	public GUIStyle footer_style;
	
	public Texture2D pelledor_logo;
	
	
	public GUIStyle logo_style;
	public GUIStyle menu_style;
	public GUIStyle loading_button_style;
	public GUIStyle text_style;
	
	private float fake_progress=0.0f;
	
	private bool fake_progress_start=false;
	
	private MainScreen main_screen;
	
	private bool is_hidden=true;
	public int menu_width=250;
	
	public float Loading_time=2.0f;
	
	private float menu_height=0.8f;
	
	// Use this for initialization
	void Start () 
	{
		main_screen=GetComponent<MainScreen>();
		
		eu_logo=eu_logo_pl;
	}
	
	
	void HandleDownloadCompleted()
	{
		fake_progress=0.0f;
		fake_progress_start=true;
		
	}
	
	public void show()
	{
        is_hidden = false;
        if (main_screen != null)
            main_screen.OnLanguageSet();
        // Polish has its own footer logo; every other language uses eu_logo_foreign.
        if (GlobalInfo.getLanguage() == GlobalInfo.AppLanguageType.PL)
        {
            eu_logo=eu_logo_pl;
        }
        else
        {
            eu_logo=eu_logo_foreign;
        }
	}
	
	public void hide()
	{
		is_hidden=true;	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(is_hidden)
			return;
		
		fake_progress+=Time.deltaTime;
				
		// The clamp keeps the bar from growing wider than menu_width after a long frame.
		fake_progress=Mathf.Clamp(fake_progress,0.0f,Loading_time);
		
		if(fake_progress>=Loading_time)
		{						
			hide();			
			if(main_screen!=null)
				main_screen.Show();
		}			
	}
	
	
	void OnGUI()
	{
		if(is_hidden)
			return;
		
		GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height*menu_height));
		
		// Padding is rewritten into menu_style every frame, so the column stays centred if the
		// screen width changes.
		int padding=(int)((Screen.width-menu_width)*0.5f);
		menu_style.padding.left=padding;
		menu_style.padding.right=padding;
		
		GUILayout.BeginVertical(menu_style);
		
			GUILayout.FlexibleSpace();
			
			GUILayout.Label(pelledor_logo,logo_style);
			
            GUILayout.Label(GlobalInfo.translate("APLIKACJA NA TELEFONY Z FOTOKODAMI 2D"), text_style);
		
		

			// The bar grows linearly with elapsed time; with menu_width 250 and Loading_time 2,
			// after 0.5 s it is 250 × 0.25 = 62.5, cast to 62 pixels.
			int progress_width=(int)(menu_width*(fake_progress/Loading_time));
			GUILayout.Button(string.Empty,loading_button_style, GUILayout.Width(progress_width));
		
			GUILayout.FlexibleSpace();
					
		GUILayout.EndVertical();		
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect(0,Screen.height * menu_height,Screen.width,Screen.height*(1.0f-menu_height)));
			
			GUILayout.Box(eu_logo,footer_style,GUILayout.Height(Screen.height*(1.0f-menu_height)));
		   
		GUILayout.EndArea();
		
	}		
}

/*
 * Shows a scrollable four-step help page between a header bar and a footer close bar, drawn with
 * immediate-mode GUI and slid vertically on and off screen. Start measures every rectangle through
 * CalculateSizes, builds six VerticalMoveAnimations and registers with the TouchEmulator. Show
 * plays the three move-ins, and a close tap plays the three move-outs. Each animation callback
 * turns its offset into a translation matrix that OnGUI applies before drawing that part, and the
 * inverse matrices let touches be hit-tested in local space. A shared counter blocks input until
 * all three animations finish, and the last move-out hides the screen and shows MainScreen.
 */
using UnityEngine;

/// <summary>
/// Touch input arrives through the TouchableElement overrides below, which hit-test against the
/// footer and content rects.
/// </summary>
public class HelpScreen : TouchableElement
{
	/// <summary>
	/// Each Size/Rect pair is filled by CalculateSizes. Header, footer and content rects are in
	/// their own local space, and the matching matrix translates them at draw time.
	/// </summary>
	private Vector2 headerBackgroundSize;
	private Rect headerBackgroundRect;
	
	private Vector2 headerIconSize;
	private Rect headerIconRect;
	
	private Vector2 headerLabelSize;
	private Rect headerLabelRect;
	
	private Vector2 footerBackgroundSize;
	private Rect footerBackgroundRect;
	
	private Vector2 footerIconSize;
	private Rect footerIconRect;
	
	private Vector2 contentBackgroundSize;
	private Rect contentBackgroundRect;
	
	/// <summary>
	/// Each step has a numeric identifier label, a wrapped text label centred on it, and a square
	/// icon below them.
	/// </summary>
	private Vector2 step01IdentifierLabelSize;
	private Rect step01IdentifierLabelRect;
	
	private Vector2 step01TextLabelSize;
	private Rect step01TextLabelRect;
	
	private Vector2 step01IconSize;
	private Rect step01IconRect;
	
	private Vector2 step02IdentifierLabelSize;
	private Rect step02IdentifierLabelRect;
	
	private Vector2 step02TextLabelSize;
	private Rect step02TextLabelRect;
	
	private Vector2 step02IconSize;
	private Rect step02IconRect;
	
	private Vector2 step03IdentifierLabelSize;
	private Rect step03IdentifierLabelRect;
	
	private Vector2 step03TextLabelSize;
	private Rect step03TextLabelRect;
	
	private Vector2 step03IconSize;
	private Rect step03IconRect;
	
	private Vector2 step04IdentifierLabelSize;
	private Rect step04IdentifierLabelRect;
	
	private Vector2 step04TextLabelSize;
	private Rect step04TextLabelRect;
	
	private Vector2 step04IconSize;
	private Rect step04IconRect;
	
	/// <summary>
	/// Move-outs hide the screen and move-ins show it. Each reports its positions through events
	/// wired up in Start.
	/// </summary>
	private VerticalMoveAnimation headerMoveOutAnimation;
	private VerticalMoveAnimation footerMoveOutAnimation;
	
	private VerticalMoveAnimation headerMoveInAnimation;
	private VerticalMoveAnimation footerMoveInAnimation;
	
	private VerticalMoveAnimation contentMoveInAnimation;
	private VerticalMoveAnimation contentMoveOutAnimation;
	
	public Texture headerBackgroundTexture;
	public Texture headerIconTexture;
	public Texture footerBackgroundTexture;
	
	public Texture step01Texture;
	public Texture step02Texture;
	public Texture step03Texture;
	public Texture step04Texture;
	
	public Texture contentBackgroundTexture;
	
	public GUIStyle closeIconStyle;
	
	public GUIStyle headerLabelStyle;
	public GUIStyle stepIdLabelStyle;
	public GUIStyle stepTextLabelStyle;
	
	/// <summary>
	/// Tints applied through GUI.color, set once in Start.
	/// </summary>
	private Color normalStateColor;
	private Color activeStateColor;
	
	public override bool visible { get { return isVisible; } }
	
	/// <summary>
	/// False until Show runs, and true until the last move-out finishes.
	/// </summary>
	private bool isVisible = false;
	/// <summary>
	/// Only one of these is set per press: footer presses are tested first and return early.
	/// </summary>
	private bool closeBtnPressed = false;
	private bool contentsPressed = false;
	
	/// <summary>
	/// True while either the close bar or the content is held.
	/// </summary>
	public override bool pressed { get { return closeBtnPressed || contentsPressed; } }
	
	/// <summary>
	/// Vertical offsets in pixels, where 0 is each part's resting on-screen position. Start sets
	/// them to the hidden positions.
	/// </summary>
	private float currentHeaderYOffset;
	private float currentFooterYOffset;
	private float currentContentOffset;
	
	/// <summary>
	/// Only footer and content keep inverses, because only they are hit-tested.
	/// </summary>
	private Matrix4x4 headerMatrix;
	private Matrix4x4 footerMatrix;
	private Matrix4x4 invFooterMatrix;
	private Matrix4x4 contentMatrix;
	private Matrix4x4 invContentMatrix;
	
	/// <summary>
	/// Finish callbacks still pending in the current show or hide cycle. A nonzero value makes Show
	/// and new presses return early.
	/// </summary>
	private int numPlayingAnimations;
	
	private MainScreen mainScreen;
	
	/// <summary>
	/// Captured at press. Dragging sets offset = start offset + (touch y - press y), so the content
	/// follows the finger one to one.
	/// </summary>
	private float onPressContentYOffset;
	private float onPressTouchYPos;
	
	/// <summary>
	/// inertiaValue sums each move's y delta as a fraction of screen height, and Update keeps
	/// scrolling by it after release until it decays.
	/// </summary>
	private Vector3 prevTouchPos = Vector3.zero;
	private float inertiaValue = 0.0f;
	private bool inertiaEnabled = false;
	
	private void Start()
	{
		// MainScreen must be on the same GameObject, because it is shown again once the help
		// screen hides.
		mainScreen = GetComponent<MainScreen>();
		
		// Must run before the offsets and animations below, which read the computed sizes.
		CalculateSizes();
		
		normalStateColor = ColorFromRGB(240, 252, 0);
		activeStateColor = ColorFromRGB(60, 60, 60);
		
		// Start hidden: the header sits above the top edge, the footer below the bottom edge, and
		// the content is shifted up by its full height.
		currentHeaderYOffset = -headerBackgroundSize.y;
		currentFooterYOffset = footerBackgroundSize.y;
		currentContentOffset = -contentBackgroundRect.yMax;
		
		headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);
		footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
		contentMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentContentOffset, 0.0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		
		// Travel distances equal each bar's height and the content's full height, so the hidden
		// and resting ends match the initial offsets above.
		headerMoveOutAnimation = new VerticalMoveAnimation(0.2f, 0.0f, -headerBackgroundSize.y);
		footerMoveOutAnimation = new VerticalMoveAnimation(0.2f, 0.0f, footerBackgroundSize.y);
		
		headerMoveInAnimation = new VerticalMoveAnimation(0.2f, -headerBackgroundSize.y, 0.0f);
		footerMoveInAnimation = new VerticalMoveAnimation(0.2f, footerBackgroundSize.y, 0.0f);
		contentMoveInAnimation = new VerticalMoveAnimation(0.75f, -contentBackgroundRect.yMax, 0.0f);
		contentMoveOutAnimation = new VerticalMoveAnimation(0.75f, 0, -contentBackgroundRect.yMax);
		
		// Only the move-in animations get the slowdown progress function.
		headerMoveInAnimation.SetProgressFunction(new SlowdownAnimationProgress());
		footerMoveInAnimation.SetProgressFunction(new SlowdownAnimationProgress());
		contentMoveInAnimation.SetProgressFunction(new SlowdownAnimationProgress());
		
		headerMoveOutAnimation.OnMoveEvent += OnHeaderMoveOut;
		headerMoveOutAnimation.OnMoveFinishedEvent += OnHeaderMoveOutFinished;
		
		headerMoveInAnimation.OnMoveEvent += OnHeaderMoveIn;
		headerMoveInAnimation.OnMoveFinishedEvent += OnHeaderMoveInFinished;
		
		footerMoveOutAnimation.OnMoveEvent += OnFooterMoveOut;
		footerMoveOutAnimation.OnMoveFinishedEvent += OnFooterMoveOutFinished;
		
		footerMoveInAnimation.OnMoveEvent += OnFooterMoveIn;
		footerMoveInAnimation.OnMoveFinishedEvent += OnFooterMoveInFinished;
		
		contentMoveInAnimation.OnMoveEvent += OnContentMoveIn;
		contentMoveInAnimation.OnMoveFinishedEvent += OnContentMoveInFinished;
		
		contentMoveOutAnimation.OnMoveEvent += OnContentMoveOut;
		contentMoveOutAnimation.OnMoveFinishedEvent += OnContentMoveOutFinished;
		
		// TouchEmulator must also be on this GameObject.
		GetComponent<TouchEmulator>().AddTouchableElement(this);
	}
	
	/// <summary>
	/// Lays everything out as fractions of the screen size, from top to bottom, with each step
	/// anchored to the one before it. Example at 1080x1920: the header is 241.92 high and its icon
	/// is 169.34 square at x 79.92. The header label therefore starts at 249.26 + 56.16 = 305.42
	/// and is 1080 - (249.26 + 56.16 + 79.92) = 694.66 wide. It needs the GUIStyles assigned, and
	/// label sizes depend on the translated texts.
	/// </summary>
	private void CalculateSizes()
	{
		Vector2 deviceSize = new Vector2(Screen.width, Screen.height);
		
		// header
		headerBackgroundSize = new Vector2(deviceSize.x, deviceSize.y * 0.126f);
		headerIconSize = new Vector2(headerBackgroundSize.y * 0.7f, headerBackgroundSize.y * 0.7f);
		headerBackgroundRect = new Rect(0.0f, 0.0f, headerBackgroundSize.x, headerBackgroundSize.y);
		headerIconRect = new Rect(deviceSize.x * 0.074f, headerBackgroundRect.center.y - headerIconSize.y * 0.5f, headerIconSize.x, headerIconSize.y);
		
		// footer
		footerBackgroundSize = new Vector2(deviceSize.x, deviceSize.y * 0.101f);
		footerIconSize = new Vector2(footerBackgroundSize.y * 0.7f, footerBackgroundSize.y * 0.7f);
		// In its own space the footer rect sits at the screen bottom; its matrix offset only
		// pushes it down to hide it.
		footerBackgroundRect = new Rect(0.0f, deviceSize.y - footerBackgroundSize.y, footerBackgroundSize.x, footerBackgroundSize.y);
		footerIconRect = new Rect(footerBackgroundRect.center.x - footerIconSize.x * 0.5f, footerBackgroundRect.center.y - footerIconSize.y * 0.5f, footerIconSize.x, footerIconSize.y);
		
		// content
		float labelHeight  = headerLabelStyle.CalcSize(new GUIContent(GetHeaderTitle())).y;
		// The header label fills the width left after the icon, a 5.2% gap and a 7.4% right
		// margin. It is vertically centred using the style's measured height.
		headerLabelSize = new Vector2(headerBackgroundSize.x - (headerIconRect.xMax + deviceSize.x * 0.052f + deviceSize.x * 0.074f), labelHeight);
		headerLabelRect = new Rect(headerIconRect.xMax + deviceSize.x * 0.052f,  headerBackgroundRect.center.y - labelHeight * 0.5f, headerLabelSize.x, headerLabelSize.y);
		
		step01IdentifierLabelSize = stepIdLabelStyle.CalcSize(new GUIContent("01"));
		// Content rects start at 0, so adding the header height plus 7.9% of screen height keeps
		// step 01 clear of the header when the content rests at offset 0.
		step01IdentifierLabelRect = new Rect(deviceSize.x * 0.081f, headerBackgroundRect.yMax + deviceSize.y * 0.079f, step01IdentifierLabelSize.x, step01IdentifierLabelSize.y);
		
		// Text width is what remains after the identifier, a 6.3% gap and an 8.1% right margin.
		// Its height then comes from word-wrapping the translated text at that width.
		step01TextLabelSize = new Vector2(deviceSize.x - (step01IdentifierLabelRect.xMax + deviceSize.x * 0.063f + deviceSize.x * 0.081f), 0.0f);
		step01TextLabelSize.y = stepTextLabelStyle.CalcHeight(new GUIContent(GetStep01Text()), step01TextLabelSize.x);
		
		// The text is centred vertically on the identifier, so a tall wrapped text extends both
		// above and below it.
		step01TextLabelRect= new Rect(step01IdentifierLabelRect.xMax + deviceSize.x * 0.063f, step01IdentifierLabelRect.center.y - step01TextLabelSize.y * 0.5f, step01TextLabelSize.x, step01TextLabelSize.y);
		
		step01IconSize = new Vector2(deviceSize.x * 0.574f, deviceSize.x * 0.574f);
		// The icon is a square 57.4% of screen width, placed at x 21%. Its top starts 3.7% of
		// screen height above the lower bottom of the identifier and text, so it overlaps them
		// slightly.
		step01IconRect = new Rect(deviceSize.x * 0.21f, Mathf.Max(step01IdentifierLabelRect.yMax, step01TextLabelRect.yMax) - deviceSize.y * 0.037f, step01IconSize.x, step01IconSize.y);
		
		step02IdentifierLabelSize = stepIdLabelStyle.CalcSize(new GUIContent("02"));
		// Each later step begins 1.73% of screen height below the previous icon, so longer wrapped
		// text pushes every following step down.
		step02IdentifierLabelRect = new Rect(deviceSize.x * 0.081f, step01IconRect.yMax + deviceSize.y * 0.0173f, step02IdentifierLabelSize.x, step02IdentifierLabelSize.y);
		
		step02TextLabelSize = new Vector2(deviceSize.x - (step02IdentifierLabelRect.xMax + deviceSize.x * 0.063f + deviceSize.x * 0.081f), 0.0f);
		step02TextLabelSize.y = stepTextLabelStyle.CalcHeight(new GUIContent(GetStep02Text()), step02TextLabelSize.x);
		
		step02TextLabelRect= new Rect(step02IdentifierLabelRect.xMax + deviceSize.x * 0.063f, step02IdentifierLabelRect.center.y - step02TextLabelSize.y * 0.5f, step02TextLabelSize.x, step02TextLabelSize.y);
		
		step02IconSize = new Vector2(deviceSize.x * 0.574f, deviceSize.x * 0.574f);
		step02IconRect = new Rect(deviceSize.x * 0.21f, Mathf.Max(step02IdentifierLabelRect.yMax, step02TextLabelRect.yMax) - deviceSize.y * 0.037f, step02IconSize.x, step02IconSize.y);
		
		step03IdentifierLabelSize = stepIdLabelStyle.CalcSize(new GUIContent("03"));
		step03IdentifierLabelRect = new Rect(deviceSize.x * 0.081f, step02IconRect.yMax + deviceSize.y * 0.0173f, step03IdentifierLabelSize.x, step03IdentifierLabelSize.y);
		
		step03TextLabelSize = new Vector2(deviceSize.x - (step03IdentifierLabelRect.xMax + deviceSize.x * 0.063f + deviceSize.x * 0.081f), 0.0f);
		step03TextLabelSize.y = stepTextLabelStyle.CalcHeight(new GUIContent(GetStep03Text()), step03TextLabelSize.x);
		
		step03TextLabelRect= new Rect(step03IdentifierLabelRect.xMax + deviceSize.x * 0.063f, step03IdentifierLabelRect.center.y - step03TextLabelSize.y * 0.5f, step03TextLabelSize.x, step03TextLabelSize.y);
		
		step03IconSize = new Vector2(deviceSize.x * 0.574f, deviceSize.x * 0.574f);
		step03IconRect = new Rect(deviceSize.x * 0.21f, Mathf.Max(step03IdentifierLabelRect.yMax, step03TextLabelRect.yMax) - deviceSize.y * 0.037f, step03IconSize.x, step03IconSize.y);
		
		step04IdentifierLabelSize = stepIdLabelStyle.CalcSize(new GUIContent("04"));
		step04IdentifierLabelRect = new Rect(deviceSize.x * 0.081f, step03IconRect.yMax + deviceSize.y * 0.0173f, step04IdentifierLabelSize.x, step04IdentifierLabelSize.y);
		
		step04TextLabelSize = new Vector2(deviceSize.x - (step04IdentifierLabelRect.xMax + deviceSize.x * 0.063f + deviceSize.x * 0.081f), 0.0f);
		step04TextLabelSize.y = stepTextLabelStyle.CalcHeight(new GUIContent(GetStep04Text()), step04TextLabelSize.x);
		
		step04TextLabelRect= new Rect(step04IdentifierLabelRect.xMax + deviceSize.x * 0.063f, step04IdentifierLabelRect.center.y - step04TextLabelSize.y * 0.5f, step04TextLabelSize.x, step04TextLabelSize.y);
		
		step04IconSize = new Vector2(deviceSize.x * 0.574f, deviceSize.x * 0.574f);
		step04IconRect = new Rect(deviceSize.x * 0.21f, Mathf.Max(step04IdentifierLabelRect.yMax, step04TextLabelRect.yMax) - deviceSize.y * 0.037f, step04IconSize.x, step04IconSize.y);
		
		// Height is the larger of 95.3% of screen height and the last icon's bottom plus a 7.9%
		// margin. Its yMax sets the scroll clamp and the slide distances.
		contentBackgroundSize = new Vector2(deviceSize.x, Mathf.Max(deviceSize.y - headerBackgroundSize.y + deviceSize.y * 0.079f, step04IconRect.yMax + deviceSize.y * 0.079f));
		contentBackgroundRect = new Rect(0.0f, 0.0f, contentBackgroundSize.x, contentBackgroundSize.y); 
	}
	
	/// <summary>
	/// These strings go to GlobalInfo.translate. Layout and drawing both call these methods, so
	/// they must return the same text for the measured sizes to fit.
	/// </summary>
	private string GetHeaderTitle()
	{
		return GlobalInfo.translate("POMOC");
	}
	
	private string GetStep01Text()
	{
		return GlobalInfo.translate("Ściągnij i uruchom aplikację");
	}
	
	private string GetStep02Text()
	{
		return GlobalInfo.translate("Skieruj swój telefon w kierunku znacznika Augmented Reality");
	}
	
	private string GetStep03Text()
	{
		return GlobalInfo.translate("Po odczytaniu znacznika aplikacja wyświetli informacje o danym terenie inwestycyjnym");
	}
	
	private string GetStep04Text()
	{
		return GlobalInfo.translate("Użyj ikony na pasku nawigacyjnym aby powrócić do trybu wyszukiwania znaczników");
	}
	
	/// <summary>
	/// Converts 0-255 channels to 0-1 floats with full alpha; for example, 240 becomes 240/255 ≈
	/// 0.941.
	/// </summary>
	private Color ColorFromRGB(byte r, byte g, byte b)
	{
		float mul = 1.0f / 255.0f;
		
		return new Color(r * mul, g * mul, b * mul, 1.0f);
	}
	
	/// <summary>
	/// Advances all six animations every frame, then applies inertia scrolling.
	/// </summary>
	private void Update()
	{
		float deltaTime = Time.deltaTime;
		
		headerMoveOutAnimation.Update(deltaTime);
		footerMoveOutAnimation.Update(deltaTime);
		headerMoveInAnimation.Update(deltaTime);
		footerMoveInAnimation.Update(deltaTime);
		contentMoveInAnimation.Update(deltaTime);
		contentMoveOutAnimation.Update(deltaTime);
		
		if (inertiaEnabled == true)
		{
			// Each frame moves the content by inertiaValue times a quarter of its height. The
			// clamp keeps the page bottom from rising above the screen bottom and its top from
			// going below 0. Example: inertiaValue 0.01 on a 2000-pixel page moves it 5 pixels
			// this frame.
			currentContentOffset = currentContentOffset + inertiaValue * contentBackgroundRect.height * 0.25f;
			currentContentOffset = Mathf.Clamp(currentContentOffset, -contentBackgroundRect.yMax + Screen.height, 0.0f);
			
			contentMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentContentOffset, 0.0f), Quaternion.identity, Vector3.one);
			invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		}
		
		// Decays every frame whether or not inertia is enabled. With t = deltaTime * 7, about
		// 11.7% is removed per frame at 60 fps.
		inertiaValue = Mathf.Lerp(inertiaValue, 0.0f, Time.deltaTime * 7.0f);
		
		// Below this threshold the motion is negligible, so inertia stops.
		if (Mathf.Abs(inertiaValue) < 0.001f)
		{
			inertiaEnabled = false;
		}
	}
	
	/// <summary>
	/// Content is drawn first, then the header, then the footer, so both bars cover scrolled
	/// content. Each part switches GUI.matrix to its own translation so its rects stay in local
	/// coordinates.
	/// </summary>
	private void OnGUI()
	{
		if (isVisible == false)
			return;
		
		// Content
		GUI.matrix = contentMatrix;
		
		// White leaves textures untinted; labels are tinted with activeStateColor.
		GUI.color = Color.white;
		GUI.DrawTexture(contentBackgroundRect, contentBackgroundTexture);
		
		GUI.color = activeStateColor;
		GUI.Label(step01IdentifierLabelRect, "01", stepIdLabelStyle);
		GUI.Label(step01TextLabelRect, GetStep01Text(), stepTextLabelStyle);
		
		GUI.color = Color.white;
		GUI.DrawTexture(step01IconRect, step01Texture);
		
		GUI.color = activeStateColor;
		GUI.Label(step02IdentifierLabelRect, "02", stepIdLabelStyle);
		GUI.Label(step02TextLabelRect, GetStep02Text(), stepTextLabelStyle);
		
		GUI.color = Color.white;
		GUI.DrawTexture(step02IconRect, step02Texture);
		
		GUI.color = activeStateColor;
		GUI.Label(step03IdentifierLabelRect, "03", stepIdLabelStyle);
		GUI.Label(step03TextLabelRect, GetStep03Text(), stepTextLabelStyle);
		
		GUI.color = Color.white;
		GUI.DrawTexture(step03IconRect, step03Texture);
		
		GUI.color = activeStateColor;
		GUI.Label(step04IdentifierLabelRect, "04", stepIdLabelStyle);
		GUI.Label(step04TextLabelRect, GetStep04Text(), stepTextLabelStyle);
		
		GUI.color = Color.white;
		GUI.DrawTexture(step04IconRect, step04Texture);
		
		// Header
		GUI.matrix = headerMatrix;
		
		GUI.color = normalStateColor;
		GUI.DrawTexture(headerBackgroundRect, headerBackgroundTexture);
		
		GUI.color = Color.white;
		GUI.DrawTexture(headerIconRect, headerIconTexture);
		
		GUI.color = activeStateColor;
		GUI.Label(headerLabelRect, GetHeaderTitle(), headerLabelStyle);
		
		// Footer
		GUI.matrix = footerMatrix;
		
		// The footer bar and close icon switch to the pressed look while closeBtnPressed is set.
		GUI.color = closeBtnPressed ? activeStateColor : normalStateColor;
		GUI.DrawTexture(footerBackgroundRect, footerBackgroundTexture);
		
		GUI.color = Color.white;
		GUI.DrawTexture(footerIconRect, closeBtnPressed ? closeIconStyle.active.background : closeIconStyle.normal.background);
	}
	
	private bool AnimationInProgress()
	{
		return !(numPlayingAnimations == 0);
	}
	
	/// <summary>
	/// Ignored while a show or hide cycle runs. The counter is set to 3 before playing, matching
	/// the three finish callbacks that each decrement it.
	/// </summary>
	public void Show()
	{
		if (AnimationInProgress() == true)
			return;
		
		isVisible = true;
		
		numPlayingAnimations = 3;
		
		headerMoveInAnimation.Play();
		footerMoveInAnimation.Play();
		contentMoveInAnimation.Play();
	}
	
	/// <summary>
	/// Per-frame move callbacks store the offset and rebuild the matrix.
	/// </summary>
	private void OnHeaderMoveOut(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);
	}
	
	/// <summary>
	/// Finish callbacks apply the final position, then count down through the shared completion
	/// handler.
	/// </summary>
	private void OnHeaderMoveOutFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);
		
		OnMoveOutAnimationFinished();
	}
	
	/// <summary>
	/// The inverse is refreshed too, so footer hit-tests follow the bar while it moves.
	/// </summary>
	private void OnFooterMoveOut(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
	}
	
	private void OnFooterMoveOutFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
		
		OnMoveOutAnimationFinished();
	}
	
	private void OnHeaderMoveIn(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);
	}
	
	private void OnHeaderMoveInFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);
		
		OnMoveInAnimationFinished();
	}
	
	private void OnFooterMoveIn(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
	}
	
	private void OnFooterMoveInFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
		
		OnMoveInAnimationFinished();
	}
	
	/// <summary>
	/// Content callbacks refresh the inverse so drag hit-tests match where the content is drawn.
	/// </summary>
	private void OnContentMoveIn(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentContentOffset, 0.0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
	}
	
	private void OnContentMoveInFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentContentOffset, 0.0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		
		OnMoveInAnimationFinished();
	}
	
	private void OnContentMoveOut(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentContentOffset, 0.0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
	}
	
	private void OnContentMoveOutFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentContentOffset, 0.0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		
		OnMoveOutAnimationFinished();
	}
	
	/// <summary>
	/// Only the last of the three move-outs to finish hides the screen and shows MainScreen, so the
	/// main screen appears once and only after every part is off screen.
	/// </summary>
	private void OnMoveOutAnimationFinished()
	{
		--numPlayingAnimations;
		
		if (numPlayingAnimations == 0)
		{
			isVisible = false;
			
			mainScreen.Show();
		}
	}
	
	/// <summary>
	/// When this reaches 0, Show and new presses are accepted again.
	/// </summary>
	private void OnMoveInAnimationFinished()
	{
		--numPlayingAnimations;
	}
	
	/// <summary>
	/// Stops inertia so it cannot move the content while it slides out. Header and footer use fixed
	/// animations, but the content starts from its current scroll offset and its duration shrinks
	/// in proportion, keeping the same speed as a full slide. Example: yMax 2000 and offset -1000
	/// give normDt 0.5, so 1000 pixels take 0.375 s.
	/// </summary>
	private void OnCloseClicked()
	{
		inertiaEnabled = false;
		
		numPlayingAnimations = 3;
		
		headerMoveOutAnimation.Play();
		footerMoveOutAnimation.Play();
		
		float maxYPos = contentBackgroundRect.yMax;
		float dt = -currentContentOffset;
		float normDt = dt / maxYPos;
		
		// Keeps the duration within 0 to 0.75 s even if the offset lies outside 0 to -yMax.
		normDt = Mathf.Clamp01(normDt);
		
		contentMoveOutAnimation.SetParameters((1.0f - normDt) * 0.75f, currentContentOffset, -maxYPos);
		contentMoveOutAnimation.Play();
	}
	
	/// <summary>
	/// Any new touch halts inertia, even during animations. The point is mapped into footer space
	/// first and then into content space; the footer is tested first because it is drawn on top.
	/// </summary>
	public override void OnPressedBySingleTouch(Vector3 pt)
	{
		inertiaEnabled = false;
		
		if (AnimationInProgress() == true)
			return;
		
		Vector3 ptT = invFooterMatrix.MultiplyPoint(pt);
		
		if (footerBackgroundRect.Contains(ptT) == true)
		{
			closeBtnPressed = true;
			return;
		}
		
		ptT = invContentMatrix.MultiplyPoint(pt);
		
		if (contentBackgroundRect.Contains(ptT) == true)
		{
			contentsPressed = true;
			onPressContentYOffset = currentContentOffset;
			onPressTouchYPos = pt.y;
			// A fresh press drops leftover inertia, so only this drag's motion carries over after
			// release.
			inertiaValue = 0.0f;
			prevTouchPos = pt;
			
			return;
		}
	}
	
	/// <summary>
	/// Only content drags scroll. Each move adds its y delta as a fraction of screen height to
	/// inertiaValue; 19.2 pixels on a 1920-pixel screen adds 0.01. The offset is recomputed from
	/// the press origin and clamped to the same range as inertia.
	/// </summary>
	public override void OnSingleTouchMoved(Vector3 pt)
	{
		if (contentsPressed == true)
		{
			inertiaValue = inertiaValue + (pt.y - prevTouchPos.y) / Screen.height;
			prevTouchPos = pt;
			
			currentContentOffset = onPressContentYOffset + (pt.y - onPressTouchYPos);
			currentContentOffset = Mathf.Clamp(currentContentOffset, -contentBackgroundRect.yMax + Screen.height, 0.0f);
			
			contentMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentContentOffset, 0.0f), Quaternion.identity, Vector3.one);
			invContentMatrix = Matrix4x4.Inverse(contentMatrix);
			
			return;
		}
	}
	
	/// <summary>
	/// Turns inertia on for the following Updates. Close fires only if the release point, mapped
	/// into footer space, is still on the footer. A content release applies the final drag
	/// position.
	/// </summary>
	public override void OnSingleTouchReleased(Vector3 pt)
	{
		inertiaEnabled = true;
		
		if (closeBtnPressed == true)
		{
			pt = invFooterMatrix.MultiplyPoint(pt);
			closeBtnPressed = false;
			
			if (footerBackgroundRect.Contains(pt) == true)
			{
				OnCloseClicked();
			}
			else
			{
				// do nothing, touch released outside of the close button
			}
			
			return;
		}
		
		if (contentsPressed == true)
		{
			contentsPressed = false;
			
			currentContentOffset = onPressContentYOffset + (pt.y - onPressTouchYPos);
			currentContentOffset = Mathf.Clamp(currentContentOffset, -contentBackgroundRect.yMax + Screen.height, 0.0f);
			
			contentMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentContentOffset, 0.0f), Quaternion.identity, Vector3.one);
			invContentMatrix = Matrix4x4.Inverse(contentMatrix);
			
			return;
		}
	}
	
	/// <summary>
	/// Clears both press flags without firing close or applying a final drag position.
	/// </summary>
	public override void AbortCurrentAction()
	{
		if (closeBtnPressed == true)
		{
			closeBtnPressed = false;
		}
		
		if (contentsPressed == true)
		{
			contentsPressed = false;
		}
	}
	
	/// <summary>
	/// Translated strings change label sizes, so the layout is recomputed. Animation parameters are
	/// reset because their distances come from the header, footer and content sizes.
	/// </summary>
	public void OnLanguageSet()
	{
		CalculateSizes();
		
		headerMoveOutAnimation.SetParameters(0.2f, 0.0f, -headerBackgroundSize.y);
		footerMoveOutAnimation.SetParameters(0.2f, 0.0f, footerBackgroundSize.y);
		
		headerMoveInAnimation.SetParameters(0.2f, -headerBackgroundSize.y, 0.0f);
		footerMoveInAnimation.SetParameters(0.2f, footerBackgroundSize.y, 0.0f);
		contentMoveInAnimation.SetParameters(0.75f, -contentBackgroundRect.yMax, 0.0f);
		contentMoveOutAnimation.SetParameters(0.75f, 0, -contentBackgroundRect.yMax);
	}
}

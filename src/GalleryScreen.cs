/*
 * Runs a full-screen gallery overlay drawn with immediate-mode GUI in three bands: a header that
 * slides down from above, a footer with the close button that slides up from below, and a content
 * band with the picture and previous/next arrows. Each band is drawn under its own translation
 * matrix. Move animations rewrite those matrices through event callbacks, and Update ticks the
 * animations every frame. Show starts three move-in animations and a shared counter tracks them.
 * When all three move-outs started by the close button finish, the screen hides and calls
 * MainScreen.Show.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using UnityEngine;

/// <summary>
/// Registers itself with the TouchEmulator in Start so press, move, release and abort callbacks
/// arrive here; pressed stays true while any button or the content holds a touch.
/// </summary>
public class GalleryScreen : TouchableElement
{
	public override bool visible {
		get {
			return isVisible;
		}
	}

	public override bool pressed {
		get {
			return closeBtnPressed || contentsPressed || prevBtnPressed || nextBtnPressed;
		}
	}

	private GalleryManager gallery;

	private bool closeBtnPressed = false;
	private bool prevBtnPressed = false;
	private bool nextBtnPressed = false;

	private bool isVisible = false;
	/// <summary>
	/// Counts slide animations still running. Show and OnCloseClicked set it to 3 and each finished
	/// callback takes one off, so any nonzero value blocks touches and a second Show.
	/// </summary>
	private int numPlayingAnimations = 0;

	private MainScreen mainScreen = null;

	private Color normalStateColor;
	private Color activeStateColor;
	private Color galleryActiveStateColor;

	/// <summary>
	/// Move-out animations take a band from offset 0 to fully off screen; move-in ones bring it
	/// back to 0. Offsets are pixels added to the GUI y-axis.
	/// </summary>
	private VerticalMoveAnimation headerMoveOutAnimation;
	private VerticalMoveAnimation footerMoveOutAnimation;
	private VerticalMoveAnimation headerMoveInAnimation;
	private VerticalMoveAnimation footerMoveInAnimation;
	private VerticalMoveAnimation contentMoveInAnimation;
	private VerticalMoveAnimation contentMoveOutAnimation;
	
	/// <summary>
	/// Translation-only matrices assigned to GUI.matrix per band. The inverses map screen touches
	/// back into band-local coordinates for rect hit tests, so each one must be rebuilt whenever
	/// its offset changes.
	/// </summary>
	private Matrix4x4 headerMatrix;
	private Matrix4x4 footerMatrix;
	private Matrix4x4 invFooterMatrix;
	private Matrix4x4 contentMatrix;
	private Matrix4x4 invContentMatrix;

	private float currentHeaderYOffset;
	private float currentFooterYOffset;
	private float currentContentOffset;

	private Vector2 headerBackgroundSize;
	private Rect headerBackgroundRect;
	private Vector2 headerIconSize;
	private Rect headerIconRect;
	private Vector2 headerLabelSize;
	private Rect headerLabelRect;
	private Vector2 headerBoldLabelSize;
	private Rect headerBoldLabelRect;
	private Vector2 closeBtnBackgroundSize;
	private Rect closeBtnBackgroundRect;
	private Vector2 closeBtnIconSize;
	private Rect closeBtnIconRect;
	private Vector2 logoIconSize;
	private Rect logoIconRect;
	public Texture2D previewImage;
	public GUIStyle imageStyle;
	private Rect previewImageRect;
	private Vector2 prevBtnBackgroundSize;
	private Rect prevBtnBackgroundRect;
	private Vector2 prevBtnIconSize;
	private Rect prevBtnIconRect;
	private Vector2 nextBtnBackgroundSize;
	private Rect nextBtnBackgroundRect;
	private Vector2 nextBtnIconSize;
	private Rect nextBtnIconRect;
	private Vector2 contentsSize;
	private Rect contentsRect;

	public Texture headerBackgroundTexture;
	public Texture headerIconTexture;
	public Texture closeBtnBackgroundTexture;
	public Texture prevBtnBackgroundTexture;
	public Texture nextBtnBackgroundTexture; 
	public GUIStyle prevIconStyle;
	public GUIStyle nextIconStyle;
	public GUIStyle downloadInfoStyle;
	public Texture contentsBackgroundTexture;
	public GUIStyle closeIconStyle;
	public GUIStyle headerLabelStyle;
	public GUIStyle headerBoldLabelStyle;
	public string target_http = string.Empty;
	/// <summary>
	/// Stays null until ParseXml fills it. A content drag starts only while it is non-null, and the
	/// end of the close sequence sets it back to null.
	/// </summary>
	private InvestmentInfo investmentInfo = null;
	/// <summary>
	/// True from Show until every move-in has finished; ParseXml skips relayout while it is set.
	/// </summary>
	private bool showing = false;
	/// <summary>
	/// Drag anchor taken at press time, so the drag offset is computed from the press instead of
	/// being accumulated step by step.
	/// </summary>
	private float onPressContentYOffset = 0f;
	private float onPressTouchYPos = 0f;
	private Vector3 prevTouchPos = Vector3.zero;
	private float inertiaValue = 0f;
	private bool inertiaEnabled = false;
	private bool contentsPressed = false;

	/// <summary>
	/// Lays out first, then parks each band off screen: header up by its own height, footer down by
	/// its own height, content up by contentsRect.yMax so its bottom edge meets the top of the
	/// screen. Only the move-in animations get SetProgressFunction with the slowdown progress; the
	/// move-outs are left as constructed.
	/// </summary>
	void Start()
	{
		mainScreen = this.GetComponent<MainScreen>();
		// Must run before the offsets and animations below, which read headerBackgroundSize,
		// closeBtnBackgroundSize and contentsRect.
		CalculateSizes();
		normalStateColor = ColorFromRGB(240, 252, 0);
		activeStateColor = ColorFromRGB(60, 60, 60);
		galleryActiveStateColor = ColorFromRGB(77, 77, 77);
		currentHeaderYOffset = -headerBackgroundSize.y;
		currentFooterYOffset = closeBtnBackgroundSize.y;
		currentContentOffset = -contentsRect.yMax;
		headerMatrix = Matrix4x4.TRS(new Vector3(0f, currentHeaderYOffset, 0f), Quaternion.identity, Vector3.one);
		footerMatrix = Matrix4x4.TRS(new Vector3(0f, currentFooterYOffset, 0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
		contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		headerMoveOutAnimation = new VerticalMoveAnimation(0.2f, 0f, -headerBackgroundSize.y);
		footerMoveOutAnimation = new VerticalMoveAnimation(0.2f, 0f, closeBtnBackgroundSize.y);
		headerMoveInAnimation = new VerticalMoveAnimation(0.2f, -headerBackgroundSize.y, 0f);
		footerMoveInAnimation = new VerticalMoveAnimation(0.2f, closeBtnBackgroundSize.y, 0f);
		contentMoveInAnimation = new VerticalMoveAnimation(0.5f, -contentsRect.yMax, 0f);
		contentMoveOutAnimation = new VerticalMoveAnimation(0.5f, 0f, -contentsRect.yMax);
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
		this.GetComponent<TouchEmulator>().AddTouchableElement(this);
		gallery = this.GetComponent<GalleryManager>();
	}
	
	/// <summary>
	/// Ticks all six animations every frame whether or not they are playing; their events, not this
	/// method, update the matrices.
	/// </summary>
	void Update()
	{
		float elapsedTime = Time.deltaTime;
		headerMoveOutAnimation.Update(elapsedTime);
		footerMoveOutAnimation.Update(elapsedTime);
		headerMoveInAnimation.Update(elapsedTime);
		footerMoveInAnimation.Update(elapsedTime);
		contentMoveInAnimation.Update(elapsedTime);
		contentMoveOutAnimation.Update(elapsedTime);
		// While inertiaEnabled is set, each frame moves the content by inertia times a quarter of
		// the screen height, e.g. 0.05 on an 800 px screen moves it 10 px, then clamps it as a
		// drag would.
		if (inertiaEnabled) {
			currentContentOffset += inertiaValue * Screen.height * 0.25f;
			// The lower bound lets the content rise until its bottom reaches the top of the
			// footer, and 0 is its resting place. With the layout from CalculateSizes,
			// contentsRect.yMax equals Screen.height minus the footer height, so both bounds come
			// out as 0 while Screen.height is unchanged.
			currentContentOffset = Mathf.Clamp(currentContentOffset, -contentsRect.yMax + Screen.height - closeBtnBackgroundSize.y, 0f);
			contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
			invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		}
		// Decays inertia toward zero by a share of about ten times deltaTime per frame, and clears
		// inertiaEnabled once its magnitude falls under 0.001.
		inertiaValue = Mathf.Lerp(inertiaValue, 0, Time.deltaTime * 10f);
		if (Mathf.Abs(inertiaValue) < 0.001f) {
			inertiaEnabled = false;
		}
	}
	
	/// <summary>
	/// Derives every rect from the current screen size: header 12.6% of height, footer 10.1%,
	/// content the space between, and each arrow 10% of the width at the content edges. For
	/// 480x800: header height 100.8, footer at y 719.2 with height 80.8, content at y 100.8 with
	/// height 618.4, arrows 48 wide, picture 384 wide from x 48. Rerunning it refits the title
	/// heights to the current translations.
	/// </summary>
	void CalculateSizes()
	{
		Vector2 screenSize = new Vector2(Screen.width, Screen.height);
		headerBackgroundSize = new Vector2(screenSize.x, screenSize.y * 0.126f);
		headerIconSize = new Vector2(headerBackgroundSize.y, headerBackgroundSize.y);
		headerBackgroundRect = new Rect(0, 0, headerBackgroundSize.x, headerBackgroundSize.y);
		// The icon is square with the header height as its side, 7.4% of the width in from the
		// left, and centered on the header vertically.
		headerIconRect = new Rect(screenSize.x * 0.074f, headerBackgroundRect.center.y - headerIconSize.y * 0.5f, headerIconSize.x, headerIconSize.y);
		closeBtnBackgroundSize = new Vector2(screenSize.x, screenSize.y * 0.101f);
		closeBtnBackgroundRect = new Rect(0f, screenSize.y - closeBtnBackgroundSize.y, closeBtnBackgroundSize.x, closeBtnBackgroundSize.y);
		closeBtnIconSize = new Vector2(closeBtnBackgroundSize.y * 0.7f, closeBtnBackgroundSize.y * 0.7f);
		closeBtnIconRect = new Rect(closeBtnBackgroundRect.center.x - closeBtnIconSize.x * 0.5f, closeBtnBackgroundRect.center.y - closeBtnIconSize.y * 0.5f, closeBtnIconSize.x, closeBtnIconSize.y);
		logoIconSize = new Vector2(headerBackgroundSize.y, headerBackgroundSize.y);
		logoIconRect = new Rect(screenSize.x * 0.041f, 0f, logoIconSize.x, logoIconSize.y);
		// Label width is what remains after the logo, a 3% gap before the text and a 5.5% right
		// margin; height then comes from CalcHeight on the wrapped translated text.
		headerLabelSize = new Vector2(headerBackgroundSize.x - (logoIconRect.xMax + screenSize.x * 0.03f + screenSize.x * 0.055f), 0f);
		headerLabelSize.y = headerLabelStyle.CalcHeight(new GUIContent(GetHeaderTitleLine0()), headerLabelSize.x);
		headerBoldLabelSize = new Vector2(headerBackgroundSize.x - (logoIconRect.xMax + screenSize.x * 0.03f + screenSize.x * 0.055f), 0f);
		headerBoldLabelSize.y = headerBoldLabelStyle.CalcHeight(new GUIContent(GetHeaderTitleLine1()), headerBoldLabelSize.x);
		float totalHeight = headerLabelSize.y + headerBoldLabelSize.y;
		// The two title lines are stacked and centered as one block on the logo's vertical center.
		headerLabelRect = new Rect(logoIconRect.xMax + screenSize.x * 0.03f, logoIconRect.center.y - totalHeight * 0.5f, headerLabelSize.x, headerLabelSize.y);
		headerBoldLabelRect = new Rect(logoIconRect.xMax + screenSize.x * 0.03f, headerLabelRect.yMax, headerBoldLabelSize.x, headerBoldLabelSize.y);
		contentsSize = new Vector2(screenSize.x, screenSize.y - (headerBackgroundSize.y + closeBtnBackgroundSize.y));
		contentsRect = new Rect(0f, headerBackgroundSize.y, contentsSize.x, contentsSize.y);
		prevBtnBackgroundSize = new Vector2(contentsSize.x * 0.1f, contentsSize.y);
		prevBtnBackgroundRect = new Rect(0f, headerBackgroundSize.y, prevBtnBackgroundSize.x, prevBtnBackgroundSize.y);
		prevBtnIconSize = new Vector2(prevBtnBackgroundSize.x * 0.9f, prevBtnBackgroundSize.x * 0.9f);
		prevBtnIconRect = new Rect(prevBtnBackgroundRect.center.x - prevBtnIconSize.x * 0.5f, prevBtnBackgroundRect.center.y - prevBtnIconSize.y * 0.5f, prevBtnIconSize.x, prevBtnIconSize.y);
		nextBtnBackgroundSize = new Vector2(contentsSize.x * 0.1f, contentsSize.y);
		nextBtnBackgroundRect = new Rect(screenSize.x - nextBtnBackgroundSize.x, headerBackgroundSize.y, nextBtnBackgroundSize.x, nextBtnBackgroundSize.y);
		nextBtnIconSize = new Vector2(nextBtnBackgroundSize.x * 0.9f, nextBtnBackgroundSize.x * 0.9f);
		nextBtnIconRect = new Rect(nextBtnBackgroundRect.center.x - nextBtnIconSize.x * 0.5f, nextBtnBackgroundRect.center.y - nextBtnIconSize.y * 0.5f, nextBtnIconSize.x, nextBtnIconSize.y);
		// The picture fills the space between the arrows; twice the next-arrow width is subtracted
		// because both arrows share one width.
		previewImageRect = new Rect(prevBtnBackgroundRect.xMax, contentsRect.yMin, contentsSize.x - nextBtnBackgroundRect.width * 2f, contentsSize.y);
	}
	
	/// <summary>
	/// Each title is looked up through GlobalInfo.translate on every call, so OnGUI shows the
	/// current language; the literal is the lookup key.
	/// </summary>
	string GetHeaderTitleLine0()
	{
		return GlobalInfo.translate("BELRERIA");
	}
	
	string GetHeaderTitleLine1()
	{
		return GlobalInfo.translate("APLIKACJA NA TELEFONY Z FOTOKODAMI 2D");
	}
	
	/// <summary>
	/// Scales 0-255 channels into Unity's 0-1 range with full alpha; 60, for example, becomes about
	/// 0.235.
	/// </summary>
	Color ColorFromRGB(byte r, byte g, byte b)
	{
		float multiplier = 1f / 255f;
		return new Color(r * multiplier, g * multiplier, b * multiplier, 1f);
	}
	
	private bool AnimationInProgress()
	{
		return numPlayingAnimations != 0;
	}
	
	/// <summary>
	/// Draws content first, then header, then footer, so the header and footer paint over content
	/// scrolled beneath them. GUI.matrix is switched per band, which keeps every rect in unshifted
	/// layout coordinates.
	/// </summary>
	void OnGUI()
	{
		if (!isVisible) {
			return;
		}
		GUI.matrix = contentMatrix;
		GUI.color = Color.white;
		GUI.DrawTexture(contentsRect, contentsBackgroundTexture);
		GUI.color = Color.white;
		// Shows the current picture once GalleryManager reports it downloaded; until then the
		// picture area holds a translated waiting text.
		if (gallery.isCurrentDownloaded()) 
			GUI.Label(previewImageRect, gallery.CurrentImage, imageStyle);	
		else
			GUI.Label(previewImageRect, GlobalInfo.translate("Ściąganie informacji..."), downloadInfoStyle);
		GUI.color = Color.white;
		// Each arrow swaps to its style's active background while held.
		GUI.DrawTexture(prevBtnIconRect, prevBtnPressed? prevIconStyle.active.background : prevIconStyle.normal.background);
		GUI.color = Color.white;
		GUI.DrawTexture(nextBtnIconRect, nextBtnPressed? nextIconStyle.active.background : nextIconStyle.normal.background);		
		GUI.matrix = headerMatrix;
		GUI.color = normalStateColor;
		GUI.DrawTexture(headerBackgroundRect, headerBackgroundTexture);
		GUI.color = Color.white;
		GUI.DrawTexture(headerIconRect, headerIconTexture);
		GUI.color = activeStateColor;
		GUI.Label(headerLabelRect, GetHeaderTitleLine0(), headerLabelStyle);
		GUI.Label(headerBoldLabelRect, GetHeaderTitleLine1(), headerBoldLabelStyle);
		GUI.matrix = footerMatrix;
		// The close button is tinted dark while held and yellow otherwise.
		GUI.color = closeBtnPressed? activeStateColor : normalStateColor;
		GUI.DrawTexture(closeBtnBackgroundRect, closeBtnBackgroundTexture);
		GUI.color = Color.white;
		GUI.DrawTexture(closeBtnIconRect, closeBtnPressed? closeIconStyle.active.background : closeIconStyle.normal.background);
	}
	
	/// <summary>
	/// Ignored while any slide is running. The counter is set before Play because each finished
	/// callback decrements it. The gallery gets a clone of ii and starts at picture 0, so ii must
	/// be non-null whenever a GalleryManager is present.
	/// </summary>
	public void Show(InvestmentInfo ii)
	{
		if (AnimationInProgress()) {
			return;
		}
		showing = true;
		isVisible = true;
		numPlayingAnimations = 3;
		headerMoveInAnimation.Play();
		footerMoveInAnimation.Play();
		contentMoveInAnimation.Play();
		if (gallery != null) {
			gallery.loadInvestmentInfo(ii.Clone());
			gallery.showImage(0);
		}
	}
	
	/// <summary>
	/// Each move callback stores the new offset and rebuilds that band's matrix; the finished
	/// variants also report to the shared counter.
	/// </summary>
	private void OnHeaderMoveOut(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0f, currentHeaderYOffset, 0f), Quaternion.identity, Vector3.one);
	}
	
	private void OnHeaderMoveOutFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0f, currentHeaderYOffset, 0f), Quaternion.identity, Vector3.one);
		OnMoveOutAnimationFinished();
	}
	
	/// <summary>
	/// The footer also rebuilds its inverse because button touches are mapped through it.
	/// </summary>
	private void OnFooterMoveOut(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0f, currentFooterYOffset, 0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
	}
	
	private void OnFooterMoveOutFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0f, currentFooterYOffset, 0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
		OnMoveOutAnimationFinished();
	}
	
	private void OnHeaderMoveIn(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0f, currentHeaderYOffset, 0f), Quaternion.identity, Vector3.one);
	}
	
	private void OnHeaderMoveInFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0f, currentHeaderYOffset, 0f), Quaternion.identity, Vector3.one);
		OnMoveInAnimationFinished();
	}
	
	private void OnFooterMoveIn(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0f, currentFooterYOffset, 0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
	}
	
	private void OnFooterMoveInFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0f, currentFooterYOffset, 0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
		OnMoveInAnimationFinished();
	}
	
	/// <summary>
	/// Content keeps its inverse current because content presses are hit-tested through it.
	/// </summary>
	private void OnContentMoveIn(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
	}
	
	private void OnContentMoveInFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		OnMoveInAnimationFinished();
	}
	
	private void OnContentMoveOut(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
	}
	
	private void OnContentMoveOutFinished(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		OnMoveOutAnimationFinished();
	}
	
	/// <summary>
	/// The last of the three move-outs to finish hides the screen, drops the parsed info and shows
	/// MainScreen; earlier ones only decrement.
	/// </summary>
	private void OnMoveOutAnimationFinished()
	{
		numPlayingAnimations--;
		if (numPlayingAnimations == 0) {
			investmentInfo = null;
			isVisible = false;
			mainScreen.Show();
		}
	}
	
	/// <summary>
	/// The last move-in to finish clears showing and re-lays out, reading the screen size and
	/// translations again.
	/// </summary>
	private void OnMoveInAnimationFinished()
	{
		numPlayingAnimations--;
		if (numPlayingAnimations == 0) {
			showing = false;
			CalculateSizes();
		}
	}
	
	/// <summary>
	/// Makes the move-in start from fully hidden again, and makes the move-out start from the
	/// current scroll offset so the content slides away from where it is instead of jumping to 0
	/// first. The counter must be 3 before Play so that it matches the three finished callbacks.
	/// </summary>
	private void OnCloseClicked()
	{
		contentMoveInAnimation.SetParameters(0.5f, -contentsRect.yMax, 0f);
		contentMoveOutAnimation.SetParameters(0.5f, currentContentOffset, -contentsRect.yMax);
		numPlayingAnimations = 3;
		headerMoveOutAnimation.Play();
		footerMoveOutAnimation.Play();
		contentMoveOutAnimation.Play();
	}
	
	private void OnGalleryPrevClicked() 
	{
		if (gallery != null) gallery.showPrev();
	}
	
	private void OnGalleryNextClicked() 
	{
		if (gallery != null) gallery.showNext();		
	}

	/// <summary>
	/// Ignored during slides or while hidden. The touch is mapped through the inverse footer
	/// translation and tested against the close, previous and next rects in that order, and the
	/// first hit is marked pressed. The content is tested only when no button was hit and
	/// investmentInfo is set; a hit records the anchor and zeroes inertia.
	/// </summary>
	public override void OnPressedBySingleTouch(Vector3 pt)
	{
		if (AnimationInProgress() || !isVisible) {
			return;
		}
		Vector3 localPt = invFooterMatrix.MultiplyPoint(pt);
		if (closeBtnBackgroundRect.Contains(localPt)) {
			closeBtnPressed = true;
			return;	
		} else if (prevBtnBackgroundRect.Contains(localPt)) {
			prevBtnPressed = true;
			return;
		} else if (nextBtnBackgroundRect.Contains(localPt)) {
			nextBtnPressed = true;
			return;
		}
		if (investmentInfo != null) {
			localPt = invContentMatrix.MultiplyPoint(pt);
			if (contentsRect.Contains(localPt)) {
				contentsPressed = true;
				onPressContentYOffset = currentContentOffset;
				onPressTouchYPos = pt.y;
				inertiaValue = 0f;
				prevTouchPos = pt;
				return;
			}
		}
	}
	
	/// <summary>
	/// The offset is the press offset plus the total finger travel since the press, then clamped.
	/// Inertia adds each step's travel as a fraction of screen height, so a 16 px step on an 800 px
	/// screen adds 0.02.
	/// </summary>
	public override void OnSingleTouchMoved(Vector3 pt)
	{
		if (contentsPressed) {
			inertiaValue += (pt.y - prevTouchPos.y) / Screen.height;
			prevTouchPos = pt;
			currentContentOffset = onPressContentYOffset + (pt.y - onPressTouchYPos);
			currentContentOffset = Mathf.Clamp(currentContentOffset, -contentsRect.yMax + Screen.height - closeBtnBackgroundSize.y, 0f);
			contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
			invContentMatrix = Matrix4x4.Inverse(contentMatrix);
		}
	}
	
	/// <summary>
	/// A button fires only if the release point, mapped as at press time, is still inside the
	/// pressed rect; sliding off and lifting cancels it, and the flag is cleared either way. A
	/// content drag applies its final position with the same formula and clamp used while moving,
	/// then leaves the rest to its inertia.
	/// </summary>
	public override void OnSingleTouchReleased(Vector3 pt)
	{
		if (closeBtnPressed) {
			pt = invFooterMatrix.MultiplyPoint(pt);
			closeBtnPressed = false;
			if (closeBtnBackgroundRect.Contains(pt)) {
				OnCloseClicked();
				return;	
			}
			return;
		}
		else if (prevBtnPressed) {
			pt = invFooterMatrix.MultiplyPoint(pt);
			prevBtnPressed = false;
			if (prevBtnBackgroundRect.Contains(pt)) {
				OnGalleryPrevClicked();
				return;	
			}
			return;
		}
		else if (nextBtnPressed) {
			pt = invFooterMatrix.MultiplyPoint(pt);
			nextBtnPressed = false;
			if (nextBtnBackgroundRect.Contains(pt)) {
				OnGalleryNextClicked();
				return;	
			}
			return;
		}
		if (contentsPressed) 
		{
			contentsPressed = false;
			inertiaEnabled = true;
			currentContentOffset = onPressContentYOffset + (pt.y - onPressTouchYPos);
			currentContentOffset = Mathf.Clamp(currentContentOffset, -contentsRect.yMax + Screen.height - closeBtnBackgroundSize.y, 0f);
			contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
			invContentMatrix = Matrix4x4.Inverse(contentMatrix);
			return;
		}
	}
	
	/// <summary>
	/// Clears every pressed state without firing a button or moving the content.
	/// </summary>
	public override void AbortCurrentAction()
	{
		if (closeBtnPressed) 
		{
			closeBtnPressed = false;
		}
		if (prevBtnPressed) 
		{
			prevBtnPressed = false;
		}
		if (nextBtnPressed) 
		{
			nextBtnPressed = false;
		}
		if (contentsPressed) 
		{
			contentsPressed = false;
		}
	}

	/// <summary>
	/// Coroutine that waits for the request, then parses only if it succeeded and the screen is
	/// still visible, so a response that arrives after closing is dropped.
	/// </summary>
	IEnumerator DownloadInvestmentXml(string url)
	{
		WWW www = new WWW(url);
		Debug.Log("waiting to download");
		yield return www;
		if (www.error == null && www.isDone && isVisible) {
			Debug.Log(www.text);
			ParseXml(www.text);
		}
	}
	
	/// <summary>
	/// Fills investmentInfo only when the single responseCode element parses as 0 and exactly one
	/// investmentArea exists. Any other shape goes to ParseXmlError and leaves investmentInfo as it
	/// was.
	/// </summary>
	void ParseXml(string xmlContents)
	{
		Debug.Log("started to parse");
		XmlDocument document = new XmlDocument();
		// With no resolver, LoadXml does not fetch external DTDs or entities.
		document.XmlResolver = null;
		// If the first load fails, the first character is skipped and the rest is loaded again; a
		// second failure throws out of this method.
		try {
			document.LoadXml(xmlContents);
		}
		catch (XmlException) {
			StringReader stringReader = new StringReader(xmlContents);
			stringReader.Read();
			document.LoadXml(stringReader.ReadToEnd());
		}
		XmlNodeList nodeList = document.GetElementsByTagName("responseCode");
		if (nodeList.Count != 1) {
			ParseXmlError();
			return;
		}
		int responseCode;
		if (!int.TryParse(nodeList[0].InnerText, out responseCode)) {
			ParseXmlError();
			return;
		}
		if (responseCode != 0) {
			ParseXmlError();
			return;
		}
		nodeList = document.GetElementsByTagName("investmentArea");
		if (nodeList.Count != 1) {
			ParseXmlError();
			return;
		}
		XmlNode investmentAreaNode = nodeList[0];
		investmentInfo = new InvestmentInfo();
		// Known child elements are copied by name. Unknown ones are ignored, a repeated one
		// overwrites the earlier value, and a non-numeric position leaves 0.
		foreach (XmlNode node in investmentAreaNode.ChildNodes) {
			if (node.Name == "position") {
				int.TryParse(node.InnerText, out investmentInfo.position);
			}
			else if (node.Name == "name") {
				investmentInfo.name = node.InnerText;
			}
			else if (node.Name == "localization") {
				investmentInfo.localization = node.InnerText;
			}
			else if (node.Name == "area") {
				investmentInfo.area = node.InnerText;
			}
			else if (node.Name == "expansion") {
				investmentInfo.expansion = node.InnerText;
			}
			else if (node.Name == "purpose") {
				investmentInfo.purpose = node.InnerText;
			}
			else if (node.Name == "access") {
				investmentInfo.access = node.InnerText;
			}
			else if (node.Name == "highway") {
				investmentInfo.highway = node.InnerText;
			}
		}
		// Re-lays out now unless a slide-in is running, in which case OnMoveInAnimationFinished
		// does it at the end.
		if (!showing && isVisible) {
			CalculateSizes();
		}
	}
	
	void ParseXmlError()
	{
	}
}

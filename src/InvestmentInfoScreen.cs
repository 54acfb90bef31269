/*
 * Shows the details of the investment area whose QR code was scanned, drawn with immediate-mode GUI
 * in three bands as GalleryScreen: a header that slides down from above, a footer with the close
 * and gallery buttons that slides up from below, and a content band with the area's details that
 * scrolls by drag with inertia. Show slides the bands in and downloads the area's XML from the
 * portal; the close button slides them out and calls MainScreen.Show, the gallery button does the
 * same and calls GalleryScreen.Show with the parsed info.
 */
using System.IO;
using System.Collections;
using System.Xml;
using UnityEngine;

public class InvestmentInfoScreen : TouchableElement
{
	public override bool visible {
		get {
			return isVisible;
		}
	}

	public override bool pressed {
		get {
			return closeBtnPressed || galleryBtnPressed || contentsPressed;
		}
	}

	private bool closeBtnPressed = false;
	private bool galleryBtnPressed = false;
	private bool contentsPressed = false;

	private bool isVisible = false;
	/// <summary>
	/// Counts slide animations still running; any nonzero value blocks touches and a second Show.
	/// </summary>
	private int numPlayingAnimations = 0;
	/// <summary>
	/// Set by the gallery button, so the end of the slide-out opens GalleryScreen, not MainScreen.
	/// </summary>
	private bool galleryClicked = false;

	private MainScreen mainScreen = null;
	private GalleryScreen galleryScreen = null;

	private Color normalStateColor;
	private Color activeStateColor;

	private VerticalMoveAnimation headerMoveOutAnimation;
	private VerticalMoveAnimation footerMoveOutAnimation;
	private VerticalMoveAnimation headerMoveInAnimation;
	private VerticalMoveAnimation footerMoveInAnimation;
	private VerticalMoveAnimation contentMoveInAnimation;
	private VerticalMoveAnimation contentMoveOutAnimation;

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
	private Vector2 footerBtnBackgroundSize;
	private Rect closeBtnBackgroundRect;
	private Rect galleryBtnBackgroundRect;
	private Vector2 footerBtnIconSize;
	private Rect closeBtnIconRect;
	private Rect galleryBtnIconRect;
	private Rect contentsRect;
	private Rect statusLabelRect;
	private Rect nameLabelRect;
	private Rect[] captionLabelRects = new Rect[6];
	private Rect[] valueLabelRects = new Rect[6];

	public Texture headerBackgroundTexture;
	public Texture headerIconTexture;
	public Texture closeBtnBackgroundTexture;
	public Texture galleryBtnBackgroundTexture;
	public Texture contentsBackgroundTexture;
	public GUIStyle closeIconStyle;
	public GUIStyle galleryIconStyle;
	public GUIStyle headerLabelStyle;
	public GUIStyle headerBoldLabelStyle;
	public GUIStyle downloadInfoStyle;
	public GUIStyle nameLabelStyle;
	public GUIStyle captionLabelStyle;
	public GUIStyle valueLabelStyle;
	public string target_http = string.Empty;
	/// <summary>
	/// Stays null until ParseXml fills it; the gallery button works only while it is set.
	/// </summary>
	private InvestmentInfo investmentInfo = null;
	/// <summary>
	/// Set when the download fails or ParseXmlError is reached; the content then shows the error text.
	/// </summary>
	private bool downloadFailed = false;
	/// <summary>
	/// The download of the area shown last; an earlier one that ends later is dropped.
	/// </summary>
	private WWW download = null;
	/// <summary>
	/// True from Show until every move-in has finished; ParseXml skips relayout while it is set.
	/// </summary>
	private bool showing = false;
	private float onPressContentYOffset = 0f;
	private float onPressTouchYPos = 0f;
	private Vector3 prevTouchPos = Vector3.zero;
	private float inertiaValue = 0f;
	private bool inertiaEnabled = false;

	/// <summary>
	/// Lays out first, then parks each band off screen, as GalleryScreen does.
	/// </summary>
	void Start()
	{
		mainScreen = this.GetComponent<MainScreen>();
		galleryScreen = this.GetComponent<GalleryScreen>();
		CalculateSizes();
		normalStateColor = ColorFromRGB(240, 252, 0);
		activeStateColor = ColorFromRGB(60, 60, 60);
		OnHeaderMove(null, -headerBackgroundSize.y);
		OnFooterMove(null, footerBtnBackgroundSize.y);
		OnContentMove(null, -contentsRect.yMax);
		headerMoveOutAnimation = new VerticalMoveAnimation(0.2f, 0f, -headerBackgroundSize.y);
		footerMoveOutAnimation = new VerticalMoveAnimation(0.2f, 0f, footerBtnBackgroundSize.y);
		headerMoveInAnimation = new VerticalMoveAnimation(0.2f, -headerBackgroundSize.y, 0f);
		footerMoveInAnimation = new VerticalMoveAnimation(0.2f, footerBtnBackgroundSize.y, 0f);
		contentMoveInAnimation = new VerticalMoveAnimation(0.5f, -contentsRect.yMax, 0f);
		contentMoveOutAnimation = new VerticalMoveAnimation(0.5f, 0f, -contentsRect.yMax);
		headerMoveInAnimation.SetProgressFunction(new SlowdownAnimationProgress());
		footerMoveInAnimation.SetProgressFunction(new SlowdownAnimationProgress());
		contentMoveInAnimation.SetProgressFunction(new SlowdownAnimationProgress());
		// Each band's move and finished events set its offset; the finished ones also count down.
		headerMoveOutAnimation.OnMoveEvent += OnHeaderMove;
		headerMoveOutAnimation.OnMoveFinishedEvent += OnHeaderMove;
		headerMoveOutAnimation.OnMoveFinishedEvent += OnMoveOutAnimationFinished;
		headerMoveInAnimation.OnMoveEvent += OnHeaderMove;
		headerMoveInAnimation.OnMoveFinishedEvent += OnHeaderMove;
		headerMoveInAnimation.OnMoveFinishedEvent += OnMoveInAnimationFinished;
		footerMoveOutAnimation.OnMoveEvent += OnFooterMove;
		footerMoveOutAnimation.OnMoveFinishedEvent += OnFooterMove;
		footerMoveOutAnimation.OnMoveFinishedEvent += OnMoveOutAnimationFinished;
		footerMoveInAnimation.OnMoveEvent += OnFooterMove;
		footerMoveInAnimation.OnMoveFinishedEvent += OnFooterMove;
		footerMoveInAnimation.OnMoveFinishedEvent += OnMoveInAnimationFinished;
		contentMoveOutAnimation.OnMoveEvent += OnContentMove;
		contentMoveOutAnimation.OnMoveFinishedEvent += OnContentMove;
		contentMoveOutAnimation.OnMoveFinishedEvent += OnMoveOutAnimationFinished;
		contentMoveInAnimation.OnMoveEvent += OnContentMove;
		contentMoveInAnimation.OnMoveFinishedEvent += OnContentMove;
		contentMoveInAnimation.OnMoveFinishedEvent += OnMoveInAnimationFinished;
		this.GetComponent<TouchEmulator>().AddTouchableElement(this);
	}

	/// <summary>
	/// Ticks the six animations, then moves the content by the inertia of the last drag as
	/// HelpScreen does.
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
		if (inertiaEnabled) {
			OnContentMove(null, Mathf.Clamp(currentContentOffset + inertiaValue * contentsRect.height * 0.25f, -contentsRect.yMax + Screen.height, 0f));
		}
		inertiaValue = Mathf.Lerp(inertiaValue, 0f, Time.deltaTime * 7f);
		if (Mathf.Abs(inertiaValue) < 0.001f) {
			inertiaEnabled = false;
		}
	}

	/// <summary>
	/// Derives every rect from the screen size and the texts shown now: header 12.6% of height,
	/// footer 10.1% split into two half-width buttons, and the content from the top of the screen
	/// down to the last detail, at least a screen high, with room for the footer below it.
	/// </summary>
	void CalculateSizes()
	{
		Vector2 screenSize = new Vector2(Screen.width, Screen.height);
		headerBackgroundSize = new Vector2(screenSize.x, screenSize.y * 0.126f);
		headerIconSize = new Vector2(headerBackgroundSize.y * 0.7f, headerBackgroundSize.y * 0.7f);
		headerBackgroundRect = new Rect(0f, 0f, headerBackgroundSize.x, headerBackgroundSize.y);
		headerIconRect = new Rect(screenSize.x * 0.074f, headerBackgroundRect.center.y - headerIconSize.y * 0.5f, headerIconSize.x, headerIconSize.y);
		headerLabelSize = new Vector2(headerBackgroundSize.x - (headerIconRect.xMax + screenSize.x * 0.03f + screenSize.x * 0.055f), 0f);
		headerLabelSize.y = headerLabelStyle.CalcHeight(new GUIContent(GetHeaderTitleLine0()), headerLabelSize.x);
		headerBoldLabelSize = new Vector2(headerLabelSize.x, 0f);
		headerBoldLabelSize.y = headerBoldLabelStyle.CalcHeight(new GUIContent(GetHeaderTitleLine1()), headerBoldLabelSize.x);
		float totalHeight = headerLabelSize.y + headerBoldLabelSize.y;
		headerLabelRect = new Rect(headerIconRect.xMax + screenSize.x * 0.03f, headerBackgroundRect.center.y - totalHeight * 0.5f, headerLabelSize.x, headerLabelSize.y);
		headerBoldLabelRect = new Rect(headerLabelRect.x, headerLabelRect.yMax, headerBoldLabelSize.x, headerBoldLabelSize.y);
		footerBtnBackgroundSize = new Vector2(screenSize.x * 0.5f, screenSize.y * 0.101f);
		closeBtnBackgroundRect = new Rect(0f, screenSize.y - footerBtnBackgroundSize.y, footerBtnBackgroundSize.x, footerBtnBackgroundSize.y);
		galleryBtnBackgroundRect = new Rect(closeBtnBackgroundRect.xMax, closeBtnBackgroundRect.y, footerBtnBackgroundSize.x, footerBtnBackgroundSize.y);
		footerBtnIconSize = new Vector2(footerBtnBackgroundSize.y * 0.7f, footerBtnBackgroundSize.y * 0.7f);
		closeBtnIconRect = new Rect(closeBtnBackgroundRect.center.x - footerBtnIconSize.x * 0.5f, closeBtnBackgroundRect.center.y - footerBtnIconSize.y * 0.5f, footerBtnIconSize.x, footerBtnIconSize.y);
		galleryBtnIconRect = new Rect(galleryBtnBackgroundRect.center.x - footerBtnIconSize.x * 0.5f, galleryBtnBackgroundRect.center.y - footerBtnIconSize.y * 0.5f, footerBtnIconSize.x, footerBtnIconSize.y);
		// The details stand one under another between 8.1% margins, each caption above its value.
		float textX = screenSize.x * 0.081f;
		float textWidth = screenSize.x - textX * 2f;
		float gap = screenSize.y * 0.02f;
		float y = headerBackgroundRect.yMax + screenSize.y * 0.04f;
		statusLabelRect = new Rect(textX, y, textWidth, downloadInfoStyle.CalcHeight(new GUIContent(GetStatusText()), textWidth));
		float bottom = statusLabelRect.yMax;
		if (investmentInfo != null) {
			nameLabelRect = new Rect(textX, y, textWidth, nameLabelStyle.CalcHeight(new GUIContent(investmentInfo.name), textWidth));
			y = nameLabelRect.yMax + gap;
			string[] values = GetDetailValues();
			for (int i = 0; i < values.Length; i++) {
				captionLabelRects[i] = new Rect(textX, y, textWidth, captionLabelStyle.CalcHeight(new GUIContent(GetCaption(i)), textWidth));
				valueLabelRects[i] = new Rect(textX, captionLabelRects[i].yMax, textWidth, valueLabelStyle.CalcHeight(new GUIContent(values[i]), textWidth));
				y = valueLabelRects[i].yMax + gap;
			}
			bottom = y;
		}
		contentsRect = new Rect(0f, 0f, screenSize.x, Mathf.Max(screenSize.y, bottom + footerBtnBackgroundSize.y + screenSize.y * 0.079f));
	}

	string GetHeaderTitleLine0()
	{
		return GlobalInfo.translate("TEREN INWESTYCYJNY");
	}

	string GetHeaderTitleLine1()
	{
		return GlobalInfo.translate("APLIKACJA NA TELEFONY Z FOTOKODAMI 2D");
	}

	string GetStatusText()
	{
		if (downloadFailed) {
			return GlobalInfo.translate("Nie udało się pobrać informacji o terenie");
		}
		return GlobalInfo.translate("Ściąganie informacji...");
	}

	/// <summary>
	/// The translated caption of the i-th detail, in the order of GetDetailValues.
	/// </summary>
	string GetCaption(int i)
	{
		switch (i) {
		case 0:
			return GlobalInfo.translate("Lokalizacja");
		case 1:
			return GlobalInfo.translate("Powierzchnia");
		case 2:
			return GlobalInfo.translate("Możliwość rozbudowy");
		case 3:
			return GlobalInfo.translate("Przeznaczenie");
		case 4:
			return GlobalInfo.translate("Dojazd");
		default:
			return GlobalInfo.translate("Autostrada");
		}
	}

	string[] GetDetailValues()
	{
		return new string[] { investmentInfo.localization, investmentInfo.area, investmentInfo.expansion,
			investmentInfo.purpose, investmentInfo.access, investmentInfo.highway };
	}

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
	/// Draws content first, then header, then footer, so the bands paint over the scrolled content.
	/// </summary>
	void OnGUI()
	{
		if (!isVisible) {
			return;
		}
		GUI.matrix = contentMatrix;
		GUI.color = Color.white;
		GUI.DrawTexture(contentsRect, contentsBackgroundTexture);
		GUI.color = activeStateColor;
		// The details are laid out once the slide-in ends; until then the status text stays.
		if (investmentInfo == null || showing) {
			GUI.Label(statusLabelRect, GetStatusText(), downloadInfoStyle);
		}
		else {
			GUI.Label(nameLabelRect, investmentInfo.name, nameLabelStyle);
			string[] values = GetDetailValues();
			for (int i = 0; i < values.Length; i++) {
				GUI.Label(captionLabelRects[i], GetCaption(i), captionLabelStyle);
				GUI.Label(valueLabelRects[i], values[i], valueLabelStyle);
			}
		}
		GUI.matrix = headerMatrix;
		GUI.color = normalStateColor;
		GUI.DrawTexture(headerBackgroundRect, headerBackgroundTexture);
		GUI.color = Color.white;
		GUI.DrawTexture(headerIconRect, headerIconTexture);
		GUI.color = activeStateColor;
		GUI.Label(headerLabelRect, GetHeaderTitleLine0(), headerLabelStyle);
		GUI.Label(headerBoldLabelRect, GetHeaderTitleLine1(), headerBoldLabelStyle);
		GUI.matrix = footerMatrix;
		GUI.color = closeBtnPressed? activeStateColor : normalStateColor;
		GUI.DrawTexture(closeBtnBackgroundRect, closeBtnBackgroundTexture);
		GUI.color = Color.white;
		GUI.DrawTexture(closeBtnIconRect, closeBtnPressed? closeIconStyle.active.background : closeIconStyle.normal.background);
		GUI.color = galleryBtnPressed? activeStateColor : normalStateColor;
		GUI.DrawTexture(galleryBtnBackgroundRect, galleryBtnBackgroundTexture);
		GUI.color = Color.white;
		GUI.DrawTexture(galleryBtnIconRect, galleryBtnPressed? galleryIconStyle.active.background : galleryIconStyle.normal.background);
	}

	/// <summary>
	/// Ignored while any slide is running. Forgets the last area, slides the bands in from fully
	/// hidden and starts downloading the area's details.
	/// </summary>
	public void Show(QrCodeData qrCodeData)
	{
		if (AnimationInProgress()) {
			return;
		}
		showing = true;
		isVisible = true;
		investmentInfo = null;
		downloadFailed = false;
		CalculateSizes();
		contentMoveInAnimation.SetParameters(0.5f, -contentsRect.yMax, 0f);
		numPlayingAnimations = 3;
		headerMoveInAnimation.Play();
		footerMoveInAnimation.Play();
		contentMoveInAnimation.Play();
		StartCoroutine(DownloadInvestmentXml(Helper.QrCodeToXmlUrl(qrCodeData)));
	}

	/// <summary>
	/// Each band's offset is stored and its translation matrix rebuilt, by the animations' events,
	/// by Start and by scrolling.
	/// </summary>
	private void OnHeaderMove(VerticalMoveAnimation sender, float yPosition)
	{
		currentHeaderYOffset = yPosition;
		headerMatrix = Matrix4x4.TRS(new Vector3(0f, currentHeaderYOffset, 0f), Quaternion.identity, Vector3.one);
	}

	/// <summary>
	/// The footer also rebuilds its inverse because button touches are mapped through it.
	/// </summary>
	private void OnFooterMove(VerticalMoveAnimation sender, float yPosition)
	{
		currentFooterYOffset = yPosition;
		footerMatrix = Matrix4x4.TRS(new Vector3(0f, currentFooterYOffset, 0f), Quaternion.identity, Vector3.one);
		invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
	}

	/// <summary>
	/// Content keeps its inverse current because content presses are hit-tested through it.
	/// </summary>
	private void OnContentMove(VerticalMoveAnimation sender, float yPosition)
	{
		currentContentOffset = yPosition;
		contentMatrix = Matrix4x4.TRS(new Vector3(0f, currentContentOffset, 0f), Quaternion.identity, Vector3.one);
		invContentMatrix = Matrix4x4.Inverse(contentMatrix);
	}

	/// <summary>
	/// The last of the three move-outs hides the screen, then opens the gallery with the parsed info
	/// or brings MainScreen back, and drops the info.
	/// </summary>
	private void OnMoveOutAnimationFinished(VerticalMoveAnimation sender, float yPosition)
	{
		numPlayingAnimations--;
		if (numPlayingAnimations == 0) {
			isVisible = false;
			if (galleryClicked) {
				galleryScreen.Show(investmentInfo);
			}
			else {
				mainScreen.Show();
			}
			investmentInfo = null;
		}
	}

	/// <summary>
	/// The last move-in clears showing and lays out again for the texts known by then.
	/// </summary>
	private void OnMoveInAnimationFinished(VerticalMoveAnimation sender, float yPosition)
	{
		numPlayingAnimations--;
		if (numPlayingAnimations == 0) {
			showing = false;
			CalculateSizes();
		}
	}

	/// <summary>
	/// Slides the bands out, the content from where it is scrolled to.
	/// </summary>
	private void SlideOut(bool toGallery)
	{
		inertiaEnabled = false;
		galleryClicked = toGallery;
		contentMoveOutAnimation.SetParameters(0.5f, currentContentOffset, -contentsRect.yMax);
		numPlayingAnimations = 3;
		headerMoveOutAnimation.Play();
		footerMoveOutAnimation.Play();
		contentMoveOutAnimation.Play();
	}

	private void OnCloseClicked()
	{
		SlideOut(false);
	}

	private void OnGalleryClicked()
	{
		if (investmentInfo != null) {
			SlideOut(true);
		}
	}

	/// <summary>
	/// Ignored during slides or while hidden. The touch is tested against the footer buttons through
	/// the inverse footer translation, then against the content through the inverse content one.
	/// </summary>
	public override void OnPressedBySingleTouch(Vector3 pt)
	{
		inertiaEnabled = false;
		if (AnimationInProgress() || !isVisible) {
			return;
		}
		Vector3 localPt = invFooterMatrix.MultiplyPoint(pt);
		if (closeBtnBackgroundRect.Contains(localPt)) {
			closeBtnPressed = true;
			return;
		} else if (galleryBtnBackgroundRect.Contains(localPt)) {
			galleryBtnPressed = true;
			return;
		}
		localPt = invContentMatrix.MultiplyPoint(pt);
		if (contentsRect.Contains(localPt)) {
			contentsPressed = true;
			onPressContentYOffset = currentContentOffset;
			onPressTouchYPos = pt.y;
			inertiaValue = 0f;
			prevTouchPos = pt;
		}
	}

	public override void OnSingleTouchMoved(Vector3 pt)
	{
		if (contentsPressed) {
			inertiaValue += (pt.y - prevTouchPos.y) / Screen.height;
			prevTouchPos = pt;
			OnContentMove(null, Mathf.Clamp(onPressContentYOffset + (pt.y - onPressTouchYPos), -contentsRect.yMax + Screen.height, 0f));
		}
	}

	/// <summary>
	/// A button fires only if the release point is still inside the pressed rect; a content drag
	/// applies its final position and leaves the inertia to Update.
	/// </summary>
	public override void OnSingleTouchReleased(Vector3 pt)
	{
		inertiaEnabled = true;
		if (closeBtnPressed) {
			closeBtnPressed = false;
			if (closeBtnBackgroundRect.Contains(invFooterMatrix.MultiplyPoint(pt))) {
				OnCloseClicked();
			}
			return;
		}
		else if (galleryBtnPressed) {
			galleryBtnPressed = false;
			if (galleryBtnBackgroundRect.Contains(invFooterMatrix.MultiplyPoint(pt))) {
				OnGalleryClicked();
			}
			return;
		}
		if (contentsPressed) {
			OnSingleTouchMoved(pt);
			contentsPressed = false;
		}
	}

	public override void AbortCurrentAction()
	{
		closeBtnPressed = false;
		galleryBtnPressed = false;
		contentsPressed = false;
	}

	/// <summary>
	/// Coroutine that waits for the request; a response that arrives after closing, or after
	/// another area is shown, is dropped.
	/// </summary>
	IEnumerator DownloadInvestmentXml(string url)
	{
		WWW www = new WWW(url);
		download = www;
		Debug.Log("waiting to download");
		yield return www;
		if (!isVisible || www != download) {
			yield break;
		}
		if (www.error != null) {
			Debug.Log(www.error);
			ParseXmlError();
		}
		else {
			ParseXml(www.text);
		}
	}

	/// <summary>
	/// Fills investmentInfo, photo URLs included, only when the single responseCode element parses
	/// as 0 and exactly one investmentArea exists; any other shape goes to ParseXmlError.
	/// </summary>
	void ParseXml(string xmlContents)
	{
		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		// If the first load fails, the first character (such as a byte order mark) is skipped and
		// the rest is loaded again.
		try {
			document.LoadXml(xmlContents);
		}
		catch (XmlException) {
			StringReader stringReader = new StringReader(xmlContents);
			stringReader.Read();
			document.LoadXml(stringReader.ReadToEnd());
		}
		XmlNodeList responseCodes = document.GetElementsByTagName("responseCode");
		int responseCode;
		XmlNodeList areas = document.GetElementsByTagName("investmentArea");
		if (responseCodes.Count != 1 || !int.TryParse(responseCodes[0].InnerText, out responseCode) || responseCode != 0 || areas.Count != 1) {
			ParseXmlError();
			return;
		}
		InvestmentInfo info = new InvestmentInfo();
		foreach (XmlNode node in areas[0].ChildNodes) {
			switch (node.Name) {
			case "position":
				int.TryParse(node.InnerText, out info.position);
				break;
			case "name":
				info.name = node.InnerText;
				break;
			case "localization":
				info.localization = node.InnerText;
				break;
			case "area":
				info.area = node.InnerText;
				break;
			case "expansion":
				info.expansion = node.InnerText;
				break;
			case "purpose":
				info.purpose = node.InnerText;
				break;
			case "access":
				info.access = node.InnerText;
				break;
			case "highway":
				info.highway = node.InnerText;
				break;
			case "photo":
				info.photo_urls.Add(node.InnerText);
				break;
			}
		}
		investmentInfo = info;
		// Lays out now unless a slide-in is running, in which case OnMoveInAnimationFinished does it.
		if (!showing) {
			CalculateSizes();
		}
	}

	void ParseXmlError()
	{
		downloadFailed = true;
		if (!showing) {
			CalculateSizes();
		}
	}
}

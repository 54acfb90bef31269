/*
 * Drives the main camera screen: a header with a logo and two title lines, a crosshair, and a
 * footer with help and info buttons. All of it is drawn from rectangles computed in
 * CalculateSizes. Leaving the screen, by a button click or by a QR code URL, first slides the
 * header and footer off screen with a pair of VerticalMoveAnimations. When both finish, the chosen
 * screen opens, and Show slides them back in. numPlayingAnimations counts the running pair and
 * blocks touches, Show and QR handling until it reaches zero.
 */
using UnityEngine;

public class MainScreen : TouchableElement
{
    public override bool visible { get { return isVisible; } }
    /// <summary>
    /// Once this returns true, TouchEmulator stops offering the press to later elements and sends
    /// the release only to this one.
    /// </summary>
    public override bool pressed { get { return helpButtonPressed || infoButtonPressed; } }

    public Texture logoTexture;
    public Texture crosshairTexture;
    public Texture headerBackgroundTexture;
    public Texture helpButtonBackgroundTexture;
    public Texture infoButtonBackgroundTexture;

    public GUIStyle helpIconStyle;          // help icon is included in this style
    public GUIStyle infoIconStyle;          // info icon is included in this style
    public GUIStyle headerLabelStyle;
    public GUIStyle headerBoldLabelStyle;

    Rect headerBackgroundRect;
    Rect helpBtnBackgroundRect;
    Rect helpBtnIconRect;
    Rect infoBtnBackgroundRect;
    Rect infoBtnIconRect;
    Rect logoIconRect;
    Rect headerLabelRect;
    Rect headerBoldLabelRect;
    Rect crosshairRect;

    /// <summary>
    /// The header and footer are drawn under these translations. invFooterMatrix undoes the
    /// footer's current offset, so touch points can be tested against the footer rectangles as laid
    /// out in CalculateSizes.
    /// </summary>
    Matrix4x4 headerMatrix;
    Matrix4x4 footerMatrix;
    Matrix4x4 invFooterMatrix;

    Vector2 headerBackgroundSize;
    Vector2 helpButtonBackgroundSize;
    Vector2 infoButtonBackgroundSize;
    Vector2 helpIconSize;
    Vector2 infoIconSize;
    Vector2 logoIconSize;
    Vector2 headerLabelSize;
    Vector2 headerBoldLabelSize;
    Vector2 crosshairSize;

    float currentHeaderYOffset;
    float currentFooterYOffset;

    VerticalMoveAnimation headerMoveOutAnimation;
    VerticalMoveAnimation footerMoveOutAnimation;
    VerticalMoveAnimation headerMoveInAnimation;
    VerticalMoveAnimation footerMoveInAnimation;

    Color normalStateColor;
    Color activeStateColor;

    bool isVisible = true;
    bool crosshairVisible;
    bool helpButtonPressed;
    bool infoButtonPressed;
    /// <summary>
    /// Set to 2 whenever a header/footer animation pair starts. Each finished callback decrements
    /// it, and the one that brings it to zero triggers the follow-up action.
    /// </summary>
    int numPlayingAnimations;

    enum Buttons {
        BTN_HELP = 0,
        BTN_INFO,
        BTN_INVESTMENT_INFO,
    }

    Buttons clickedBtn;

    HelpScreen helpScreen;
    InfoScreen infoScreen;
    InvestmentInfoScreen investmentInfoScreen;

    QrCodeData qrCodeData;
    /// <summary>
    /// Holds a code that arrived while the screen was hidden or animating. Only the latest is kept,
    /// and it is replayed after the move-in finishes.
    /// </summary>
    string postponedQrCode;

    qrCam QrCamera;

	// Use this for initialization
	void Start()
	{
        QrCamera = GameObject.Find("QR_camera").GetComponent<qrCam>();

        // Sizes must exist before the animations below, because their ranges use the header and
        // footer heights.
        CalculateSizes();

        helpButtonPressed = false;
        infoButtonPressed = false;
        currentHeaderYOffset = 0.0f;
        currentFooterYOffset = 0.0f;

        // Move-out slides the header up by its own height and the footer down by the button
        // height, both in 0.2 s. The move-in pair covers the same distances back to zero offset.
        headerMoveOutAnimation = new VerticalMoveAnimation(.2f, 0.0f, -headerBackgroundSize.y);
        footerMoveOutAnimation = new VerticalMoveAnimation(.2f, 0.0f, helpButtonBackgroundSize.y);

        headerMoveInAnimation = new VerticalMoveAnimation(.2f, -headerBackgroundSize.y, 0.0f);
        footerMoveInAnimation = new VerticalMoveAnimation(.2f, helpButtonBackgroundSize.y, 0.0f);

        // MARK: animation progress may be changed here
        headerMoveInAnimation.SetProgressFunction(new SlowdownAnimationProgress());
        // Only the move-in pair gets the slowdown curve; the move-out pair keeps
        // VerticalMoveAnimation's default AccelerateAnimationProgress.
        footerMoveInAnimation.SetProgressFunction(new SlowdownAnimationProgress());

        headerMoveOutAnimation.OnMoveEvent += OnHeaderMoveOut;
        headerMoveOutAnimation.OnMoveFinishedEvent += OnHeaderMoveOutFinished;

        headerMoveInAnimation.OnMoveEvent += OnHeaderMoveIn;
        headerMoveInAnimation.OnMoveFinishedEvent += OnHeaderMoveInFinished;

        footerMoveOutAnimation.OnMoveEvent += OnFooterMoveOut;
        footerMoveOutAnimation.OnMoveFinishedEvent += OnFooterMoveOutFinished;

        footerMoveInAnimation.OnMoveEvent += OnFooterMoveIn;
        footerMoveInAnimation.OnMoveFinishedEvent += OnFooterMoveInFinished;

        headerMatrix = Matrix4x4.identity;
        footerMatrix = Matrix4x4.identity;
        invFooterMatrix = Matrix4x4.Inverse(footerMatrix);

        // The first colour tints idle backgrounds; the dark grey tints pressed buttons and the
        // header text.
        normalStateColor = ColorFromRGB(240, 252, 0);
        activeStateColor = ColorFromRGB(60, 60, 60);

        numPlayingAnimations = 0;

        crosshairVisible = true;

        helpScreen = GetComponent<HelpScreen>();
        infoScreen = GetComponent<InfoScreen>();
        investmentInfoScreen = GetComponent<InvestmentInfoScreen>();

        GetComponent<TouchEmulator>().AddTouchableElement(this);

        // camera must be enabled before Hide() call
        EnableQrCodeDetection();

        // Starts hidden; LoadingScreen calls Show when its timer runs out.
        Hide();
	}

    void Update()
    {
        // All four animations are stepped each frame; one that is not playing returns at once, so
        // only the active pair moves.
        float deltaTime = Time.deltaTime;

        headerMoveOutAnimation.Update(deltaTime);
        footerMoveOutAnimation.Update(deltaTime);

        headerMoveInAnimation.Update(deltaTime);
        footerMoveInAnimation.Update(deltaTime);
    }

    void CalculateSizes()
    {
        // Worked example on a 480 × 800 screen: the header is 800 × 0.126 = 100.8 high and the
        // logo is a 100.8 square at x = 35.52. Each title line is then 480 − (35.52 + 100.8 + 14.4
        // + 26.4) = 302.88 wide.
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        Vector2 screenCenter = screenSize * 0.5f;

        // MARK: header dimension definition

        headerBackgroundSize = new Vector2(screenSize.x, screenSize.y * 0.126f);
        logoIconSize = new Vector2(headerBackgroundSize.y, headerBackgroundSize.y);

        headerBackgroundRect = new Rect(0.0f, 0.0f, headerBackgroundSize.x, headerBackgroundSize.y);
        logoIconRect = new Rect(screenSize.x * 0.074f,
                                headerBackgroundRect.center.y - logoIconSize.y * 0.5f,
                                logoIconSize.x, logoIconSize.y);

        headerLabelSize = new Vector2(headerBackgroundSize.x - (logoIconRect.xMax + screenSize.x * 0.03f + screenSize.x * 0.055f), 0.0f);
        // Label heights come from the translated text wrapped to that width, which is why
        // OnLanguageSet must rerun this method.
        headerLabelSize.y = headerLabelStyle.CalcHeight(new GUIContent(GetHeaderTitleLine0()), headerLabelSize.x);

        headerBoldLabelSize = new Vector2(headerBackgroundSize.x - (logoIconRect.xMax + screenSize.x * 0.03f + screenSize.x * 0.055f), 0.0f);
        headerBoldLabelSize.y = headerBoldLabelStyle.CalcHeight(new GUIContent(GetHeaderTitleLine1()), headerBoldLabelSize.x);

        float totalHeaderLabelHeight = headerLabelSize.y + headerBoldLabelSize.y;

        // The two title lines are stacked and centred as a block on the logo's vertical centre.
        headerLabelRect = new Rect(logoIconRect.xMax + screenSize.x * 0.03f,
                                   logoIconRect.center.y - totalHeaderLabelHeight * 0.5f,
                                   headerLabelSize.x, headerLabelSize.y);

        headerBoldLabelRect = new Rect(logoIconRect.xMax + screenSize.x * 0.03f,
                                       headerLabelRect.yMax,
                                       headerBoldLabelSize.x, headerBoldLabelSize.y);

        // MARK: footer dimension definition

        helpButtonBackgroundSize = new Vector2(screenSize.x * 0.5f, screenSize.y * 0.101f);
        // The help and info buttons each take half the width and 10.1% of the height at the
        // bottom; on 480 × 800 each is 240 × 80.8, starting at y = 719.2.
        helpBtnBackgroundRect = new Rect(0.0f,
                                         screenSize.y - helpButtonBackgroundSize.y,
                                         helpButtonBackgroundSize.x, helpButtonBackgroundSize.y);

        infoButtonBackgroundSize = new Vector2(screenSize.x * 0.5f, screenSize.y * 0.101f);
        infoBtnBackgroundRect = new Rect(helpBtnBackgroundRect.xMax,
                                         screenSize.y - helpButtonBackgroundSize.y,
                                         infoButtonBackgroundSize.x, infoButtonBackgroundSize.y);

        // Icons are 70% of the button height (56.56 on the example screen) and centred in their
        // buttons.
        helpIconSize = new Vector2(helpButtonBackgroundSize.y * 0.7f, helpButtonBackgroundSize.y * 0.7f);
        helpBtnIconRect = new Rect(helpBtnBackgroundRect.center.x - helpIconSize.x * 0.5f,
                                   helpBtnBackgroundRect.center.y - helpIconSize.y * 0.5f,
                                   helpIconSize.x, helpIconSize.y);

        infoIconSize = new Vector2(infoButtonBackgroundSize.y * 0.7f, infoButtonBackgroundSize.y * 0.7f);
        infoBtnIconRect = new Rect(infoBtnBackgroundRect.center.x - infoIconSize.x * 0.5f,
                                   infoBtnBackgroundRect.center.y - infoIconSize.y * 0.5f,
                                   infoIconSize.x, infoIconSize.y);

        // MARK: crosshair dimension definition

        float crosshairHeight = screenSize.y - (headerBackgroundSize.y + helpIconSize.y);
        // The crosshair side is 80% of the smaller of two values: the height left after the header
        // and icon height, or 70% of the width. On 480 × 800 that is min(642.64, 336) × 0.8 =
        // 268.8, centred on the screen.
        crosshairHeight = Mathf.Min(crosshairHeight, screenSize.x * 0.7f);

        crosshairSize = new Vector2(crosshairHeight * 0.8f, crosshairHeight * 0.8f);
        crosshairRect = new Rect(screenCenter.x - crosshairSize.x * 0.5f,
                                 screenCenter.y - crosshairSize.y * 0.5f,
                                 crosshairSize.x, crosshairSize.y);
    }

    public void Show()
    {
        if (AnimationInProgress())
            return;

        // Set to two because each animation of the move-in pair reports completion once.
        numPlayingAnimations = 2;

        isVisible = true;

        headerMoveInAnimation.Play();
        footerMoveInAnimation.Play();

        EnableQrCodeDetection();
    }

    public void Hide()
    {
        // Hides at once, with no animation, and stops the camera.
        isVisible = false;

        DisableQrCodeDetection();
    }

    void OnEnabled()
    {

    }

    // MARK: language dependent string getter methods

    string GetHeaderTitleLine0()
    {
        return GlobalInfo.translate("ŻORY");
    }

    string GetHeaderTitleLine1()
    {
        return GlobalInfo.translate("APLIKACJA NA TELEFONY Z FOTOKODAMI 2D");
    }

    // MARK: gui methods

    Color ColorFromRGB(byte r, byte g, byte b)
    {
        // e.g. 240 × (1/255) ≈ 0.941; alpha is always fully opaque.
        float multiplier = 1.0f / 255.0f;

        return new Color(r * multiplier, g * multiplier, b * multiplier, 1.0f);
    }

    void OnGUI()
    {
        if (!isVisible)
            return;

        if (crosshairVisible) {
            // The crosshair does not follow the header or footer offsets, so it is drawn with the
            // identity matrix.
            GUI.matrix = Matrix4x4.identity;

            GUI.color = Color.white;
            GUI.DrawTexture(crosshairRect, crosshairTexture);
        }

        // GUI.matrix and GUI.color stay in effect for every later draw, so each group sets both
        // before drawing.
        GUI.matrix = headerMatrix;

        GUI.color = normalStateColor;
        GUI.DrawTexture(headerBackgroundRect, headerBackgroundTexture);

        GUI.color = Color.white;
        GUI.DrawTexture(logoIconRect, logoTexture);

        GUI.color = activeStateColor;
        GUI.Label(headerLabelRect, GetHeaderTitleLine0(), headerLabelStyle);
        GUI.Label(headerBoldLabelRect, GetHeaderTitleLine1(), headerBoldLabelStyle);

        GUI.matrix = footerMatrix;

        // A pressed button swaps its background tint and draws its style's active background
        // texture as the icon.
        GUI.color = helpButtonPressed ? activeStateColor : normalStateColor;
        GUI.DrawTexture(helpBtnBackgroundRect, helpButtonBackgroundTexture);

        GUI.color = Color.white;
        GUI.DrawTexture(helpBtnIconRect, helpButtonPressed ? helpIconStyle.active.background : helpIconStyle.normal.background);

        GUI.color = infoButtonPressed ? activeStateColor : normalStateColor;
        GUI.DrawTexture(infoBtnBackgroundRect, infoButtonBackgroundTexture);

        GUI.color = Color.white;
        GUI.DrawTexture(infoBtnIconRect, infoButtonPressed ? infoIconStyle.active.background : infoIconStyle.normal.background);
    }

    bool AnimationInProgress()
    {
        // Nonzero while any animation of the current pair has not yet reported its finish.
        return !(numPlayingAnimations == 0);
    }

    void OnHelpClicked()
    {
        // The camera stops before the move-out; the help screen opens only when both animations
        // finish, in OnMoveOutAnimationFinished.
        DisableQrCodeDetection();

        clickedBtn = Buttons.BTN_HELP;

        numPlayingAnimations = 2;

        headerMoveOutAnimation.Play();
        footerMoveOutAnimation.Play();
    }

    void OnInfoClicked()
    {
        DisableQrCodeDetection();

        clickedBtn = Buttons.BTN_INFO;

        numPlayingAnimations = 2;

        headerMoveOutAnimation.Play();
        footerMoveOutAnimation.Play();
    }

    void OnHeaderMoveOut(VerticalMoveAnimation sender, float yPosition)
    {
        // The crosshair disappears on the header's move-out steps and stays hidden until the
        // move-in pair finishes.
        crosshairVisible = false;

        currentHeaderYOffset = yPosition;

        headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);
    }

    void OnHeaderMoveOutFinished(VerticalMoveAnimation sender, float yPosition)
    {
        // The finished event delivers the exact end position, because the last in-progress step
        // stops short of it.
        currentHeaderYOffset = yPosition;

        headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);

        OnMoveOutAnimationFinished();
    }

    void OnFooterMoveOut(VerticalMoveAnimation sender, float yPosition)
    {
        currentFooterYOffset = yPosition;

        footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);

        // Keeping the inverse in step with footerMatrix lets touch points line up with the footer
        // as drawn.
        invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
    }

    void OnFooterMoveOutFinished(VerticalMoveAnimation sender, float yPosition)
    {
        currentFooterYOffset = yPosition;

        footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);

        invFooterMatrix = Matrix4x4.Inverse(footerMatrix);

        OnMoveOutAnimationFinished();
    }

    void OnHeaderMoveIn(VerticalMoveAnimation sender, float yPosition)
    {
        currentHeaderYOffset = yPosition;

        headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);
    }

    void OnHeaderMoveInFinished(VerticalMoveAnimation sender, float yPosition)
    {
        currentHeaderYOffset = yPosition;

        headerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentHeaderYOffset, 0.0f), Quaternion.identity, Vector3.one);

        OnMoveInAnimationFinished();
    }

    void OnFooterMoveIn(VerticalMoveAnimation sender, float yPosition)
    {
        currentFooterYOffset = yPosition;

        footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);

        invFooterMatrix = Matrix4x4.Inverse(footerMatrix);
    }

    void OnFooterMoveInFinished(VerticalMoveAnimation sender, float yPosition)
    {
        currentFooterYOffset = yPosition;

        footerMatrix = Matrix4x4.TRS(new Vector3(0.0f, currentFooterYOffset, 0.0f), Quaternion.identity, Vector3.one);

        invFooterMatrix = Matrix4x4.Inverse(footerMatrix);

        OnMoveInAnimationFinished();
    }

    void OnMoveOutAnimationFinished()
    {
        // Called once by each animation of the move-out pair; only the call that reaches zero
        // acts.
        numPlayingAnimations--;

        if (numPlayingAnimations == 0) {
            // Hides this screen, then opens the one recorded in clickedBtn; the investment screen
            // receives the data parsed in QrCodeRecognized.
            isVisible = false;
                        
            switch (clickedBtn) {
                case Buttons.BTN_HELP:
                    helpScreen.Show();
                    break;

                case Buttons.BTN_INFO:
                    infoScreen.Show();
                    break;

                case Buttons.BTN_INVESTMENT_INFO:
                    investmentInfoScreen.Show(qrCodeData);
                    break;
            }
        }
    }

    void OnMoveInAnimationFinished()
    {
        numPlayingAnimations--;

        if (numPlayingAnimations == 0) {
			crosshairVisible = true;
            
            // A saved code is cleared before replay, and the camera is restarted so detection
            // keeps running while it is handled.
            if (postponedQrCode != null) {
                string qrCodeText = postponedQrCode;
                postponedQrCode = null;

                EnableQrCodeDetection();

                QrCodeRecognized(qrCodeText);
            }
        }
    }

    public override void OnPressedBySingleTouch(Vector3 point)
    {
        // Presses are ignored while hidden or animating; pressed stays false, so TouchEmulator
        // tries the next element.
        if (AnimationInProgress() || !isVisible)
            return;

        point = invFooterMatrix.MultiplyPoint(point);

        // Help is tested first. The two rectangles meet at half the width, and Rect.Contains
        // excludes xMax, so a point exactly on that edge counts as info.
        if (helpBtnBackgroundRect.Contains(point)) {
            helpButtonPressed = true;

            return;
        }

        if (infoBtnBackgroundRect.Contains(point)) {
            infoButtonPressed = true;

            return;
        }

    }

    public override void OnSingleTouchMoved(Vector3 point)
    {
  
    }

    public override void OnSingleTouchReleased(Vector3 point)
    {
        // A click fires only if the release is inside the same button that was pressed; the flag
        // is cleared either way, restoring the normal look.
        if (helpButtonPressed) {
            point = invFooterMatrix.MultiplyPoint(point);

            helpButtonPressed = false;

            if (helpBtnBackgroundRect.Contains(point)) {
                OnHelpClicked();
            }
            else {
            }

            return;
        }

        if (infoButtonPressed) {
            point = invFooterMatrix.MultiplyPoint(point);

            infoButtonPressed = false;

            if (infoBtnBackgroundRect.Contains(point)) {
                OnInfoClicked();
            }
            else {

            }

            return;
        }
    }

    public override void AbortCurrentAction()
    {
        // Clears the press state without firing a click.
        if (helpButtonPressed) {
            helpButtonPressed = false;
        }

        if (infoButtonPressed) {
            infoButtonPressed = false;
        }
    }

    /// <summary>
    /// Recalculates UI layout based on change of language to be presented.
    /// </summary>
    public void OnLanguageSet()
    {
        // Rebuilds the layout for the new language's text heights, then refreshes all four
        // animation ranges from the recomputed header and footer heights.
        CalculateSizes();

        headerMoveOutAnimation.SetParameters(.2f, 0.0f, -headerBackgroundSize.y);
        footerMoveOutAnimation.SetParameters(.2f, 0.0f, helpButtonBackgroundSize.y);

        headerMoveInAnimation.SetParameters(.2f, -headerBackgroundSize.y, 0.0f);
        footerMoveInAnimation.SetParameters(.2f, helpButtonBackgroundSize.y, 0.0f);

        helpScreen.OnLanguageSet();
        infoScreen.OnLanguageSet();
    }

    public void QrCodeRecognized(string text)
   {
       // The raw text goes to the investment screen before any other check, even when the code is
       // postponed or is not a valid URL.
       if (investmentInfoScreen != null) {
            investmentInfoScreen.target_http = text;
        }


		// While hidden or animating, the code is stored and replayed by OnMoveInAnimationFinished;
		// a later code overwrites an earlier one.
		if (!isVisible || AnimationInProgress()) {
            postponedQrCode = text;
			return;
		}
		
        // Only a valid URL that yields QrCodeData leads to the investment screen; anything else is
        // ignored, and detection keeps running.
        if (Helper.IsValidUrl(text)) {
            qrCodeData = Helper.CreateQrCodeDataFromUrl(text);

            if (qrCodeData != null) {
                // Follows the same move-out path as a button click, with the investment screen as
                // the destination.
                DisableQrCodeDetection();

                clickedBtn = Buttons.BTN_INVESTMENT_INFO;

                numPlayingAnimations = 2;

                headerMoveOutAnimation.Play();
                footerMoveOutAnimation.Play();
            }
        }
    }

    void EnableQrCodeDetection()
    {
        QrCamera.cam_start();
    }

    void DisableQrCodeDetection()
    {
        QrCamera.cam_stop();
    }


}

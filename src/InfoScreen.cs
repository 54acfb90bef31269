/*
 * Draws a full-screen contact panel with Unity's immediate-mode GUI. The panel has a header bar, a
 * scrollable-height content block and a footer close button, and each part slides in and out on
 * its own vertical animation. Show starts the three move-in animations, and every animation
 * callback stores the new offset and rebuilds the translation matrix that OnGUI applies to that
 * group. Touches arrive through the overridden TouchableElement methods, and a press followed by a
 * release inside the footer starts the three move-out animations. A shared running-animation
 * counter blocks Show and new presses until all three finish; when the move-out group completes,
 * the panel hides and MainScreen is shown.
 */
using UnityEngine;

public class InfoScreen : TouchableElement
{
  /// <summary>
  /// Taken from the same GameObject in Start; its Show is called only after the move-out group has
  /// finished.
  /// </summary>
  private MainScreen mainScreen;

  /// <summary>
  /// Header and footer slides last 0.2 s and content slides last 0.5 s. Only the move-in animations
  /// get a SlowdownAnimationProgress in Start, so the move-out ones run with whatever progress the
  /// animation uses by default.
  /// </summary>
  private VerticalMoveAnimation headerMoveOutAnimation;
  private VerticalMoveAnimation footerMoveOutAnimation;
  private VerticalMoveAnimation headerMoveInAnimation;
  private VerticalMoveAnimation footerMoveInAnimation;
  private VerticalMoveAnimation contentMoveInAnimation;
  private VerticalMoveAnimation contentMoveOutAnimation;

  /// <summary>
  /// Each matrix is a pure vertical translation by the matching offset and is applied through
  /// GUI.matrix in OnGUI. invFooterMatrix maps a touch point back into the footer's resting layout,
  /// so footerBackgroundRect can be hit-tested without moving the rect.
  /// </summary>
  private Matrix4x4 headerMatrix;
  private Matrix4x4 footerMatrix;
  private Matrix4x4 invFooterMatrix;
  private Matrix4x4 contentMatrix;
  private Matrix4x4 invContentMatrix;

  // the distance from the y offset and the starting position (0, 0)
  private float currentHeaderYOffset;
  private float currentFooterYOffset;

  // this offset moves upper part of the content, the lower part is translated
  private float currentContentOffset;

  // the number of animations that are invoked but not finished
  private int numPlayingAnimations = 0;

  /// <summary>
  /// Every size and rect below is in screen pixels and is filled by CalculateSizes. Rects describe
  /// each element at its resting place; the slide offsets reach them only through the matrices.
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

  private Vector2 contentIconSize;
  private Rect contentIconRect;

  private Vector2 contentTitleSize;
  private Rect contentTitleRect;

  // second content title
  private Rect contentTitleRect2;

  /// <summary>
  /// One measured description size is shared by all three description rects, so each gets the
  /// height of the text measured in CalculateSizes.
  /// </summary>
  private Vector2 contentDescriptionSize;
  private Rect contentDescriptionRect;

  // second and third content description
  private Rect contentDescriptionRect2;
  private Rect contentDescriptionRect3;

  /// <summary>
  /// headerLabelStyle, contentTitleLabelStyle and contentDescriptionLabelStyle are measured in
  /// CalculateSizes, so their fonts and wrapping settings decide the layout as well as the look.
  /// </summary>
  public Texture headerBackgroundTexture;
  public Texture headerIconTexture;

  public Texture footerBackgroundTexture;
  // button's texture is in GUIStyle, the active state is used while pressed

  public Texture contentTexture;
  public Texture contentBackgroundTexture;

  /// <summary>
  /// Used only as a texture source: normal.background is drawn while idle and active.background
  /// while the close button is held.
  /// </summary>
  public GUIStyle closeIconStyle;
  public GUIStyle headerLabelStyle;

  public GUIStyle contentTitleLabelStyle;
  public GUIStyle contentDescriptionLabelStyle;

  /// <summary>
  /// Set in Start through ColorFromRGB. The normal color tints the header and the idle footer; the
  /// active color tints body text, the header label and the pressed footer.
  /// </summary>
  private Color normalStateColor;
  private Color activeStateColor;

  /// <summary>
  /// isVisible stays true through the whole move-out, so the panel keeps drawing while it slides
  /// away.
  /// </summary>
  public override bool visible
  {
    get { return isVisible; }
  }

  public override bool pressed
  {
    get { return closeBtnPressed; }
  }

  /// <summary>
  /// Becomes true in Show before anything moves, and false only when the last move-out animation
  /// reports completion; OnGUI returns at once while it is false.
  /// </summary>
  private bool isVisible = false;
  private bool closeBtnPressed = false;

  /// <summary>
  /// Sizes must be computed first, because the hidden offsets and the animation ranges are read
  /// from them. Each part starts off-screen: the header sits one header height above the top, the
  /// footer one footer height below the bottom, and the content its full rect height above the top.
  /// </summary>
  void Start()
  {
    mainScreen = GetComponent<MainScreen>();
    CalculateSizes();

    normalStateColor = ColorFromRGB( 240, 252, 0 );
    activeStateColor = ColorFromRGB( 60, 60, 60 );

    // On a 1920-pixel-tall screen the header is 1920 × 0.126 = 241.92 high, so it starts at y =
    // -241.92.
    currentHeaderYOffset = -headerBackgroundSize.y;
    currentFooterYOffset = footerBackgroundSize.y;
    currentContentOffset = -contentBackgroundRect.yMax;

    headerMatrix = Matrix4x4.TRS( new Vector3( 0, currentHeaderYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );
    footerMatrix = Matrix4x4.TRS( new Vector3( 0, currentFooterYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );
    invFooterMatrix = Matrix4x4.Inverse( footerMatrix );

    contentMatrix = Matrix4x4.TRS( new Vector3( 0, currentContentOffset, 0 ),
                                     Quaternion.identity, Vector3.one );
    invContentMatrix = Matrix4x4.Inverse( contentMatrix );

    // The start and end values mirror the hidden offsets set above, so a finished move-out leaves
    // each part exactly where Start placed it.
    headerMoveOutAnimation = new VerticalMoveAnimation( 0.2f, 0, -headerBackgroundSize.y );
    footerMoveOutAnimation = new VerticalMoveAnimation( 0.2f, 0, footerBackgroundSize.y );
    headerMoveInAnimation = new VerticalMoveAnimation( 0.2f, -headerBackgroundSize.y, 0 );
    footerMoveInAnimation = new VerticalMoveAnimation( 0.2f, footerBackgroundSize.y, 0 );
    contentMoveInAnimation = new VerticalMoveAnimation( 0.5f, -contentBackgroundRect.yMax, 0 );
    contentMoveOutAnimation = new VerticalMoveAnimation( 0.5f, 0, -contentBackgroundRect.yMax );

    headerMoveInAnimation.SetProgressFunction( new SlowdownAnimationProgress() );
    footerMoveInAnimation.SetProgressFunction( new SlowdownAnimationProgress() );
    contentMoveInAnimation.SetProgressFunction( new SlowdownAnimationProgress() );

    // Both the per-step and the finished event of each animation rebuild the same matrix. The
    // finished handlers also decrement the shared counter.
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

    // Registration comes after sizes and matrices exist, since the touch handlers read
    // footerBackgroundRect and invFooterMatrix.
    GetComponent<TouchEmulator>().AddTouchableElement( this );
  }

  void Update()
  {
    // Every animation receives the same frame time; which ones actually move depends on which were
    // started with Play.
    float deltaTime = Time.deltaTime;
    headerMoveOutAnimation.Update( deltaTime );
    footerMoveOutAnimation.Update( deltaTime );
    headerMoveInAnimation.Update( deltaTime );
    footerMoveInAnimation.Update( deltaTime );
    contentMoveInAnimation.Update( deltaTime );
    contentMoveOutAnimation.Update( deltaTime );
  }

  private Color ColorFromRGB( byte r, byte g, byte b )
  {
    // Maps a 0–255 channel to 0–1, for example 240 × (1/255) ≈ 0.941. Alpha is always 1.
    const float normalize = 1.0f / 255.0f;
    return new Color( r * normalize, g * normalize, b * normalize, 1.0f );
  }

  private void CalculateSizes()
  {
    // All positions and sizes are fractions of the current screen size, so calling this again
    // after a resolution or text change relays everything out.
    Vector2 screenSize = new Vector2( Screen.width, Screen.height );

    // Header title rect
    headerBackgroundSize = new Vector2( screenSize.x, screenSize.y * 0.126f );
    // The icon is square with a side of 70 % of the bar height and is centred vertically; for a
    // 241.92-pixel header that is 169.344.
    headerIconSize = new Vector2( headerBackgroundSize.y * 0.7f,
                                  headerBackgroundSize.y * 0.7f );

    headerBackgroundRect = new Rect( 0, 0,
                                     headerBackgroundSize.x, headerBackgroundSize.y );
    // On a 1080-wide screen the icon's left edge is 1080 × 0.074 = 79.92.
    headerIconRect = new Rect( screenSize.x * 0.074f,
                               headerBackgroundRect.center.y - headerIconSize.y * 0.5f,
                               headerIconSize.x, headerIconSize.y );

    // footer
    footerBackgroundSize = new Vector2( screenSize.x, screenSize.y * 0.101f );
    footerIconSize = new Vector2( footerBackgroundSize.y * 0.7f,
                                  footerBackgroundSize.y * 0.7f );

    // The footer is anchored to the bottom edge: for 1920 × 0.101 = 193.92 it starts at y =
    // 1726.08.
    footerBackgroundRect = new Rect( 0, screenSize.y - footerBackgroundSize.y,
                                     footerBackgroundSize.x, footerBackgroundSize.y );
    footerIconRect = new Rect( footerBackgroundRect.center.x - footerIconSize.x * 0.5f,
                               footerBackgroundRect.center.y - footerIconSize.y * 0.5f,
                               footerIconSize.x, footerIconSize.y );

    // assume that everything fits in one line
    float textHeight = headerLabelStyle.CalcSize( new GUIContent( GetHeaderText() ) ).y;
    // The label width is what remains after the icon, a 5.2 % gap and a 7.4 % right margin.
    headerLabelSize = new Vector2( headerBackgroundSize.x - ( headerIconRect.xMax +
                                   screenSize.x * 0.052f + screenSize.x * 0.074f ),
                                   textHeight );

    // what would be the centered text position in the label
    // text is centered vertically because it has only one line
    headerLabelRect = new Rect( headerIconRect.xMax + screenSize.x * 0.052f,
                                headerBackgroundRect.center.y - textHeight * 0.5f,
                                headerLabelSize.x, headerLabelSize.y );

    // content icon
    contentIconSize = new Vector2( screenSize.x * 0.231f, screenSize.x * 0.231f );

    // The content icon is flush left and sits 10.2 % of the screen height below the bottom of the
    // header label.
    contentIconRect = new Rect( 0, headerLabelRect.yMax + screenSize.y * 0.102f,
                                contentIconSize.x, contentIconSize.y );

    // content text
    contentTitleSize = new Vector2( screenSize.x - ( contentIconRect.xMax +
                                    screenSize.x * 0.043f + screenSize.x * 0.081f ), 0 );
    // CalcHeight wraps the translated title to the given width, so a longer translation makes the
    // title taller and pushes everything below it down.
    contentTitleSize.y = contentTitleLabelStyle.CalcHeight(
      new GUIContent( GetContactRegardingInvestmentText() ), contentTitleSize.x );

    contentTitleRect = new Rect( contentIconRect.xMax + screenSize.x * 0.043f,
      contentIconRect.y, contentTitleSize.x, contentTitleSize.y );

    // This text is built the same way as address2 in OnGUI; only its measured height is used here,
    // so the two must change together or the drawn text will not fit its rect.
    string address2 = GlobalInfo.translate( "Wydział Strategii i Rozwoju Miasta" ) + "\n" +
      GlobalInfo.translate( "Aleja Wojska Polskiego 25" ) +
      "\n00-000 Sampletown\ntel.: 00 00 00 234\nfax: 00 00 00 215\ne-mail: office@city-hall.example";

    contentDescriptionSize = new Vector2( screenSize.x - ( contentIconRect.xMax +
                                           screenSize.x * 0.037f + screenSize.x * 0.081f ), 0 );
    contentDescriptionSize.y = contentDescriptionLabelStyle.CalcHeight(
      new GUIContent( address2 ), contentDescriptionSize.x );
    // The first description gets an extra 20 pixels of height, which also opens space before the
    // second title.
    contentDescriptionRect = new Rect( contentIconRect.xMax + screenSize.x * 0.037f,
      contentTitleRect.yMax, contentDescriptionSize.x, contentDescriptionSize.y + 20 );

    // The second title reuses the first title's measured size, placed 20 pixels below the first
    // description.
    contentTitleRect2 = new Rect( contentIconRect.xMax + screenSize.x * 0.043f,
      contentDescriptionRect.yMax + 20, contentTitleSize.x, contentTitleSize.y );

    // The next two rects reuse the height measured from address2, even though OnGUI draws address1
    // and address3 in them.
    contentDescriptionRect2 = new Rect( contentIconRect.xMax + screenSize.x * 0.037f,
      contentTitleRect2.yMax, contentDescriptionSize.x, contentDescriptionSize.y );

    contentDescriptionRect3 = new Rect( contentIconRect.xMax + screenSize.x * 0.037f,
      contentDescriptionRect2.yMax + 20, contentDescriptionSize.x, contentDescriptionSize.y );

    // The content height is whichever reaches lower, the icon or the last description.
    contentBackgroundSize = new Vector2( screenSize.x, Mathf.Max( contentIconRect.yMax,
      contentDescriptionRect3.yMax ) );

    // The rect height is at least the screen height plus a 7.9 % bottom margin. Its yMax is also
    // the slide distance of the content animations, so the content starts entirely above the
    // screen.
    contentBackgroundRect = new Rect( 0, 0, contentBackgroundSize.x,
      Mathf.Max( screenSize.y, contentBackgroundSize.y + screenSize.y * 0.079f ) );
  }

  private string GetHeaderText()
  {
    return GlobalInfo.translate( "INFO" );
  }

  private string GetContactText()
  {
    return GlobalInfo.translate( "Kontakt" );
  }

  private string GetContactRegardingInvestmentText()
  {
    // The colon is appended after translation, so it is never part of the translated key.
    return GlobalInfo.translate( "Kontakt w sprawie inwestycji" ) + ":";
  }

  void OnGUI()
  {
    // Nothing is drawn before Show or after the move-out has finished.
    if ( !isVisible )
      return;
    // The address strings are rebuilt and translated on every GUI event while the panel is
    // visible.
    string address1 = GlobalInfo.translate("Urząd Miasta Żory") + "\n" +
      GlobalInfo.translate("Aleja Wojska Polskiego 25") + "\n00-000 Sampletown\ntel.: 00 00 00 200\nfax: 00 00 00 215";

    string address2 = GlobalInfo.translate("Wydział Strategii i Rozwoju Miasta") + "\n" +
      GlobalInfo.translate("Aleja Wojska Polskiego 25") + 
      "\n00-000 Sampletown\ntel.: 00 00 00 234\nfax: 00 00 00 215\ne-mail: office@city-hall.example";

    string address3 = GlobalInfo.translate("Rynek 9") + "\n00-000 Sampletown\ntel.: 00 00 00 100\nfax: 00 00 00 151";

    // The content is drawn first, then the header and then the footer, so the bars paint over any
    // content sliding beneath them. Each group sets its own GUI.matrix, which carries that group's
    // current slide offset.
    GUI.matrix = contentMatrix;
    GUI.color = Color.white;
    GUI.DrawTexture( contentBackgroundRect, contentBackgroundTexture );
    GUI.DrawTexture( contentIconRect, contentTexture );

    GUI.color = Color.black;
    GUI.Label( contentTitleRect, GetContactRegardingInvestmentText(), contentTitleLabelStyle );

    GUI.color = activeStateColor;
    GUI.Label( contentDescriptionRect, address2, contentDescriptionLabelStyle );

    GUI.color = Color.black;
    GUI.Label( contentTitleRect2, GetContactText(), contentTitleLabelStyle );


    GUI.color = activeStateColor;
    GUI.Label( contentDescriptionRect2, address1, contentDescriptionLabelStyle );
    GUI.Label( contentDescriptionRect3, address3, contentDescriptionLabelStyle );

    GUI.matrix = headerMatrix;
    GUI.color = normalStateColor;
    GUI.DrawTexture( headerBackgroundRect, headerBackgroundTexture );

    GUI.color = Color.white;
    GUI.DrawTexture( headerIconRect, headerIconTexture );

    GUI.color = activeStateColor;
    GUI.Label( headerLabelRect, GetHeaderText(), headerLabelStyle );

    GUI.matrix = footerMatrix;
    // The footer tint and icon follow closeBtnPressed, which gives immediate feedback while a
    // finger is held on the button.
    GUI.color = closeBtnPressed ? activeStateColor : normalStateColor;
    GUI.DrawTexture( footerBackgroundRect, footerBackgroundTexture );
    GUI.color = Color.white;
    GUI.DrawTexture( footerIconRect,
                     closeBtnPressed ? closeIconStyle.active.background :
                     closeIconStyle.normal.background );
  }

  /// <summary>
  /// A non-zero count means Show, Close or a new press would interleave with a running slide, so
  /// callers bail out.
  /// </summary>
  private bool AnimationInProgress()
  {
    return numPlayingAnimations != 0;
  }

  /// <summary>
  /// Calls made while any slide is still running are ignored rather than queued.
  /// </summary>
  public void Show()
  {
    if ( AnimationInProgress() ) // prevent from doing things in the wrong order
      return;

    isVisible = true;
    // The count is three because the header, the footer and the content each report finish exactly
    // once per Play.
    numPlayingAnimations = 3;

    headerMoveInAnimation.Play();
    footerMoveInAnimation.Play();
    contentMoveInAnimation.Play();
  }

  // HEADER MOVE OUT CALLBACKS
  private void OnHeaderMoveOut( VerticalMoveAnimation sender, float yPosition )
  {
    // Header handlers touch only headerMatrix; the header is never hit-tested, so no inverse is
    // kept for it.
    currentHeaderYOffset = yPosition;
    headerMatrix = Matrix4x4.TRS( new Vector3( 0, currentHeaderYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );
  }

  /// <summary>
  /// The final position is stored before the counter is touched, so the last finishing part is
  /// already in place when the panel hides.
  /// </summary>
  private void OnHeaderMoveOutFinished( VerticalMoveAnimation sender, float yPosition )
  {
    currentHeaderYOffset = yPosition;
    headerMatrix = Matrix4x4.TRS( new Vector3( 0, currentHeaderYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );

    OnMoveOutAnimationFinished();
  }

  // FOOTER MOVE OUT CALLBACKS
  private void OnFooterMoveOut( VerticalMoveAnimation sender, float yPosition )
  {
    // The footer inverse is refreshed on every step, because a press during motion would be tested
    // against it.
    currentFooterYOffset = yPosition;
    footerMatrix = Matrix4x4.TRS( new Vector3( 0, currentFooterYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );
    invFooterMatrix = Matrix4x4.Inverse( footerMatrix );
  }

  private void OnFooterMoveOutFinished( VerticalMoveAnimation sender, float yPosition )
  {
    currentFooterYOffset = yPosition;
    footerMatrix = Matrix4x4.TRS( new Vector3( 0, currentFooterYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );
    invFooterMatrix = Matrix4x4.Inverse( footerMatrix );

    OnMoveOutAnimationFinished();
  }

  // HEADER MOVE IN CALLBACKS
  private void OnHeaderMoveIn( VerticalMoveAnimation sender, float yPosition )
  {
    currentHeaderYOffset = yPosition;
    headerMatrix = Matrix4x4.TRS( new Vector3( 0, currentHeaderYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );
  }

  private void OnHeaderMoveInFinished( VerticalMoveAnimation sender, float yPosition )
  {
    currentHeaderYOffset = yPosition;
    headerMatrix = Matrix4x4.TRS( new Vector3( 0, currentHeaderYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );

    OnMoveInAnimationFinished();
  }

  // FOOTER MOVE IN CALLBACKS
  private void OnFooterMoveIn( VerticalMoveAnimation sender, float yPosition )
  {
    currentFooterYOffset = yPosition;
    footerMatrix = Matrix4x4.TRS( new Vector3( 0, currentFooterYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );
    invFooterMatrix = Matrix4x4.Inverse( footerMatrix );
  }

  private void OnFooterMoveInFinished( VerticalMoveAnimation sender, float yPosition )
  {
    currentFooterYOffset = yPosition;
    footerMatrix = Matrix4x4.TRS( new Vector3( 0, currentFooterYOffset, 0 ),
                                  Quaternion.identity, Vector3.one );
    invFooterMatrix = Matrix4x4.Inverse( footerMatrix );

    OnMoveInAnimationFinished();
  }

  // CONTENT MOVE IN CALLBACKS
  private void OnContentMoveIn( VerticalMoveAnimation sender, float yPosition )
  {
    // The content handlers also keep invContentMatrix in step with contentMatrix.
    currentContentOffset = yPosition;
    contentMatrix = Matrix4x4.TRS( new Vector3( 0, currentContentOffset, 0 ),
                                   Quaternion.identity, Vector3.one );
    invContentMatrix = Matrix4x4.Inverse( contentMatrix );
  }

  private void OnContentMoveInFinished( VerticalMoveAnimation sender, float yPosition )
  {
    currentContentOffset = yPosition;
    contentMatrix = Matrix4x4.TRS( new Vector3( 0, currentContentOffset, 0 ),
                                   Quaternion.identity, Vector3.one );
    invContentMatrix = Matrix4x4.Inverse( contentMatrix );

    OnMoveInAnimationFinished();
  }

  // CONTENT MOVE OUT CALLBACKS
  private void OnContentMoveOut( VerticalMoveAnimation sender, float yPosition )
  {
    currentContentOffset = yPosition;
    contentMatrix = Matrix4x4.TRS( new Vector3( 0, currentContentOffset, 0 ),
                                   Quaternion.identity, Vector3.one );
    invContentMatrix = Matrix4x4.Inverse( contentMatrix );
  }

  private void OnContentMoveOutFinished( VerticalMoveAnimation sender, float yPosition )
  {
    currentContentOffset = yPosition;
    contentMatrix = Matrix4x4.TRS( new Vector3( 0, currentContentOffset, 0 ),
                                   Quaternion.identity, Vector3.one );
    invContentMatrix = Matrix4x4.Inverse( contentMatrix );

    OnMoveOutAnimationFinished();
  }

  /// <summary>
  /// When the third move-out finishes, the panel stops drawing and hands control back to
  /// MainScreen.
  /// </summary>
  private void OnMoveOutAnimationFinished()
  {
    numPlayingAnimations--;
    if ( numPlayingAnimations == 0 )
    {
      isVisible = false;
      mainScreen.Show();
    }
  }

  /// <summary>
  /// Reaching zero here only unblocks Show and new presses; the panel stays visible.
  /// </summary>
  private void OnMoveInAnimationFinished()
  {
    numPlayingAnimations--;
    if ( numPlayingAnimations == 0 )
    {
    }
  }

  /// <summary>
  /// No guard is needed here: this is reached only from a release after a press, and a press is
  /// accepted only while no animation runs.
  /// </summary>
  private void OnCloseClicked()
  {
    numPlayingAnimations = 3;
    headerMoveOutAnimation.Play();
    footerMoveOutAnimation.Play();
    contentMoveOutAnimation.Play();
  }

  /// <summary>
  /// Presses during any slide are ignored. Otherwise the touch is mapped into the footer's resting
  /// space, and only the footer reacts.
  /// </summary>
  public override void OnPressedBySingleTouch( Vector3 pt )
  {
    if ( AnimationInProgress() ) // prevent from doing things in the wrong order
    {
      return;
    }

    // At rest the footer offset is 0, so the inverse is the identity. Midway through a slide with
    // offset 100, a touch at y = 1800 maps to 1700.
    Vector3 footerPt = invFooterMatrix.MultiplyPoint( pt );
    if ( footerBackgroundRect.Contains( footerPt ) )
    {
      closeBtnPressed = true;
      return;
    }
  }

  public override void OnSingleTouchMoved( Vector3 pt )
  {
  }

  /// <summary>
  /// A release counts only if the press began on the button. The flag is cleared before the hit
  /// test, so a release outside just cancels the press.
  /// </summary>
  public override void OnSingleTouchReleased( Vector3 pt )
  {
    // CloseBtn
    if ( closeBtnPressed )
    {
      pt = invFooterMatrix.MultiplyPoint( pt );
      closeBtnPressed = false;
      if ( footerBackgroundRect.Contains( pt ) )
      {
        OnCloseClicked();
      }
      else
      {
        // invalid release - do nothing
      }
      return;
    }
  }

  /// <summary>
  /// Drops a held close press without triggering it, which resets the footer tint on the next draw.
  /// </summary>
  public override void AbortCurrentAction()
  {
    if ( closeBtnPressed )
      closeBtnPressed = false;
  }

  /// <summary>
  /// Translations change text lengths and so measured heights. Sizes are recomputed, and every
  /// animation range is reset from the new bar and content heights.
  /// </summary>
  public void OnLanguageSet()
  {
    CalculateSizes();
    headerMoveOutAnimation.SetParameters( 0.2f, 0, -headerBackgroundSize.y );
    footerMoveOutAnimation.SetParameters( 0.2f, 0, footerBackgroundSize.y );
    headerMoveInAnimation.SetParameters( 0.2f, -headerBackgroundSize.y, 0 );
    footerMoveInAnimation.SetParameters( 0.2f, footerBackgroundSize.y, 0 );
    contentMoveInAnimation.SetParameters( 0.5f, -contentBackgroundRect.yMax, 0 );
    contentMoveOutAnimation.SetParameters( 0.5f, 0, -contentBackgroundRect.yMax );
  }
}

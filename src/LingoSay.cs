/*
 * Shows a speech box, with a line of text and a pointer tick, above its owner and animates it open
 * and closed. Start clones three scene objects, parents the text and tick under the box, hides
 * them and disables the component. ApeLingoSay picks a line from lingoSource, sets the Open or
 * Close state and enables the component. Update then grows or shrinks the box and fades the text
 * and tick. After a close it hides everything and disables itself again. The ApeLingo setters
 * adjust colour, offset and tick shape.
 */
using UnityEngine;

public enum LingoState{Open, Close}

[System.Serializable]
[AddComponentMenu("Example Studio/Lingo/Say")]
public class LingoSay : MonoBehaviour {

    public Color colour = new Color(0.5f, 0.5f, 0.5f, 0.25f);
    public float speed = 0.03f;

    public Vector3 pos = new Vector3(1, 2.5f, -0.1f);
    public Vector2 tickPos = new Vector2(-0.25f, -0.1f);

    GameObject boxObj;
    Transform boxTrans;
    Renderer boxRend;
    exSpriteBorder boxSprite;

    GameObject textObj;
    Transform textTrans;
    Renderer textRend;
    Vector2 textSize;
    exSpriteFont textFont;

    GameObject tickObj;
    Transform tickTrans;
    exSprite tickSprite;

    [HideInInspector]
    public LingoSource lingoSource;
    int nextLingo, currentLingo;
    [HideInInspector]
    public LingoState state;

    /// <summary>
    /// x drives box width and alpha; y drives box height and tick size. y moves 1.25 times as fast,
    /// and the text fades only once y passes 0.5.
    /// </summary>
    Vector2 tween;
    /// <summary>
    /// Text alpha, capped at 0.5 while opening.
    /// </summary>
    float textTween;

    [System.NonSerialized]
    public static Material tickMat;
    
    Transform trans;
    LingoSay script;

    public virtual void Start() {

		script = this;
		
		trans = transform;
		
		boxObj = Instantiate(GameObject.Find("SayBox")) as GameObject;
		boxTrans = boxObj.transform;
		boxRend = boxObj.renderer;
		boxSprite = boxObj.GetComponent(typeof(exSpriteBorder)) as exSpriteBorder;

		textObj = Instantiate(GameObject.Find("Language Text")) as GameObject;
		textTrans = textObj.transform;
		textRend = textObj.renderer;
		textFont = textObj.GetComponent(typeof(exSpriteFont)) as exSpriteFont;
		
		textTrans.parent = boxTrans;
		textTrans.localPosition = new Vector3(0, 0, -0.01f);
		
		tickObj = Instantiate(GameObject.Find("Tick")) as GameObject;
		tickTrans = tickObj.transform;
		tickSprite = tickObj.GetComponent(typeof(exSprite)) as exSprite;
		
		tickTrans.position = boxTrans.position;

		tickTrans.parent = boxTrans;
		tickTrans.localPosition = new Vector3(0, 0, -0.01f);

		Engine.Tidy(boxObj);

		// Initial Reset:
		boxObj.SetActive(false);
		textObj.SetActive(false);
		tickObj.SetActive(false);

		enabled = false;
		
		// A negative speed would run the tweens backwards so a close never finishes, so it is
		// replaced by a small positive step.
		if (speed < 0)
			speed = 0.001f; }

	public virtual void CanReset() {
	
		Game.canReset = true; }

	public virtual void Reset() {

		// Unity also calls Reset in the editor, where the clones made in Start do not exist.
		if (!Application.isPlaying)
			return;

		state = LingoState.Close;

		currentLingo = -1;
		nextLingo = -1;

		tween = Vector2.zero;
		textTween = 0;

		boxObj.SetActive(false);
		textObj.SetActive(false);
		tickObj.SetActive(false); }

	public virtual void ApeLingoSource(string s) {

		lingoSource = LingoSource.FindLingo(s); }

	public virtual void ApeLingoSay(int index) {

		if (!lingoSource)
			return;
		
		// Hide:
		if (index < 0) {

			// Hiding leaves the objects active so the Close animation in Update can play out and
			// then deactivate them.
			nextLingo = -1;
			currentLingo = -1;
			state = LingoState.Close; }

		// Show:
		else {

			boxObj.SetActive(true);
			textObj.SetActive(true);
			tickObj.SetActive(true);

			boxTrans.localPosition = pos;
			boxSprite.color = colour;

			// The box keeps the RGB of colour but starts fully transparent, and the text copies
			// that 0 alpha, so both fade in from nothing.
			boxSprite.color = new Color(boxSprite.color.r, boxSprite.color.g, boxSprite.color.b, 0);
			boxSprite.Commit();
			
			textFont.text = lingoSource.Get(index);
			
			textFont.topColor = new Color(textFont.topColor.r, textFont.topColor.g, textFont.topColor.b, boxSprite.color.a);
			textFont.botColor = new Color(textFont.botColor.r, textFont.botColor.g, textFont.botColor.b, boxSprite.color.a);
			textFont.Commit();

			// The target box size is read from the text renderer's bounds after the new text is
			// set.
			textSize.x = textRend.bounds.size.x * 28;
			textSize.y = textRend.bounds.size.y * 30;

			TickPos(tickPos);

			nextLingo = index;
			state = LingoState.Open;
			textTween = 0; }
    
        // END "Show:"

        // A hide keeps textTween, so the Close branch fades the text from where it is.
        tween = Vector2.zero;

		// Update runs only while the component is enabled.
		script.enabled = true; }

	public virtual void Update() {

		switch(state) {
		case LingoState.Open:

			// At the default speed of 0.03, tween.y passes 0.5 on frame 14, the text reaches its
			// 0.5 cap on frame 30, and tween.x reaches 1 on frame 34.
			tween.x += speed;
			tween.y += speed * 1.25f;
			
			if (tween.x > 1)
				tween.x = 1;

			if (tween.y > 0.5f) {
			
				if (tween.y > 1)
					tween.y = 1;

				textTween += speed;
				
				if (textTween > 0.5f)
					textTween = 0.5f; }
			
			boxSprite.width = TweenClass.Berp(0, textSize.x, tween.x);
			boxSprite.height = TweenClass.Smooth(0, textSize.y, tween.y);

			boxSprite.color = new Color(boxSprite.color.r, boxSprite.color.g, boxSprite.color.b, TweenClass.Berp(0, colour.a, tween.x));

			textFont.topColor = new Color(textFont.topColor.r, textFont.topColor.g, textFont.topColor.b, textTween);
			textFont.botColor = new Color(textFont.botColor.r, textFont.botColor.g, textFont.botColor.b, textTween);
			
			TickPos(tickPos);

			break;
		case LingoState.Close:

			tween.x += speed;
			tween.y += speed * 1.25f;
			
			if (tween.x > 1)
				tween.x = 1;

			if (tween.y > 0.5f) {
			
				if (tween.y > 1)
					tween.y = 1;

				// Text fades from its current alpha. From 0.5 at speed 0.03 it drops below 0 on
				// frame 30, and that frame hides all three objects and stops Update.
				textTween -= speed;
				
				if (textTween < 0) {
				
					textTween = 0;

					boxObj.SetActive(false);
					textObj.SetActive(false);
					tickObj.SetActive(false);

					script.enabled = false; }}
			
			boxSprite.width = TweenClass.Berp(textSize.x, 0, tween.x);
			boxSprite.height = TweenClass.Smooth(textSize.y, 0, tween.y);

			boxSprite.color = new Color(boxSprite.color.r, boxSprite.color.g, boxSprite.color.b, TweenClass.Berp(colour.a, 0, tween.x));

			textFont.topColor = new Color(textFont.topColor.r, textFont.topColor.g, textFont.topColor.b, textTween);
			textFont.botColor = new Color(textFont.botColor.r, textFont.botColor.g, textFont.botColor.b, textTween);

			CloseTickPos(tickPos);

			break; }

		// The box follows the owner's world position plus pos every frame, overriding the local
		// position set when shown. Its z rotation is zeroed so it stays level.
		boxTrans.position = trans.position + pos;

		Vector3 v = boxTrans.eulerAngles;
		v.z = 0;
		boxTrans.eulerAngles = v; }

	/// <summary>
	/// Reads the tickPos field and puts the tick on the box's bottom edge when tickPos.y is
	/// negative, otherwise on its top edge. Length and shear grow with tween.y, the x shear is
	/// mirrored for the bottom, and the tick takes the box's colour so it fades with it.
	/// </summary>
	public virtual void TickPos(Vector3 newPos) {
	
		if (tickPos.y < 0) {

			Vector3 localPos = tickTrans.localPosition;
			localPos.y = -boxRend.bounds.extents.y;
			tickTrans.localPosition = localPos;

			tickSprite.scale = new Vector2(0.015f, -tickPos.y * tween.y);
			tickSprite.shear = new Vector2(-tickPos.x * tween.y, 0); }
		else {

			Vector3 localPos = tickTrans.localPosition;
			localPos.y = boxRend.bounds.extents.y;
			tickTrans.localPosition = localPos;

			tickSprite.scale = new Vector2(0.02f, -tickPos.y * tween.y);
			tickSprite.shear = new Vector2(tickPos.x * tween.y, 0); }

		tickSprite.color = boxSprite.color; }
		

	/// <summary>
	/// Same placement as TickPos, but scaled by 1 - tween.y, so the tick shrinks to nothing as the
	/// box closes.
	/// </summary>
	public virtual void CloseTickPos(Vector3 newPos) {
	
		if (tickPos.y < 0) {

			Vector3 localPos = tickTrans.localPosition;
			localPos.y = -boxRend.bounds.extents.y;
			tickTrans.localPosition = localPos;

			tickSprite.scale = new Vector2(0.015f, -tickPos.y * (1 - tween.y));
			tickSprite.shear = new Vector2(-tickPos.x * (1 - tween.y), 0); }
		else {

			Vector3 localPos = tickTrans.localPosition;
			localPos.y = boxRend.bounds.extents.y;
			tickTrans.localPosition = localPos;

			tickSprite.scale = new Vector2(0.02f, -tickPos.y * (1 - tween.y));
			tickSprite.shear = new Vector2(tickPos.x * (1 - tween.y), 0); }

		tickSprite.color = boxSprite.color; }
		

	/// <summary>
	/// Input is scaled so that 256 maps to 0.5, and 128 gives 0.25.
	/// </summary>
	public virtual void ApeLingoColourRed(float n) { colour.r = (n / 256) * 0.5f; }
	public virtual void ApeLingoColourGreen(float n) { colour.g = (n / 256) * 0.5f; }
	public virtual void ApeLingoColourBlue(float n) { colour.b = (n / 256) * 0.5f; }
	public virtual void ApeLingoColourAlpha(float n) { colour.a = (n / 256) * 0.5f; }

	public virtual void ApeLingoX(float n) { pos.x = n; }
	public virtual void ApeLingoY(float n) { pos.y = n; }
	public virtual void ApeLingoZ(float n) { pos.z = n; }

	public virtual void ApeLingoTickX(float n) { tickPos.x = n; }
	public virtual void ApeLingoTickY(float n) { tickPos.y = n; }} // END class

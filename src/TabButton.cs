/*
 * Switches one tab between active and inactive. It shows or hides its panel and content, recolors
 * the button, makes it non-clickable while active, can slide or resize it with LeanTween, and
 * fires its events on activation. Button and Image are cached in Start, so a ToggleActive before
 * Start skips those steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class TabButton : MonoBehaviour 
{
	[Header("Object Ref")]
	public GameObject panel;
	public RectTransform content;
    public InventoryCard specialContent;
	 public List<InventoryCard> contentList = new List<InventoryCard>();
	
	private Button button;
	private Image imageBtn;
	
	[Header("image & tab color")]
	public GameObject image;
	public Outline outline;
	public Color enabledColor;
	public Color disabledColor;
	public bool isColorTab;
	public bool resize;
	public bool move;
	
	[Header("Transform Parameters")]
	public Vector2 minimizedSize = new Vector2(130f, 128f);
	public Vector2 expandedSize = new Vector2(390f, 128f);
	public float yOffset = 41f;
	
	[Space]
	public UnityEvent events;

	private void Start()
	{
		button = GetComponent<Button>();
        imageBtn = GetComponent<Image>();
	}

	public void ToggleActive(bool isActive)
	{
		if(panel != null)
		{
			panel.gameObject.SetActive(isActive);
			content.gameObject.SetActive(isActive);
		}
		
		// The selected tab takes disabledColor to match its non-interactable button; color tabs
		// skip this.
		if(imageBtn != null && !isColorTab) imageBtn.color = isActive ? disabledColor : enabledColor;

		if(button != null) button.interactable = !isActive;
		
		// The active tab sits at y 0 and grows to expandedSize; an inactive one moves to yOffset
		// and shrinks to minimizedSize.
		if(move) LeanTween.moveY(GetComponent<RectTransform>(), isActive ? 0f : yOffset, 0.2f);
		if(resize) LeanTween.size(GetComponent<RectTransform>(), isActive ? expandedSize : minimizedSize, 0.2f);
		
		// Events fire only on activation.
		if(isActive) events.Invoke();
	}
}

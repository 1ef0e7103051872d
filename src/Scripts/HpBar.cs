/*
 * A single on-screen health bar found lazily through Instance. RefreshHpBar sets the fill, colour
 * and "current/max" text. The bar hides itself through the CanvasGroup alpha when the fill reaches
 * zero or HideHpBar is called.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
	private static HpBar instance;

	public Text nameText;

	public Text hpText;

	public Image hpBar;

	public Sprite redBar;

	public Sprite greenBar;

	public Sprite yellowBar;

	public Sprite blueBar;

	private StringBuilder stringBuilder = new StringBuilder();

	private CanvasGroup canvasGroup;

	public static HpBar Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Object.FindObjectOfType<HpBar>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
	}

	public void RefreshHpBar(bool isEnemy, string itemName, long max, long current, int colorType = 0)
	{
		// For example, current 30 and max 120 give a fill of 0.25.
		hpBar.fillAmount = (float)current / max;
		// The bar is fully visible whenever any health remains and turns invisible at zero.
		canvasGroup.alpha = ((!(hpBar.fillAmount <= 0f)) ? 1 : 0);
		nameText.text = itemName;
		// colorType 1 is green, 2 is blue and 3 is yellow. Any other value, including the default
		// 0, is red.
		if (colorType == 1)
		{
			hpBar.sprite = greenBar;
		}
		else if (colorType == 2)
		{
			hpBar.sprite = blueBar;
		}
		else if (colorType == 3)
		{
			hpBar.sprite = yellowBar;
		}
		else
		{
			hpBar.sprite = redBar;
		}
		// Resetting Length reuses one builder on every refresh instead of allocating a new one.
		stringBuilder.Length = 0;
		stringBuilder.Append(current.ToString());
		stringBuilder.Append("/");
		stringBuilder.Append(max.ToString());
		hpText.text = stringBuilder.ToString();
	}

	public void HideHpBar()
	{
		canvasGroup.alpha = 0f;
	}
}

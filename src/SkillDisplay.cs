/*
 * One skill entry in combat. SetSkill stores an icon sprite name and a description, then shows the
 * object. The icon and label change only when Refresh runs, and Refresh hides the object if both
 * strings are empty. Highlight tints the label green when on and white when off.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Skill Display")]
public class SkillDisplay : MonoBehaviour
{
	public tk2dSprite Icon;
	public tk2dTextMesh SkillLabel;

	protected bool _isHidden;
	protected string _iconSpriteName;
	protected string _skillDescription;

	void Awake()
	{
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void Reset()
	{
		// Clearing both strings first means Refresh then hides the object.
		SetSkill(string.Empty, string.Empty);
		Hide();
		Refresh();
	}

	public void SetSkill(string iconSpriteName, string skillDescription)
	{
		_iconSpriteName = iconSpriteName;
		_skillDescription = skillDescription;
		Show();
	}

	public void Highlight(bool isHighlighted)
	{
		if (isHighlighted)
		{
			this.SkillLabel.color = Color.green;
		}
		else
		{
			this.SkillLabel.color = Color.white;
		}
	}

	public void Refresh()
	{
		if (!string.IsNullOrEmpty(_iconSpriteName) || !string.IsNullOrEmpty(_skillDescription))
		{
			Show();
		}
		else
		{
			Hide();
		}

		// An empty name or description leaves the previous sprite or text in place; the object is
		// hidden only when both are empty.
		if (this.Icon != null && !string.IsNullOrEmpty(_iconSpriteName))
		{
			Managers.Sprite.SwapSprite(this.Icon, TSprite.UI, _iconSpriteName);
			this.Icon.scale = Vector3.one;
		}

		if (this.SkillLabel != null && !string.IsNullOrEmpty(_skillDescription))
		{
			this.SkillLabel.text = _skillDescription;
		}
	}

	public void Show()
	{
		this.gameObject.SetActive(true);		
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}

/*
 * Shows one choice in the background list: either a background project drawn from its colors, or
 * an empty choice that shows a text label in place of the preview. InitEmpty and Reset switch
 * between the two by scaling the label and the preview, and Reset must run before the object is
 * reused from BuilderBackgroundPool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarvaRio;
using GameBuilder;

[RequireComponent(typeof(UIBoard))]
[RequireComponent(typeof(BuilderBackground))]
public class UIBackgroundOption : UIBuilderOption
{

	[HideInInspector]
	public UIBackground uiBackground;

	[HideInInspector]
	public Project project;

	public RectTransform emptyTextRect;

	public bool isEmptyOption;

	[HideInInspector]
	public BuilderBackground backgroundOption;


	public override void Awake()
	{
		base.Awake();
		backgroundOption = GetComponent<BuilderBackground>();
		uiBackground = GetComponent<UIBackground>();
		isEmptyOption = false;
		// The empty-choice label starts hidden, so a freshly created option shows the preview.
		emptyTextRect.transform.localScale = Vector3.zero;
	}


	public override void Reset()
	{
		isEmptyOption = false;
		emptyTextRect.transform.localScale = Vector3.zero;
		uiBackground.rendererRect.transform.localScale = Vector3.one;
	}

	public void Init(Project _project)
	{
		project = _project;
		// The project must be a Background, or the cast yields null and reading its colors throws.
		uiBackground.Init((project as Background).colors);
	}

	public void InitEmpty()
	{
		isEmptyOption = true;
		emptyTextRect.transform.localScale = Vector3.one;
		uiBackground.rendererRect.transform.localScale = Vector3.zero;
	}
}

/*
 * Shows one choice in the decorate list, filled by one of four initialisers chosen by color: Init
 * draws a project's animation or deco, InitActionblock adds a titled config, InitEnemy draws an
 * enemy still, and InitPowerup stores a config without a title. Decorate later reads project,
 * config and enemyStill from the option to place blocks. Reset clears these and hides the title
 * before the object returns to BuilderOptionPool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarvaRio;
using GameBuilder;

[RequireComponent(typeof(UIBoard))]
[RequireComponent(typeof(BuilderOption))]
public class UIDecoOption : UIBuilderOption
{
	[HideInInspector]
	public EnemyStill enemyStill;

	[HideInInspector]
	public UIBoard uiBoard;

	[HideInInspector]
	public Project project;

	public RectTransform titleRect;

	[HideInInspector]
	public TextMeshProUGUI uiText;

	[HideInInspector]
	public ConfigData config;

	[HideInInspector]
	public BuilderOption builderOption;


	public override void Awake()
	{
		base.Awake();
		builderOption = GetComponent<BuilderOption>();
		uiBoard = GetComponent<UIBoard>();
		// The title text is looked up once under titleRect, which must have a TextMeshProUGUI
		// child.
		uiText = titleRect.GetComponentInChildren<TextMeshProUGUI>();
		titleRect.transform.localScale = Vector3.zero;
	}


	public override void Reset()
	{
		base.Reset();
		titleRect.localScale = Vector3.zero;
		project = null;
		config = null;
		uiBoard.Reset();
	}


	public void Init(Project _project)
	{
		project = _project;
		// Animation projects are drawn from the project itself, and all other types from their
		// deco.
		if(project.type == ProjectType.Animation) {
			uiBoard.Init( project as GarvaRio.Animation);
		} else {
			uiBoard.Init(project.GetDeco());
		}
	}

	public void InitActionblock(Project _project, BlockInfo info)
	{
		Init(_project);
		// For the Invalid info this config and the displayed name are both null.
		config = info.config;
		uiText.SetText(info.name);
		titleRect.localScale = Vector3.one;
	}

	public void InitEnemy(Project _project, Locale locale)
	{
		project = _project;

		// The still is looked up by the project's index id, so the option keeps the still that
		// Decorate later uses to place the enemy.
		enemyStill = EnemyStills.Instance.lookupByEnemyId[_project.projectIdxID];
		uiBoard.Init(enemyStill.sprite);
	}

	public void InitPowerup(Project _project, BlockInfo info)
	{
		// Unlike InitActionblock, this leaves the title hidden.
		config = info.config;
		project = _project;
		uiBoard.Init(project.GetDeco());
	}
}

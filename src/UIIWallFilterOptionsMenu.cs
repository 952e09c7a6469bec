/*
 * Rebuilds the hero and locale filter sets from scratch whenever any filter option is clicked.
 * Each handler clears both sets through Reset, then re-adds the filterString of every active
 * option under its choice type and prints both conditions clauses. Options of any other type are
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIIWallFilterOptionsMenu : MonoBehaviour {

	public List<IWallFilterOption> Filters;

	public UIFilterOptions heroOptions;
	public UIFilterOptions localeOptions;
	public string localeFilterText;

	/// <summary>
	/// Unity also calls this when the component is reset in the editor.
	/// </summary>
	void Reset()
	{
		heroOptions = new UIFilterOptions(IWallFilterOption.choiceType.heroChoice);
		localeOptions = new UIFilterOptions(IWallFilterOption.choiceType.locale);
	}
	
	void Start () {

		Reset();
		foreach (IWallFilterOption f in Filters)
		{
			f.OnClick += () =>
				{
					Reset();
					foreach (IWallFilterOption f2 in Filters)
					{
						switch (f2.typeOfChoice)
						{
							case IWallFilterOption.choiceType.heroChoice:
								if (f2.isActive)
								{
									heroOptions.Add(f2.filterString);
								}
								break;
							case IWallFilterOption.choiceType.locale:
								if (f2.isActive)
								{
									localeOptions.Add(f2.filterString);
								}
								break;
						}
					}
					print("filters "  + heroOptions.urlString() );
					print("filters "  + localeOptions.urlString());
				}; 
				
		}
	}
}

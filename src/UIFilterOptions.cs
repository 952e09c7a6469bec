/*
 * Collects filter values for one choice type and builds a conditions clause for a query string
 * from them. The key is the enum name of filterType, and values are joined by commas with no
 * quoting, so callers must pass values already in the form the query expects.
 */
using System;
using System.Collections.Generic;

public class UIFilterOptions {

	public List<string> filterValues;
	public string conditionField;
	public IWallFilterOption.choiceType filterType;

	public UIFilterOptions(IWallFilterOption.choiceType t = IWallFilterOption.choiceType.heroChoice) {
		Init(t);
		this.filterValues = new List<string>();
	}

	public UIFilterOptions(string f, IWallFilterOption.choiceType t = IWallFilterOption.choiceType.heroChoice) {
		Init(t);
		this.filterValues = new List<string>();
		this.filterValues.Add(f);
	}

	public void Add(string n) {
		filterValues.Add(n);
	}

	public int Count
	{
		get { return filterValues.Count; }
	}

	public void Init(IWallFilterOption.choiceType c = IWallFilterOption.choiceType.heroChoice) {
		filterType = c;
	}
	
	public string urlString()
	{
		if (filterValues.Count < 1)
		{
			return string.Empty;
		}
		else
		{
			string conditionFilter = string.Empty;
			foreach (string s in filterValues)
			{
				conditionFilter += s + ",";
			}
			conditionFilter = conditionFilter.TrimEnd(',');
			// With filterType locale and values a and b this gives
			// conditions={"locale":{"$in":[a,b]}}; no values gives an empty string.
			return "conditions={\"" + filterType + "\":{\"$in\":[" + conditionFilter + "]}}";
		}
	}
}

/*
 * Looks up projects by Locale and Project.Side, either one by index or as an int-keyed dictionary,
 * and also looks up backgrounds per locale.
 */
using System.Collections.Generic;

namespace GarvaRio {
	public interface IProjectAccessor {
		Project GetProject(Locale locale, Project.Side side, int projectIdx);
		Dictionary<int, Project> GetProjectLookup(Locale locale, Project.Side side);
		Background GetBackground(Locale id);
		Background GetLevelBackground(Locale locale, int choice);
		int GetBackgroundChoice(Locale locale, int id);
	}
}

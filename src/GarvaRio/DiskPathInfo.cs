using System;

namespace GarvaRio
{
	/// <summary>
	/// Disk path info represents all information about where a project asset is stored relatively and
	/// the extraneous media associated with the asset.
	///
	/// This structure represents bytes such as .png and animation.json.gz associated with a project and its disk
	/// location plus what is stored on S3
	/// </summary>
	public struct DiskPathInfo
	{
		/// <summary>
		/// fully qualified path on disk
		/// </summary>
		public string diskPathString;
		/// <summary>
		/// relative path on S3
		/// </summary>
		public string s3Path;		// use in conjunction with userId to see up the full S3 stem for where the file goes
		/// <summary>
		/// contains the file name of the resource on disk
		/// </summary>
		public string fileName;
		/// <summary>
		/// the project guid associated with the disk location - also we can look up the model from that guid
		/// </summary>
		public int guid;			// usefull for looking up stuff from guid
		/// <summary>
		/// String version of the guid for easy parsing
		/// </summary>
		public string idString;
		/// <summary>
		/// the game/user's subdirectory the file lives in
		/// </summary>
		public string subDirectory;
		/// <summary>
		/// the root directory of the asset folder (boards, animations, characters? ...)
		/// </summary>
		public string rootDirectory;
		/// <summary>
		/// Represents the type of the project associated with the disk path. See enum assignment in constructor
		/// </summary>
		public ProjectType type;	// for converting to RESTful endpoints (we might not promote it to endpoint)
		/// <summary>
		/// the user id. Need as part of the file path i.e. {userId}/Board/{Boardguid}/materials.mtl -- type Board + guid can give us endpoint ala /v1/user/boards/{id}/materials.mtl
		/// </summary>
		public string userId;

		/// <summary>
		/// Takes an absolute path and generates this struct. 
		/// Each part of the struct represents an important part for calculating the S3 and on-disk representations
		/// </summary>
		/// <param name="path"></param>
		/// <param name="_userId"></param>
		public DiskPathInfo (string path, string _userId)
		{
			// Expects at least four segments ending in root/sub/id/file, for example
			// ".../Games/myGames/1700000000/game.json" gives id 1700000000, sub myGames, root
			// Games.
			var parts = path.Split ('/');
			fileName = parts [parts.Length - 1];
			idString = parts [parts.Length - 2];
			// Throws FormatException when the folder above the file is not an integer.
			guid = Int32.Parse (idString);
			subDirectory = parts [parts.Length - 3];
			rootDirectory = parts [parts.Length - 4];
			userId = _userId;
			// Unknown root folders become ProjectType.None and are still passed on to build paths.
			switch (rootDirectory) {
			case "Boards":
				type = ProjectType.Board;
				break;
			case "Animations":
				type = ProjectType.Animation;
				break;
			case "Levels":
				type = ProjectType.Level;
				break;
			case "Characters":
				type = ProjectType.Character;
				break;
			case "MegaBoards":
				type = ProjectType.Background;
				break;
			case "Games":
				type = ProjectType.Game;
				break;
			default:
				type = ProjectType.None;
				break;
			}
			// The disk path is rebuilt from type and guid rather than taken from the input path.
			diskPathString = Project.GetAbsolutePathForType (type, guid);
			s3Path = userId + "/" + Project.GetRelativePathForType (type, guid);
		}
	}
}

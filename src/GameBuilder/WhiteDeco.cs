using UnityEngine;
using GarvaRio;
namespace GameBuilder
{
	/// <summary>
	/// Marker subclass of BlockColorMode for the white colour choice.
	/// </summary>
	public class WhiteDeco : BlockColorMode
	{

	}
}

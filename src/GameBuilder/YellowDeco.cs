using UnityEngine;
using GarvaRio;
namespace GameBuilder
{
	/// <summary>
	/// Marker subclass of BlockColorMode for the yellow colour choice.
	/// </summary>
	public class YellowDeco : BlockColorMode
	{
	
	}
}

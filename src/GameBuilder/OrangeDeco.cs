/*
 * Marker mode type for the orange color, adding nothing to BlockColorMode.
 */
using UnityEngine;
using GarvaRio;
namespace GameBuilder
{
	public class OrangeDeco : BlockColorMode
	{

	}
}

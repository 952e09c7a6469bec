/*
 * Marker mode type for the pink color, adding nothing to BlockColorMode.
 */
using UnityEngine;
using GarvaRio;

namespace GameBuilder
{
	public class PinkDeco : BlockColorMode
	{

	}
}

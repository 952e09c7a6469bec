/*
 * Marker mode type for the red color, adding nothing to BlockColorMode.
 */
using UnityEngine;
using GarvaRio;
namespace GameBuilder
{
	public class RedDeco : BlockColorMode
	{
	}
}

/*
 * Marker mode type for the green color, with no behaviour beyond BlockColorMode.
 */
using UnityEngine;
using GarvaRio;
namespace GameBuilder
{
	public class GreenDeco : BlockColorMode
	{
	}
}

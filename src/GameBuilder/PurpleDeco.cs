/*
 * Marker mode type for the purple color, adding nothing to BlockColorMode.
 */
using UnityEngine;
using GarvaRio;
namespace GameBuilder
{
	public class PurpleDeco : BlockColorMode
	{
	}
}

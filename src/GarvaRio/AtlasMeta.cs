/*
 * Serializable atlas metadata record with six string fields and one SpriteSize value.
 */
using System;

namespace GarvaRio
{
	[Serializable]
	public struct AtlasMeta {
		public string app;
		public string version;
		public string image;
		public string format;
		public SpriteSize size;
		public string scale;
		public string smartupdate;
	}
}

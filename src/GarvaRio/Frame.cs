/*
 * Serializable frame record that pairs a filename with SpriteInfo, SpriteSize and SpritePivot
 * values and two flags.
 */
using System;

namespace GarvaRio {
	[Serializable]
	public struct Frame {
		public string filename;
		public SpriteInfo frame;
		public bool rotated;
		public bool trimmed;
		public SpriteInfo spriteSourceSize;
		public SpriteSize sourceSize;
		public SpritePivot pivot;
	}
}

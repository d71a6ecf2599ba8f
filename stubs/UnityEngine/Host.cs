// The host's side of the stand-in engine (not Unity API): runs frames and shows the scene.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public const int FramesPerSecond = 30;

		/// <summary>Runs one frame of 1/30 s.</summary>
		public static void RunFrame() { Engine.Frame(); }

		/// <summary>The scene's root objects, in the order they joined it.</summary>
		public static IReadOnlyList<GameObject> Roots { get { return Engine.Roots; } }
	}
}

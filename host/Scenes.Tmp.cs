// TEMPORARY (helper E1): a scene to try the hero and UI alone; delete before finishing.
using UnityEngine;

public static partial class Scenes
{
	static Scenes()
	{
		EngineHost.RegisterScene("HeroTest", () =>
		{
			BuildHeroAndUI();
			Obj("WorldGenManager", null, typeof(WorldGenManager));
		});
	}
}

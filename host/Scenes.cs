// The two scenes as the player registers them (the main menu first), and the prefabs and art Resources.Load asks for.
using UnityEngine;

public static class Scenes
{
	public static void register()
	{
		Prefabs.register();
		EngineHost.RegisterScene("mainmenu", MenuScene.build);
		EngineHost.RegisterScene("game", GameScene.build);
	}
}

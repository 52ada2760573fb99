/// <summary>
/// Build index of the play scene. An int constant, not an enum, because SceneLobby passes it to
/// CGame.SceneChange(int) without a cast.
/// </summary>
public static class eGameScene
{
	public const int Play = 3;
}

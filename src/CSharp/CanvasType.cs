/// <summary>
/// Keys for CanvasManager.Get; GAMEPLAY is the bottom bar's canvas.
/// </summary>
public enum CanvasType
{
	GAMEPLAY
}

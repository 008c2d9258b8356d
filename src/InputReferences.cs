/// <summary>
/// Links one of the game's input button names to the engine's button.
/// </summary>
public class InputReferences
{
    public string inputButtonName;
    public ButtonPress engineRelatedButton = ButtonPress.NONE;
}

/// <summary>
/// Separates the two input axes, horizontal and vertical, from button input.
/// </summary>
public enum InputType {
    HorizontalAxis,
    VerticalAxis,
    Button
}

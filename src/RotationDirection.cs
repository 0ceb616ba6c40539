/// <summary>
/// Two spin directions, clockwise and anticlockwise, as named values.
/// </summary>
public enum RotationDirection
{
    Clockwise,
    AntiClockwise
}

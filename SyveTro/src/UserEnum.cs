namespace SyveTro
{
    /// <summary>
    /// Mouse state of a button or knob; None, Enter and Down index the colour tables.
    /// </summary>
    public enum MouseState
    {
        None = 0,
        Enter = 1,
        Down = 2,
        Move = 3,
    }

    /// <summary>
    /// Text rotation in quarter turns; the value times 90 gives the angle.
    /// </summary>
    public enum RotateAngle
    {
        Angle000 = 0,
        Angle090 = 1,
        Angle180 = 2,
        Angle270 = 3,
    }

    /// <summary>
    /// Raised by a value entry with its code and the new value.
    /// </summary>
    public delegate void UionValueChange(int code, float value);
}

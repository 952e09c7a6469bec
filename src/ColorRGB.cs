/// <summary>
/// An opaque pixel colour, the key of GameplayController's colour to tile table.
/// </summary>
public struct ColorRGB
{
    public byte r, g, b;

    public ColorRGB(int r, int g, int b)
    {
        this.r = (byte)r;
        this.g = (byte)g;
        this.b = (byte)b;
    }
}

/*
 * Stores a colour in CIE L*a*b* and converts it to and from Unity's Color, treating that Color as
 * sRGB with components in 0..1. FromColor removes the sRGB gamma, maps linear RGB to XYZ against
 * the reference white (0.9505, 1, 1.089), clamps XYZ to that white, then applies the Lab curve.
 * ToColor runs the same steps in reverse. Lerp and Distance work on the three Lab components, so
 * blends and differences follow Lab rather than RGB, and equality compares exact float values.
 */
using UnityEngine;

[System.Serializable]
public struct LABColor {
    private float L;
    private float A;
    private float B;

    /// <summary>
    /// Chaining to this() zero-fills the backing fields first, which a struct needs before its own
    /// property setters can be called inside a constructor.
    /// </summary>
    public LABColor(float l, float a, float b) : this()
    {
        this.l = l;
        this.a = a;
        this.b = b;
    }

    public LABColor(UnityEngine.Color col) : this()
    {
        LABColor c = FromColor(col);
        l = c.l;
        a = c.a;
        b = c.b;
    }

    public float l { get { return L; } set { L = value; } }
    public float a { get { return A; } set { A = value; } }
    public float b { get { return B; } set { B = value; } }
    
    public static LABColor Lerp(LABColor a, LABColor b, float t){
        return new LABColor(Mathf.Lerp(a.l, b.l, t), Mathf.Lerp(a.a, b.a, t), Mathf.Lerp(a.b, b.b, t));
    }
    
    /// <summary>
    /// Both colours go through Lab and back, so alpha is dropped: ToColor builds its result with
    /// the three-argument Color constructor, which gives alpha 1.
    /// </summary>
    public static UnityEngine.Color Lerp(UnityEngine.Color a, UnityEngine.Color b, float t){
        return  Lerp(FromColor(a), FromColor(b), t).ToColor();
    }
    
    /// <summary>
    /// Plain Euclidean distance over L, a and b, so identical colours give 0 and the scale is in
    /// Lab units.
    /// </summary>
    public static float Distance(LABColor a, LABColor b ){
        return Mathf.Sqrt(Mathf.Pow(a.l-b.l, 2) + Mathf.Pow(a.a-b.a, 2) + Mathf.Pow(a.b-b.b, 2));
    }
    
    public static LABColor FromColor(Color c){
        float refX =  0.9505f;
        float refY =  1.000f;
        float refZ =  1.089f;

        float RedChannel = c.r;
        float GreenChannel = c.g;
        float BlueChannel = c.b;

        // Removes the sRGB transfer curve: inputs up to 0.04045 use the linear segment and larger
        // ones the 2.4 power, giving linear light in 0..1 for inputs in 0..1.
        float r = RedChannel > 0.04045f ? Mathf.Pow((RedChannel + 0.055f) / 1.055f, 2.4f) : RedChannel / 12.92f;
        float g = GreenChannel > 0.04045f ? Mathf.Pow((GreenChannel + 0.055f) / 1.055f, 2.4f) : GreenChannel / 12.92f;
        float b= BlueChannel > 0.04045f ? Mathf.Pow((BlueChannel + 0.055f) / 1.055f, 2.4f) : BlueChannel / 12.92f;

        float X = r * 0.4124f + g * 0.3576f + b * 0.1805f;
        float Y = r * 0.2126f + g * 0.7152f + b * 0.0722f;
        float Z = r * 0.0193f + g * 0.1192f + b * 0.9505f;
        
        //CLAMP
        X = X > 0.9505f ? 0.9505f : X < 0 ? 0 : X;
        Y = Y > 1 ? 1 : Y < 0 ? 0 : Y;
        Z = Z > 1.089f ? 1.089f : Z < 0 ? 0 : Z;
        
        // CIE-L*ab
        LABColor c0 = new LABColor(0,0,0) ;
        float vx = X / refX;
        float vy = Y  / refY;
        float vz = Z  / refZ;

        // The cube root applies above 0.008856, and below it the linear segment 7.787t + 16/116
        // takes over, which keeps the slope finite near black.
        vx = vx > 0.008856f ? Mathf.Pow(vx , 1f/3f) : (7.787f * vx) + (0.13793103f);
        vy = vy > 0.008856f ? Mathf.Pow(vy , 1f/3f) : (7.787f * vy) + (0.13793103f);
        vz = vz > 0.008856f ? Mathf.Pow(vz , 1f/3f) : (7.787f * vz) + (0.13793103f);

        // Worked example: white (1,1,1) gives X 0.9505, Y 1 and Z 1.089, so every ratio and every
        // cube root is 1, and the result is L 100, a 0, b 0.
        c0.l = 116 * vy - 16;
        c0.a = 500 * (vx-vy);
        c0.b = 200 * (vy-vz);
        return c0;
    }
    
    public static UnityEngine.Color ToColor(LABColor lab){
        float refX =  0.9505f;
        float refY =  1.000f;
        float refZ =  1.089f;
        // thr is 6/29, the point where the Lab curve switches between the cube and the linear
        // segment; its cube equals the 0.008856 used in FromColor.
        float thr = 0.20689656f;
        
        // Inverts the L formula, then recovers the other two pre-curve values by offsetting y with
        // a and b.
        float y = (lab.l + 16) / 116f;
        float x = y + (lab.a / 500f);
        float z = y - (lab.b / 200f);
        
        // Above thr the cube undoes the cube root. Below it, (t - 16/116) * 3 * thr² inverts the
        // linear segment, because 3 * thr² equals 1/7.787.
        float X = x > thr ? refX * (x*x*x) : (x - (0.13793103f)) * 3f * (thr*thr) * refX; 
        float Y = y > thr ? refY * (y*y*y) : (y - (0.13793103f)) * 3f * (thr*thr) * refY; 
        float Z = z > thr ? refZ * (z*z*z) : (z - (0.13793103f)) * 3f * (thr*thr) * refZ; 

        float r = X *  3.241f - Y * 1.5374f - Z * 0.4986f;
        float g = -X * 0.9692f + Y * 1.8760f + Z * 0.0416f;
        float b = X *  0.0556f - Y * 0.2040f + Z * 1.0570f;

        // Reapplies the sRGB curve. Only negative results are clamped afterwards, so out-of-gamut
        // Lab values can yield components above 1.
        r = r <= 0.0031308f ? 12.92f * r : 1.055f * Mathf.Pow(r, 1f/2.4f) - 0.055f;
        g = g <= 0.0031308f ? 12.92f * g : 1.055f * Mathf.Pow(g, 1f/2.4f) - 0.055f;
        b = b <= 0.0031308f ? 12.92f * b : 1.055f * Mathf.Pow(b, 1f/2.4f) - 0.055f;

        r = r < 0 ? 0 : r;
        g = g < 0 ? 0 : g;
        b = b < 0 ? 0 : b;
        return new Color(r, g, b);
    }

    public UnityEngine.Color ToColor(){
        return ToColor(this);
    }

    public override string ToString(){
        return "L:" + l + " A:" + a + " B:" + b;
    }


    public override bool Equals(object obj) 
    { 
        // The type check keeps a boxed value of any other type from reaching the cast.
        if (obj == null || GetType() != obj.GetType()) 
        { 
            return false; 
        } 
        return (this == (LABColor)obj); 
    } 

    public override int GetHashCode() 
    { 
        // Swapped component values hash alike, e.g. (1,2,3) and (3,2,1), because XOR ignores their
        // order.
        return l.GetHashCode() ^ a.GetHashCode() ^ b.GetHashCode(); 
    } 

    public static bool operator ==(LABColor item1, LABColor item2) 
    { 
        // Exact float comparison: two conversions that differ only by rounding count as different
        // colours, so use Distance when a tolerance is needed.
        return item1.l == item2.l && item1.a == item2.a && item1.b == item2.b;
    } 

    public static bool operator !=(LABColor item1, LABColor item2) 
    { 
        return item1.l != item2.l || item1.a != item2.a || item1.b != item2.b;
    } 

}

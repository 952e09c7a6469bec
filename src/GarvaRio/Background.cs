namespace GarvaRio
{
    /// <summary>
    /// A whole room picture, 169 by 169 palette indices.
    /// </summary>
    public class Background : Project
    {
        public byte[] colors;

        public Background(byte[] px)
        {
            type = ProjectType.Background;
            id = GenerateID();
            colors = px;
        }
    }
}

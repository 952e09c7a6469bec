// The project's physics settings that Unity keeps in its Tags and Layers settings: the start names its user layers here
// (the layer collision matrix is set with Physics2D.IgnoreLayerCollision). Names outlive Player.Reset, as settings do.
namespace UnityEngine.StandIn
{
    public static class Layers
    {
        public static void Name(int layer, string name) => LayerMask.names[layer] = name;
    }
}

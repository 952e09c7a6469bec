public class ATSTDriver : GenericTrooper
{
    public ATSTDriver()
    {
        // this model is so skinny that it needs special blaster offsets
        _blasterOffsetX = 0.7307692f;
        _blasterOffsetY = -0.15384616f;
    }

    protected override void SetupSounds()
    {
        soundFileRoot = "Deathstar/enemy_dstrpr";
    }
}

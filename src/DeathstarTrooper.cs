/*
 * GenericTrooper variant that sets its own blaster muzzle offset and sound-clip prefix.
 */
using UnityEngine;

public class DeathstarTrooper : GenericTrooper {
  public DeathstarTrooper() {
    _blasterOffsetX = 0.95f / 1.3f;
    _blasterOffsetY = -0.1f / 0.65f;
  }

  protected override void SetupSounds() {
    soundFileRoot = "Deathstar/enemy_dstrpr";
  }
}

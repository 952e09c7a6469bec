/*
 * GenericTrooper variant that sets its own blaster offsets and the "enemy_rebeltrpr" sound root.
 */
using UnityEngine;

public class XWingPilot : GenericTrooper {
    public XWingPilot() {
        _blasterOffsetX = 0.7307692f;
        _blasterOffsetY = -0.15384616f;
    }

    protected override void SetupSounds() {
        soundFileRoot = "enemy_rebeltrpr";
    }
}

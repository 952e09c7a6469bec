/*
 * A BlockColorMode that adds no members, so it behaves exactly like its base.
 */
using UnityEngine;
using GarvaRio;
using DG.Tweening;

namespace GameBuilder {
    public class BlueDeco : BlockColorMode {
    }

}

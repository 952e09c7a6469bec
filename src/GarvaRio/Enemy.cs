using System.Collections.Generic;

namespace GarvaRio
{
    /// <summary>
    /// An enemy's animations by state; its id and projectIdxID are both the EnemyOption value.
    /// </summary>
    public class Enemy : Project
    {
        public EnemyOption enemyType;
        public Dictionary<AnimationOption, Animation> states;

        public Enemy(int enemyId, Side enemySide, Dictionary<AnimationOption, Animation> animations)
        {
            type = ProjectType.Enemy;
            id = projectIdxID = enemyId;
            enemyType = (EnemyOption)enemyId;
            side = enemySide;
            states = animations;
        }

        public override byte[] GetDeco()
        {
            return states[AnimationOption.Idle].GetDeco();
        }
    }
}

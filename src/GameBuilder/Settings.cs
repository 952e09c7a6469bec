/*
 * A mode that only forwards Init, Enter and Exit to the base, which scales it in and out.
 */
using GarvaRio;
using DG.Tweening;
using UnityEngine.Assertions;

namespace GameBuilder {
	public class Settings : Mode {
        public BuildManager manager;

		public override void Init ()
		{
			base.Init ();
		}
		public override void Enter ()
		{
			base.Enter ();
		}
		public override void Exit ()
		{
			base.Exit ();
		}
	} 
}

/*
 * Waits ten end-of-frames and then one more second before destroying the assigned cache controller
 * object.
 */
using UnityEngine;
using System.Collections;

namespace ObberioVoxels {
	public class TestMeshCache : MonoBehaviour {
		public GameObject cacheController;
		private int _framesToWait = 10;

		IEnumerator Start() {
			for(int i = 0; i < _framesToWait; i++) {
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(1);
			Destroy(cacheController);
		}
	}
}

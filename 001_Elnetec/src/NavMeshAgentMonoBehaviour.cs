/*
 * Debuggable component that forwards velocity, speed, destination, next position and path, along
 * with warp and path reset calls, to the NavMeshAgent on the same GameObject, so subclasses can
 * use them as their own members. The agent is looked up on first use and cached.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Elnetec {
	
	public class NavMeshAgentMonoBehaviour : DebuggableMonoBehaviour {
		
		private NavMeshAgent _navMeshAgent;
		public NavMeshAgent navMeshAgent {
			get {
				// Unity's overloaded bool check also treats a destroyed agent as missing, so the
				// lookup repeats until one is found. If none exists, every forwarding member
				// throws on the null result.
				if (!_navMeshAgent) {
					_navMeshAgent = GetComponent<NavMeshAgent> ();
				}
				return _navMeshAgent;
			}
		}
		
		// velocity
		public Vector3 velocity {
			get {
				return navMeshAgent.velocity;
			} set {
				navMeshAgent.velocity = value;
			}
		}
		
		// speed
		public float speed {
			get {
				return navMeshAgent.speed;
			} set {
				navMeshAgent.speed = value;
			}
		}
		
		// destination
		public Vector3 destination {
			get {
				return navMeshAgent.destination;
			} set {
				navMeshAgent.destination = value;
			}
		}
		
		// nextPosition
		public Vector3 nextPosition {
			get {
				return navMeshAgent.nextPosition;
			} set {
				navMeshAgent.nextPosition = value;
			}
		}
		
		// warp
		public void Warp (Vector3 position) {
			navMeshAgent.Warp (position);
		}

		// hasPath
		public bool hasPath {
			get {
				return navMeshAgent.hasPath;
			}
		}
		
		// path
		public NavMeshPath path {
			get {
				return navMeshAgent.path;
			} set {
				navMeshAgent.path = value;
			}
		}
		
		// resetPath
		public void ResetPath () {
			navMeshAgent.ResetPath ();
		}
	}
}

// Stands in for the Standard Assets camera rig AutoCam: a small follower that moves its own x and y
// toward the target when ManualUpdate is called.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	public class AutoCam : MonoBehaviour
	{
		[SerializeField] private float m_MoveSpeed = 3;
		[SerializeField] private Transform m_Target;

		public void SetTarget(Transform target)
		{
			m_Target = target;
		}

		public void ManualUpdate(float deltaTime)
		{
			if (m_Target == null)
			{
				return;
			}
			Vector3 pos = Vector3.Lerp(transform.position, m_Target.position, deltaTime * m_MoveSpeed);
			transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		}
	}
}

/*
 * Steps the AutoCam on the same GameObject by the custom delta time in LateUpdate, and lets other
 * code retarget it.
 */
using UnityEngine;

public class AutocamUpdate : MonoBehaviour
{
    UnityStandardAssets.Cameras.AutoCam m_AutoCam;
    public void SetAutocamTarget(Transform Target)
    {
        // The component is fetched here when missing, so retargeting still works if this is called
        // before Start.
        if (m_AutoCam == null)
        {
            m_AutoCam = GetComponent<UnityStandardAssets.Cameras.AutoCam>();
        }
        m_AutoCam.SetTarget(Target);
    }
	// Use this for initialization
	void Start ()
    {
        m_AutoCam = GetComponent<UnityStandardAssets.Cameras.AutoCam>();
    }

    // Update is called once per frame
    void LateUpdate ()
    {
        m_AutoCam.ManualUpdate(CustomDelta.INSTANCE.GetDeltaTime());
	}
}

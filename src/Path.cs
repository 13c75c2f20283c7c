using UnityEngine;

/// <summary>
/// Serializable so arrays of these show and save in the Inspector.
/// </summary>
[System.Serializable]
public class PathAction
{
    public enum ActionType
    {
        /// <summary>
        /// Stop is the only action kind an entry can hold.
        /// </summary>
        Stop
    };

    public ActionType m_Type;
}

public class Path : MonoBehaviour
{
    [SerializeField] private PathAction[] m_Actions = null;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

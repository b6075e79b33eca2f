using UnityEngine;

/// <summary>
/// Awake and Main are empty, so this component does nothing.
/// </summary>
[System.Serializable]
public class anchorToSide : MonoBehaviour
{

	// Use this for initialization
	public virtual void Awake()
	{
	}

	public virtual void Main()
	{
	}

}

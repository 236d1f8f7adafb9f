using UnityEngine;

/// <summary>
/// Holds no behaviour yet; it only marks the object.
/// </summary>
public class PickupSeed : MonoBehaviour {


	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}

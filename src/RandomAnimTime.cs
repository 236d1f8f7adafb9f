using UnityEngine;

public class RandomAnimTime : MonoBehaviour {

	public string StateName;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnEnable()
	{
		Animator anim = GetComponent< Animator >();
		// A random start point in the clip keeps copies of the same animation out of step.
		anim.Play( StateName, -1, Random.Range( 0f, 1f ) );
	}


}

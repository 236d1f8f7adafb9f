using UnityEngine;

public class SetNextGameState : MonoBehaviour 
{	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void NextGameState( Master.State next = Master.State.AUTO )
	{
		if( next == Master.State.AUTO )
		{
			Master.State current = Master.Instance.CurrentState;
			// Advances to the next enum value; for example LEVEL2 goes to LEVEL3, and POSTGAME
			// goes to a value SetState rejects.
			next = ( Master.State ) ( ( int ) current + 1 );
		}
		Master.Instance.SetState( next );
	}
}

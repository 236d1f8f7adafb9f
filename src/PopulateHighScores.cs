/*
 * Builds ten rows from a prototype once in Awake, then refills them from the high score table
 * every time the object is enabled, so the list is current whenever the menu opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopulateHighScores : MonoBehaviour {

	const int NUM_ROWS = 10;

	public GameObject RowPrototype;

	GameObject[] rows = new GameObject[ NUM_ROWS ];

	// Use this for initialization
	void Awake () 
	{
		for( int i = 0; i < NUM_ROWS; ++i )
		{
			GameObject o =  Instantiate( RowPrototype ) as GameObject;
			o.transform.SetParent( transform, false );
			rows[ i ] = o;
		}
	}

	void OnEnable()
	{
		for( int i = 0; i < NUM_ROWS; ++i )
		{
			string name;
			int score;
			Highscores.Instance.GetScoreInfo( i, out name, out score );
			GameObject o = rows[ i ];
			Transform numTransform = o.transform.FindChild("Panel/Number");
			Transform nameTransform = o.transform.Find("Panel/Name");
			Transform scoreTransform = o.transform.Find("Panel/Score");
			// If a row lacks one of its parts, only that part is skipped. Ranks show as 1. through
			// 10.
			if( numTransform )
			{
				Text text = numTransform.GetComponent<Text>();
				text.text = (i+1).ToString() + ".";
			}
			
			if( nameTransform )
			{
				Text text = nameTransform.GetComponent<Text>();
				text.text = name;
			}

			if( scoreTransform )
			{
				Text text = scoreTransform.GetComponent<Text>();
				text.text = score.ToString();
			}

		}
	}
}

/*
 * Each frame, writes GameState.Instance.Stars into the Text component that Awake cached from this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_Stars : MonoBehaviour
{
    private Text text;
	
    private void Awake()
    {
        this.text = GetComponent<Text>();
    }
	
    private void Update()
    {
        text.text = GameState.Instance.Stars.ToString();
    }
}

/*
 * Copies GameState.Instance.Petals into the Text component on this object, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_Petals : MonoBehaviour
{
    private Text text;
	
    private void Awake()
    {
        this.text = GetComponent<Text>();
    }
	
    private void Update()
    {
        text.text = GameState.Instance.Petals.ToString();
    }
}

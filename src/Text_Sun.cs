/*
 * Displays GameState.Instance.Sunflowers as plain text, rewriting this object's cached Text
 * component every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_Sun : MonoBehaviour
{
    private Text text;
	
    private void Awake()
    {
        this.text = GetComponent<Text>();
    }
	
    private void Update()
    {
        text.text = GameState.Instance.Sunflowers.ToString();
    }
}
